/*
 * Tests BlogService against the database that DatabaseTest rebuilds for each test. The tests cover
 * saving and reading posts, per-post scores, weekly pages of search results filtered by category
 * and sorted by vote or date, blog profile order, and submitted blog URLs. NewPost derives each
 * post's URL and summary from its title and always sets the author, so assertions can predict
 * those fields. Blogs are inserted through AddBlog. Categories and scores go in through
 * CategoryService and SaveBlogPostScore before the week queries read them back.
 */
using System;
using System.Linq;
using RA.BAL.Persistence.Persisters;
using RA.BAL.Services;
using RA.Common;
using RA.Common.DataShapes;
using Xunit;

namespace RA.Tests
{
    public class BlogServiceTests : DatabaseTest
    {
        /// <summary>
        /// xUnit makes a new instance of the class for each test, so every test gets its own
        /// BlogService along with the database set up in the base constructor.
        /// </summary>
        private readonly BlogService _blogService = new BlogService();

        [Fact]
        public void SavedPostComesBackWithItsAuthor()
        {
            // The two posts share a blog guid that has no BlogProfile row, and the saved post
            // still reads back with its author.
            BlogPost older = NewPost(Guid.NewGuid(), new DateTime(2009, 12, 1, 8, 0, 0), "older");
            // Posted a day after the first, so it is the one GetMostRecentBlogPost must return.
            BlogPost newer = NewPost(older.BlogGuid, new DateTime(2009, 12, 2, 8, 0, 0), "newer");
            _blogService.Save(older);
            _blogService.Save(newer);

            BlogPost read = _blogService.GetBlogPost(older.PostGuid);
            Assert.Equal("older", read.PostTitle);
            Assert.Equal("Ann", read.AuthorName);
            Assert.Equal(older.PostedUtc, read.PostedUtc);
            // A post whose score was never saved reads back as zero.
            Assert.Equal(0, read.Score);
            Assert.Equal(newer.PostGuid, _blogService.GetMostRecentBlogPost().PostGuid);
            // The blog's URLs come back newest post first.
            Assert.Equal(new[] { "http://127.0.0.1/newer", "http://127.0.0.1/older" }, _blogService.GetListOfBlogPostUrls(older.BlogGuid));

            // Deletion goes through the persister the service exposes. Afterwards, the lookup
            // yields null rather than throwing.
            _blogService.BlogPostPersister.Delete(older);
            Assert.Null(_blogService.GetBlogPost(older.PostGuid));
        }

        [Fact]
        public void ScoreSavedTwiceReadsBackTheSecond()
        {
            Guid postGuid = Guid.NewGuid();
            // An unscored post reads zero. The second save overwrites the first instead of adding
            // to it, so 3 then 5 reads 5, not 8.
            Assert.Equal(0, _blogService.GetBlogPostScore(postGuid));
            _blogService.SaveBlogPostScore(postGuid, 3);
            _blogService.SaveBlogPostScore(postGuid, 5);
            Assert.Equal(5, _blogService.GetBlogPostScore(postGuid));
        }

        [Fact]
        public void WeekPageHoldsThePostsWithTheirBlogScoreAndCategories()
        {
            Guid blogGuid = AddBlog("Ann", null);
            CategoryService categoryService = new CategoryService();
            Category news = categoryService.GetOrAddCategory("News");
            // Two posts fall in the week of the queried Thursday and one in the following week.
            BlogPost[] posts =
            {
                NewPost(blogGuid, new DateTime(2009, 11, 30), "monday"),
                NewPost(blogGuid, new DateTime(2009, 12, 5), "saturday"),
                NewPost(blogGuid, new DateTime(2009, 12, 7), "next week")
            };
            foreach (BlogPost post in posts)
            {
                _blogService.Save(post);
                // This is a reference comparison, so only the Saturday post is left without the
                // News category.
                if (post != posts[1])
                    categoryService.SavePostCategory(post.PostGuid, news);
            }
            // The Monday post also gets Sport, giving it two categories to check.
            categoryService.SavePostCategory(posts[0].PostGuid, categoryService.GetOrAddCategory("Sport"));
            // A score of 4 ranks the Monday post above the Saturday post, which is unscored at
            // zero, under ByVote.
            _blogService.SaveBlogPostScore(posts[0].PostGuid, 4);

            // The arguments are a day inside the week, NullGuid for no category filter, a page
            // size of 1 and page index 0.
            DataPage<BlogPostSearchResult> page = _blogService.GetPageOfBlogPostSearchResultsForWeek(
                new DateTime(2009, 12, 3), NullValues.NullGuid, 1, 0, BlogService.BlogPostSortOption.ByVote);

            // RecordCount counts both matches in the week even though the page holds one. The next
            // week's post is not counted.
            Assert.Equal(2, page.RecordCount);
            BlogPostSearchResult top = Assert.Single(page.Data);
            Assert.Equal("monday", top.PostTitle);
            Assert.Equal(4, top.Score);
            Assert.Equal("Ann", top.BlogName);
            Assert.Equal(new[] { "News", "Sport" }, top.Categories.Select(c => c.CategoryName).OrderBy(n => n));
            // Page index 1 with size 1 yields the second-ranked post.
            Assert.Equal("saturday", Assert.Single(_blogService.GetPageOfBlogPostSearchResultsForWeek(
                new DateTime(2009, 12, 3), NullValues.NullGuid, 1, 1, BlogService.BlogPostSortOption.ByVote).Data).PostTitle);
        }

        [Fact]
        public void WeekPageOfOneCategoryLeavesTheOthersOut()
        {
            Guid blogGuid = AddBlog("Ann", null);
            CategoryService categoryService = new CategoryService();
            BlogPost news = NewPost(blogGuid, new DateTime(2009, 12, 1), "news");
            BlogPost sport = NewPost(blogGuid, new DateTime(2009, 12, 2), "sport");
            _blogService.Save(news);
            _blogService.Save(sport);
            categoryService.SavePostCategory(news.PostGuid, categoryService.GetOrAddCategory("News"));
            categoryService.SavePostCategory(sport.PostGuid, categoryService.GetOrAddCategory("Sport"));

            // Filtering uses the Sport category's guid, looked up by its key, with a page of up to
            // 20 from index 0.
            DataPage<BlogPostSearchResult> page = _blogService.GetPageOfBlogPostSearchResultsForWeek(new DateTime(2009, 12, 1),
                categoryService.GetCategory("Sport").CategoryGuid, 20, 0, BlogService.BlogPostSortOption.ByDate);

            // The News post in the same week is excluded by the filter.
            Assert.Equal(1, page.RecordCount);
            Assert.Equal("sport", Assert.Single(page.Data).PostTitle);
        }

        [Fact]
        public void BlogProfilesComeInTheOrderAsked()
        {
            AddBlog("Ann", null);
            AddBlog("Bob", null);
            // ByBlogName yields Bob before Ann, the reverse of alphabetical. ByBlogId also puts
            // the blog added second first.
            Assert.Equal(new[] { "Bob", "Ann" }, _blogService.GetListOfAllBlogProfiles(BlogService.BlogProfileSortOption.ByBlogName).Select(b => b.BlogName));
            Assert.Equal(new[] { "Bob", "Ann" }, _blogService.GetListOfAllBlogProfiles(BlogService.BlogProfileSortOption.ByBlogId).Select(b => b.BlogName));
        }

        [Fact]
        public void SubmittedBlogUrlIsStoredUpdatedAndDeleted()
        {
            // No Id is set here, and the Id the save assigns is used for the reads below.
            SubmittedBlogUrl submitted = new SubmittedBlogUrl { BlogUrl = "http://127.0.0.1/new-blog", Status = 0, SubmittedOnUtc = new DateTime(2009, 12, 1) };
            _blogService.Save(submitted);
            Assert.Equal("http://127.0.0.1/new-blog", _blogService.GetSubmittedBlogUrl(submitted.Id).BlogUrl);

            submitted.Status = 1;
            // Saving the same object again updates the stored row rather than adding one.
            _blogService.Save(submitted);
            SubmittedBlogUrl read = _blogService.GetSubmittedBlogUrl(submitted.Id);
            Assert.Equal(1, read.Status);
            // A submission saved with no submitter reads back NullGuid in that field.
            Assert.Equal(NullValues.NullGuid, read.SubmittedByUserGuid);

            // Deletion uses a new persister rather than the service.
            new SubmittedBlogUrlPersister().Delete(submitted);
            Assert.Null(_blogService.GetSubmittedBlogUrl(submitted.Id));
        }

        /// <summary>
        /// Titles double as the URL suffix, so each title in one test gives its post a distinct
        /// URL.
        /// </summary>
        private static BlogPost NewPost(Guid blogGuid, DateTime postedUtc, string title)
        {
            return new BlogPost
            {
                BlogGuid = blogGuid,
                PostedUtc = postedUtc,
                PostTitle = title,
                PostUrl = "http://127.0.0.1/" + title,
                PostSummary = "about " + title,
                AuthorName = "Ann"
            };
        }
    }
}
