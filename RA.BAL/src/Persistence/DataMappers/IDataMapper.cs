using System.Data;

namespace RA.BAL.Persistence.DataMappers
{
    /// <summary>
    /// Reads specially built query results and extracts the data
    /// </summary>
    internal interface IDataMapper
    {
        /// <summary>
        /// Returns the data for a single object
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <returns>The data object</returns>
        object GetData(IDataReader reader);

        /// <summary>
        /// This is used during a paging operation returning the total number of matching records
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <returns>Number of records</returns>
        int GetRecordCount(IDataReader reader);
    }
}
