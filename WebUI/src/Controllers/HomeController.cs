/*
 * Index snaps the requested date back to its week's Sunday, loads one page of that week's blog
 * posts in the requested order plus the top 30 categories, and passes them all to the view through
 * ViewData. ToSunday does the date snapping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using RA.BAL.Services;
using RA.Common;
using RA.Common.DataShapes;

namespace WebUI.Controllers
{
    [HandleError]
    public class HomeController : Controller
    {
        public ActionResult Index(DateTime startDate, string sortBy, int? pageSize, int? pageIndex)
        {
            DateTime sundayForThisWeek = startDate.ToSunday();
            var blogService = new BlogService();
            var categoryService = new CategoryService();

            // pageSize and pageIndex are read with .Value, so the route defaults must supply them.
            var blogPostsForThisWeek =
                blogService.GetPageOfBlogPostSearchResultsForWeek(sundayForThisWeek, NullValues.NullGuid, pageSize.Value, pageIndex.Value, this.GetBlogPostSortOptionFromString(sortBy));
            var categoryList = categoryService.GetTopCategoryList(30);

            // A null result becomes an empty page for the view.
            ViewData["Posts"] = blogPostsForThisWeek ?? new DataPage<BlogPostSearchResult>();
            ViewData["Categories"] = categoryList;
            ViewData["ThisStartDate"] = sundayForThisWeek;
            ViewData["SortBy"] = sortBy;
            ViewData["PageSize"] = pageSize.Value;
            ViewData["PageIndex"] = pageIndex.Value;

            return View();
        }

        public ActionResult About()
        {
            return View();
        }

        private BlogService.BlogPostSortOption GetBlogPostSortOptionFromString(string sort)
        {
            // Null or unrecognised sort text, including lowercase spellings, falls back to date
            // order.
            switch (sort)
            {
                case "DATE":
                    return BlogService.BlogPostSortOption.ByDate;
                case "BLOGNAME":
                    return BlogService.BlogPostSortOption.ByBlogName;
                case "VOTE":
                    return BlogService.BlogPostSortOption.ByVote;
                default:
                    return BlogService.BlogPostSortOption.ByDate;
            }
        }
    }

    public static class ExtensionMethods
    {

        public static DateTime ToSunday(this DateTime date)
        {
            // DayOfWeek counts from Sunday as 0, so Wednesday (3) steps back three days; the time
            // of day is kept.
            var numberOfDays = date.DayOfWeek == DayOfWeek.Sunday ? 0 : Convert.ToDouble(date.DayOfWeek);
            return date.AddDays(-numberOfDays);
        }

        public static List<Guid> ToGuidList(this string textList, char seperator)
        {
            List<Guid> guidList = new List<Guid>();

            // Any piece that is not a GUID makes new Guid throw FormatException. An empty string
            // splits into one empty piece, so it throws too.
            textList.Split(seperator).ToList().ForEach(t => guidList.Add(new Guid(t)));
            
            return guidList;
        }
    }
}
