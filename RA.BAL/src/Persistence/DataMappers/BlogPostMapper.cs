using System.Data;
using RA.Common;
using RA.Common.DataShapes;

namespace RA.BAL.Persistence.DataMappers
{
    /// <summary>
    /// Reads a BlogPost; a post that has no score row has a score of 0
    /// </summary>
    class BlogPostMapper : GenericMapper
    {
        public BlogPostMapper() : base(typeof(BlogPost))
        {
        }

        public override object GetData(IDataReader reader)
        {
            BlogPost post = (BlogPost)base.GetData(reader);
            if (post.Score == NullValues.NullInt) post.Score = 0;
            return post;
        }
    }
}
