/*
 * Runs HomeController.Index against posts, scores and categories saved through the services. It
 * then reads what Index put in ViewData: the week's page of posts, the week's start day and the
 * category list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using RA.BAL.Services;
using RA.Common;
using RA.Common.DataShapes;
using WebUI.Controllers;
using Xunit;

namespace RA.Tests
{
    public class HomeControllerTests : DatabaseTest
    {
        [Fact]
        public void IndexHandsTheWeeksPostsInVoteOrderAndTheTopCategories()
        {
            BlogService blogService = new BlogService();
            CategoryService categoryService = new CategoryService();
            Guid blogGuid = AddBlog("Ann", null);
            // Each score gives its post a distinct posting hour, URL and title. Only the post
            // scored 5 is put in Top.
            foreach (int score in new[] { 1, 5, 3 })
            {
                BlogPost post = new BlogPost { BlogGuid = blogGuid, PostedUtc = new DateTime(2009, 11, 30).AddHours(score), PostUrl = "http://127.0.0.1/" + score, PostTitle = "score " + score };
                blogService.Save(post);
                blogService.SaveBlogPostScore(post.PostGuid, score);
                categoryService.SavePostCategory(post.PostGuid, categoryService.GetOrAddCategory(score == 5 ? "Top" : "Rest"));
            }

            HomeController controller = new HomeController();
            // The arguments are a Thursday, VOTE ordering, a page size of 2 and page index 0.
            Assert.IsType<ViewResult>(controller.Index(new DateTime(2009, 12, 3), "VOTE", 2, 0));

            DataPage<BlogPostSearchResult> posts = (DataPage<BlogPostSearchResult>)controller.ViewData["Posts"];
            // Highest score first, so the post scored 1 falls off this page while RecordCount
            // still counts all three.
            Assert.Equal(new[] { 5, 3 }, posts.Data.Select(p => p.Score));
            Assert.Equal(3, posts.RecordCount);
            // The week start is the Sunday before the Thursday passed in.
            Assert.Equal(new DateTime(2009, 11, 29), controller.ViewData["ThisStartDate"]);
            List<CategoryWithPostCount> categories = (List<CategoryWithPostCount>)controller.ViewData["Categories"];
            // Rest holds two posts and Top one, matching the order asserted.
            Assert.Equal(new[] { "Rest", "Top" }, categories.Select(c => c.CategoryName));
        }
    }
}
