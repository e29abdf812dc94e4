/*
 * Tests CategoryService: saving, lookup by guid and by a key built from the name, adding a name
 * only once, and counting posts per category. Reads use a new CategoryService instance so the
 * checks do not depend on the instance that did the write.
 */
using System;
using System.Linq;
using RA.BAL.Services;
using RA.Common.DataShapes;
using Xunit;

namespace RA.Tests
{
    public class CategoryServiceTests : DatabaseTest
    {
        [Fact]
        public void SavedCategoryIsFoundByGuidAndByTheKeyMadeFromItsName()
        {
            CategoryService service = new CategoryService();
            Category category = new Category { CategoryName = "C# Tips" };
            service.Save(category);

            CategoryService fresh = new CategoryService();
            // Building the key drops non-alphanumeric characters, so the name with a hash and a
            // space becomes CTips.
            Assert.Equal("CTips", fresh.GetCategory(category.CategoryGuid).CategoryKey);
            Assert.Equal("C# Tips", fresh.GetCategory("CTips").CategoryName);
            Assert.Null(fresh.GetCategory("Nothing"));
            // The underscore, space and exclamation mark are all removed.
            Assert.Equal("myfirstpost", fresh.GetKeyFromName("my_first post!"));

            new CategoryService().CategoryPersister.Delete(category);
            Assert.Empty(new CategoryService().AllCategories);
        }

        [Fact]
        public void NewCategoryMetTwiceIsStoredOnceWithItsKey()
        {
            CategoryService service = new CategoryService();
            Category first = service.GetOrAddCategory("Web Dev");
            // Surrounding spaces are ignored, so the padded name returns the category already
            // added.
            Category second = service.GetOrAddCategory(" Web Dev ");

            Assert.Equal(first.CategoryGuid, second.CategoryGuid);
            Category stored = Assert.Single(new CategoryService().AllCategories);
            Assert.Equal("WebDev", stored.CategoryKey);
        }

        [Fact]
        public void TopCategoriesCountTheirPosts()
        {
            CategoryService service = new CategoryService();
            Category news = service.GetOrAddCategory("News");
            service.GetOrAddCategory("Unused");
            Guid first = Guid.NewGuid();
            service.SavePostCategory(first, news);
            // Saving the same post into News twice counts once. News then has two posts against
            // Sport's one and is the single entry GetTopCategoryList(1) returns.
            service.SavePostCategory(first, news);
            service.SavePostCategory(Guid.NewGuid(), news);
            service.SavePostCategory(Guid.NewGuid(), service.GetOrAddCategory("Sport"));

            var top = service.GetTopCategoryList(1);
            Assert.Equal("News", Assert.Single(top).CategoryName);
            Assert.Equal(2, top[0].PostCount);
            // Unused has no posts, so it is left out of AllCategoriesInUse.
            Assert.Equal(new[] { "News", "Sport" }, new CategoryService().AllCategoriesInUse.Select(c => c.CategoryName));
        }
    }
}
