/*
 * Holds a category's guid, name and key, each starting at its NullValues marker: Guid.Empty or
 * null.
 */
using System;

namespace RA.Common.DataShapes
{
    public class Category
    {
        public Guid CategoryGuid { get; set; }
        public string CategoryName { get; set; }
        public string CategoryKey { get; set; }

        public Category()
        {
            this.CategoryGuid = NullValues.NullGuid;
            this.CategoryName = NullValues.NullString;
            this.CategoryKey = NullValues.NullString;
        }
    }
}
