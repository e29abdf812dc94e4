using System.Collections.Generic;

namespace RA.Common
{
    /// <summary>
    /// One page of a paged query, with the total number of matching records
    /// </summary>
    public class DataPage<T>
    {
        public List<T> Data { get; set; }
        public int PageIndex { get; set; }
        public int PageSize { get; set; }
        public int RecordCount { get; set; }

        public DataPage()
        {
            this.Data = new List<T>();
        }
    }
}
