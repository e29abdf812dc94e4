/*
 * Validate returns a newly created, empty list of rule errors for any post.
 */
using System.Collections.Generic;
using RA.Common;
using RA.Common.DataShapes;

namespace RA.BAL.Rules.Validators
{
    public class BlogPostValidator
    {
        public List<RuleError> Validate(BlogPost post)
        {
            List<RuleError> errors = new List<RuleError>();
            return errors;
        }
    }
}
