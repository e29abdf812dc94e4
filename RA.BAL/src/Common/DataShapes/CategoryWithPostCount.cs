/*
 * Adds a post count, int.MinValue until set, to a category.
 */
namespace RA.Common.DataShapes
{
    public class CategoryWithPostCount : Category
    {
        public int PostCount { get; set; }

        public CategoryWithPostCount()
        {
            this.PostCount = NullValues.NullInt;
        }
    }
}
