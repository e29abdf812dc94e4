/*
 * Holds one post; the constructor starts every property at its NullValues marker, which SqlDao
 * sends to the database as NULL and which GenericMapper keeps when a column is NULL.
 */
using System;

namespace RA.Common.DataShapes
{
    public class BlogPost
    {
        public Guid PostGuid { get; set; }
        public DateTime PostedUtc { get; set; }
        public Guid BlogGuid { get; set; }
        public string PostUrl { get; set; }
        public string PostTitle { get; set; }
        public string PostSummary { get; set; }
        public string PostBody { get; set; }
        public string AuthorName { get; set; }
        public int Score { get; set; }

        public BlogPost()
        {
            this.PostGuid = NullValues.NullGuid;
            this.PostedUtc = NullValues.NullDate;
            this.BlogGuid = NullValues.NullGuid;
            this.PostUrl = NullValues.NullString;
            this.PostTitle = NullValues.NullString;
            this.PostSummary = NullValues.NullString;
            this.PostBody = NullValues.NullString;
            this.AuthorName = NullValues.NullString;
            // Score starts at int.MinValue; BlogPostMapper turns that into 0 for a post read with
            // no score.
            this.Score = NullValues.NullInt;
        }
    }
}
