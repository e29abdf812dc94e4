using System;

namespace RA.Common.DataShapes
{
    /// <summary>
    /// A user's vote on a post
    /// </summary>
    public class BlogPostVote
    {
        public Guid PostGuid { get; set; }
        public int ActionTypeId { get; set; }

        public BlogPostVote()
        {
            this.PostGuid = NullValues.NullGuid;
            this.ActionTypeId = NullValues.NullInt;
        }
    }
}
