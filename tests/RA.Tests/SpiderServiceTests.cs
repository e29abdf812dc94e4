/*
 * Crawls feeds written to temporary files, with each file path serving as a blog's feed URL. The
 * test then reads the stored posts and categories back through BlogService and CategoryService.
 * One feed is RSS with a single item and the other is Atom with two entries, and the two share a
 * category name, so duplicates across feeds and across repeated crawls can be checked.
 */
using System;
using System.IO;
using System.Linq;
using RA.BAL.Services;
using RA.Common.DataShapes;
using Xunit;

namespace RA.Tests
{
    public class SpiderServiceTests : DatabaseTest
    {
        /// <summary>
        /// The item's pubDate is in GMT and is checked below as the stored UTC time.
        /// </summary>
        private const string Rss = @"<rss version=""2.0""><channel><title>Ann</title><link>http://127.0.0.1/ann</link><description>Ann</description>
<item><title>One</title><link>http://127.0.0.1/ann/1</link><description>first</description><pubDate>Tue, 01 Dec 2009 10:00:00 GMT</pubDate><category>Shared</category></item>
</channel></rss>";
        /// <summary>
        /// The Atom entries are listed newest first, and only the older entry carries a summary and
        /// categories.
        /// </summary>
        private const string Atom = @"<feed xmlns=""http://www.w3.org/2005/Atom""><title>Bob</title><id>urn:bob</id><updated>2009-12-02T10:00:00Z</updated>
<entry><title>Three</title><id>urn:bob:3</id><link href=""http://127.0.0.1/bob/3""/><published>2009-12-03T10:00:00Z</published><updated>2009-12-03T10:00:00Z</updated></entry>
<entry><title>Two</title><id>urn:bob:2</id><link href=""http://127.0.0.1/bob/2""/><published>2009-12-02T10:00:00Z</published><updated>2009-12-02T10:00:00Z</updated>
<summary>second</summary><category term=""Shared""/><category term=""Atom""/></entry></feed>";

        private readonly BlogService _blogService = new BlogService();

        [Fact]
        public void CrawlStoresEachPostAndCategoryOnceAndASecondCrawlAddsNothing()
        {
            AddBlog("Ann", WriteFeed(Rss));
            AddBlog("Bob", WriteFeed(Atom));

            new SpiderService().GetNewBlogPosts();
            // The second crawl must add no further posts or categories.
            new SpiderService().GetNewBlogPosts();

            var posts = _blogService.GetListOfBlogPostSearchResultsForWeek(new DateTime(2009, 12, 1), BlogService.BlogPostSortOption.ByDate);
            // Three posts in all, newest first, showing that the repeat crawl added no duplicates.
            Assert.Equal(new[] { "Three", "Two", "One" }, posts.Select(p => p.PostTitle));
            // The second result is the older Atom entry, carrying both its categories.
            Assert.Equal(new[] { "Atom", "Shared" }, posts[1].Categories.Select(c => c.CategoryName).OrderBy(n => n));
            Assert.Equal(new DateTime(2009, 12, 1, 10, 0, 0), posts[2].PostedUtc);
            // Shared is stored once even though both feeds use it.
            Assert.Equal(new[] { "Atom", "Shared" }, new CategoryService().AllCategories.Select(c => c.CategoryName));
        }

        [Fact]
        public void BlogWhoseFeedIsMissingDoesNotStopTheOthers()
        {
            Guid ann = AddBlog("Ann", WriteFeed(Rss));
            // This feed path points at a temporary file that is never written.
            AddBlog("Gone", Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".rss"));

            new SpiderService().GetNewBlogPosts();

            // The readable feed's post is still stored despite the other blog's failure.
            Assert.Equal(new[] { "http://127.0.0.1/ann/1" }, _blogService.GetListOfBlogPostUrls(ann));
        }

        private static string WriteFeed(string feed)
        {
            // A new guid in each file name keeps feeds from different tests apart.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            File.WriteAllText(path, feed);
            return path;
        }
    }
}
