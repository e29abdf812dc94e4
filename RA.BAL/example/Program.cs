/*
 * Counts the posts of all blogs, runs the spider and counts again to print how many posts the run
 * added. It then lists one week's posts sorted by date, each with time, title, blog name and
 * category names. The week comes from the first argument or a fixed default.
 */
using System;
using System.Globalization;
using System.Linq;
using RA.BAL.Services;
using RA.Common.DataShapes;

namespace RA.Example
{
    /// <summary>
    /// Runs the spider over the blogs in the database, then prints the posts of a week with their blog and categories.
    /// usage: Example.exe [yyyy-MM-dd]
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            // ParseExact accepts only the yyyy-MM-dd form and throws a FormatException for
            // anything else, such as a date written with slashes.
            DateTime week = args.Length > 0 ? DateTime.ParseExact(args[0], "yyyy-MM-dd", CultureInfo.InvariantCulture) : new DateTime(2009, 12, 1);
            BlogService blogService = new BlogService();

            int before = CountPosts(blogService);
            new SpiderService().GetNewBlogPosts();
            Console.WriteLine("The spider added {0} posts.", CountPosts(blogService) - before);

            Console.WriteLine("Posts of the week of {0:yyyy-MM-dd}:", BlogService.ToSunday(week));
            foreach (BlogPostSearchResult post in blogService.GetListOfBlogPostSearchResultsForWeek(week, BlogService.BlogPostSortOption.ByDate))
            {
                Console.WriteLine("{0:yyyy-MM-dd HH:mm}  {1} ({2})  [{3}]", post.PostedUtc, post.PostTitle, post.BlogName,
                    string.Join(", ", post.Categories.Select(c => c.CategoryName).ToArray()));
            }
        }

        /// <summary>
        /// Costs one query for the blog list plus one query per blog.
        /// </summary>
        private static int CountPosts(BlogService blogService)
        {
            return blogService.GetListOfAllBlogProfiles(BlogService.BlogProfileSortOption.ByBlogId)
                .Sum(blog => blogService.GetListOfBlogPostUrls(blog.BlogGuid).Count);
        }
    }
}
