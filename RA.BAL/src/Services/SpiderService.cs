using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using RA.Common.DataShapes;
using System.ServiceModel.Syndication;
using RA.Common;

namespace RA.BAL.Services
{
    public class SpiderService
    {
        CategoryService categoryService = new CategoryService();
        BlogService blogService = new BlogService();

        /// <summary>
        /// Method to crawl all blogs and find new posts
        /// </summary>
        public void GetNewBlogPosts()
        {
            
            //get list of all blogs
            var blogs = blogService.GetListOfAllBlogProfiles(BlogService.BlogProfileSortOption.ByBlogId);
            //get posts from each blog.
            foreach (BlogProfile blog in blogs)
            {
                try
                {
                    UpdatePostsForBlog(blog);
                }
                catch (Exception)
                {
                    //eat exceptions so we can keep updating feeds.
                }
            }
        }

        /// <summary>
        /// Updates the blog post list for a Blog
        /// </summary>
        /// <param name="blog"></param>
        private void UpdatePostsForBlog(BlogProfile blog)
        {
            //construct a reader
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.DtdProcessing = DtdProcessing.Ignore;
            settings.XmlResolver = null;
            XmlReader reader = XmlReader.Create(blog.FeedUrl,settings);
            try
            {
                //get the old post urls
                List<string> oldPostUrls = blogService.GetListOfBlogPostUrls(blog.BlogGuid);
            
                //determine the type of formatter .. which one can read
                SyndicationFeedFormatter formatter = GetFormatter(reader);
                formatter.ReadFrom(reader);
            
                //get the list of items
                var items = formatter.Feed.Items.ToList<SyndicationItem>();
                foreach (SyndicationItem item in items)
                {
                    string postUrl = item.Links[0].Uri.AbsoluteUri;
                    if (oldPostUrls.Find(delegate(string s)
                    {
                        return s == postUrl;
                    }) == null)
                    {
                        //if item.url is not in oldpoststring list
                        CreateNewBlogPost(item, blog);
                    }
                }
            }
            finally
            {
                reader.Close();
            }
        }

        /// <summary>
        /// Gets the appropriate formatter based on the type of reader
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        protected SyndicationFeedFormatter GetFormatter(XmlReader reader)
        {
            SyndicationFeedFormatter formatter;

            formatter = new Atom10FeedFormatter();
            if (formatter.CanRead(reader)) return formatter;

            formatter = new Rss20FeedFormatter();
            if (formatter.CanRead(reader)) return formatter;
             
            throw new Exception("unknown feed type");
        }

        /// <summary>
        /// Creates a new blog post based on the info from the spider
        /// </summary>
        /// <param name="item"></param>
        /// <param name="blog"></param>
        protected void CreateNewBlogPost(SyndicationItem item, BlogProfile blog)
        {
            DateTime now = DateTime.UtcNow;
            //set post info
            BlogPost dto = new BlogPost();
            dto.BlogGuid = blog.BlogGuid;
            dto.PostedUtc = item.PublishDate.Date == DateTime.MinValue ? 
                now : item.PublishDate.UtcDateTime;
            dto.PostTitle = item.Title.Text;
            dto.PostUrl = item.Links[0].Uri.AbsoluteUri;
            dto.PostSummary = item.Summary == null ? NullValues.NullString : item.Summary.Text;
            dto.Score = 0;

            //save post
            blogService.Save(dto);

            //set post category info
            //get category from category service
            //save post category with post guid and category guid
            foreach(SyndicationCategory termObj in item.Categories)
            {
                Category category = categoryService.GetOrAddCategory(termObj.Name);
                categoryService.SavePostCategory(dto.PostGuid, category);
            }
        }

    }
}
