using System;

namespace RA.BAL.Persistence.DataMappers
{
    /// <summary>
    /// Class to generate data mappers for DTOs
    /// </summary>
    class DataMapperFactory
    {

        ///<summary>
        /// returns the appropriate data mapper instance based 
        /// on the type of persistable object being mapped.
        /// </summary>
        public IDataMapper GetMapper(Type dtoType)
        {
            string dtoName = dtoType.Name;
            switch (dtoName)
            {
                case "BlogPost":
                    return new BlogPostMapper();
                default:
                    return new GenericMapper(dtoType);
            }
        }
    }
}
