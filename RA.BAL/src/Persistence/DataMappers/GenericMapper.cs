using System;
using System.Data;
using System.Reflection;

namespace RA.BAL.Persistence.DataMappers
{
    /// <summary>
    /// Fills a new DTO's properties from the columns of the same name; a NULL leaves the DTO's marker
    /// </summary>
    class GenericMapper : IDataMapper
    {
        private readonly Type _dtoType;

        public GenericMapper(Type dtoType)
        {
            _dtoType = dtoType;
        }

        public virtual object GetData(IDataReader reader)
        {
            object dto = Activator.CreateInstance(_dtoType, true);
            for (int i = 0; i < reader.FieldCount; i++)
            {
                PropertyInfo property = _dtoType.GetProperty(reader.GetName(i));
                if (property != null && property.CanWrite && !reader.IsDBNull(i))
                {
                    property.SetValue(dto, reader.GetValue(i), null);
                }
            }
            return dto;
        }

        public int GetRecordCount(IDataReader reader)
        {
            return Convert.ToInt32(reader["RecordCount"]);
        }
    }
}
