/*
 * Extends a post with its blog's name, address, id and image and with its categories.
 */
using System.Collections.Generic;

namespace RA.Common.DataShapes
{
    /// <summary>
    /// A post with its blog and its categories
    /// </summary>
    public class BlogPostSearchResult : BlogPost
    {
        public string BlogName { get; set; }
        public string BlogUrl { get; set; }
        public int BlogId { get; set; }
        public string Image { get; set; }
        public List<Category> Categories { get; set; }

        public BlogPostSearchResult()
        {
            this.BlogName = NullValues.NullString;
            this.BlogUrl = NullValues.NullString;
            this.BlogId = NullValues.NullInt;
            this.Image = NullValues.NullString;
            // Categories starts as an empty list, not null, so code that enumerates it, like the
            // example program, needs no null check.
            this.Categories = new List<Category>();
        }
    }
}
