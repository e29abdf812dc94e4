/*
 * Holds one blog's ids, addresses, author and image; each property starts at its NullValues
 * marker, so an unset value goes to the database as NULL.
 */
using System;

namespace RA.Common.DataShapes
{
    public class BlogProfile
    {
        public int BlogId { get; set; }
        /// <summary>
        /// The example program passes BlogGuid to GetListOfBlogPostUrls to count a blog's posts.
        /// </summary>
        public Guid BlogGuid { get; set; }
        public string BlogName { get; set; }
        public string BlogUrl { get; set; }
        public string FeedUrl { get; set; }
        public string AuthorName { get; set; }
        public string Image { get; set; }

        public BlogProfile()
        {
            this.BlogId = NullValues.NullInt;
            this.BlogGuid = NullValues.NullGuid;
            this.BlogName = NullValues.NullString;
            this.BlogUrl = NullValues.NullString;
            this.FeedUrl = NullValues.NullString;
            this.AuthorName = NullValues.NullString;
            this.Image = NullValues.NullString;
        }
    }
}
