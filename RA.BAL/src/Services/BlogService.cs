/*
 * Serves blog data: it lists blog profiles, reads and pages blog posts joined with their
 * reputation score and blog profile, keeps a separate score row per post, and hands saves to
 * persisters. Each query is built as SQL text whose ORDER BY clause comes from one of two private
 * switch helpers keyed on the sort enums. It then runs through a SqlDao, either the inherited
 * SharedSqlDao or a new instance. The week-based queries first move the start date back to Sunday
 * with ToSunday, then select posts strictly between that Sunday's midnight and the next one.
 * Search result lists and pages are then passed to CategoryService so each result gets its
 * categories filled in.
 */
using System;
using System.Data.SqlClient;
using RA.BAL.Services;
using RA.Common;
using System.Collections.Generic;
using RA.BAL.Rules;
using RA.BAL.Rules.Validators;
using RA.BAL.Persistence;
using RA.BAL.Persistence.Persisters;
using RA.Common.DataShapes;

namespace RA.BAL.Services
{
    public class BlogService: ServiceBase
    {
        /// <summary>
        /// Save(BlogPost) writes through this property, so a persister given to the second
        /// constructor, or assigned later, replaces the default one on that path.
        /// </summary>
        public BlogPostPersister BlogPostPersister { get; set; }

        public BlogService()
        {
            BlogPostPersister = new BlogPostPersister();
        }

        public BlogService(BlogPostPersister blogPostPersister)
        {
            BlogPostPersister = blogPostPersister;
        }

        /// <summary>
        /// Each member maps to a descending ORDER BY clause built in GetBlogProfileOrderBy.
        /// </summary>
        public enum BlogProfileSortOption { ByBlogName, ByAuthorName, ByBlogId, ByVote }
        public List<BlogProfile> GetListOfAllBlogProfiles(BlogProfileSortOption sortOption)
        {
            // There is no WHERE clause: every BlogProfile row is returned, sorted by the clause
            // GetBlogProfileOrderBy produces.
            string sql = @"SELECT * 
                            FROM BlogProfile 
                            " + GetBlogProfileOrderBy(sortOption);
            SqlDao dao = SharedSqlDao;
            SqlCommand command = dao.GetSqlCommand(sql);
            List<BlogProfile> list = dao.GetList<BlogProfile>(command);

            return list;
        }

        public void Save(BlogPost post)
        {
            // The post is written only when the validator returns an empty error collection;
            // otherwise nothing is saved and the errors are not passed back to the caller.
            var rule = new BlogPostValidator();
            var errors = rule.Validate(post);
            if (errors.Count == 0)
            {
                BlogPostPersister.Save(post);
            }
        }

        public void SaveBlogPostScore(Guid postGuid, int score)
        {
            // An existing score row is looked up first so the same method can either insert or
            // update; the lookup result decides which statement is built next.
            string sql = @"SELECT PostGuid 
                                FROM [dbo].[BlogPostReputationScore]
                                WHERE [PostGuid] = @PostGuid";
            SqlDao dao = new SqlDao();
            SqlCommand command = dao.GetSqlCommand(sql);
            command.Parameters.Add(dao.CreateParameter("@PostGuid", postGuid));
            // The result is compared with Guid.Empty below, and that value is taken to mean the
            // post has no score row yet.
            Guid existingGuid = dao.GetSingleValue<Guid>(command);

            // Insert new Score
            if (existingGuid.Equals(Guid.Empty))
            {
                sql = @"INSERT INTO [dbo].[BlogPostReputationScore]
                           ([PostGuid],[Score]) VALUES (@PostGuid,@Score)";
            }
            // Update new Score 
            else
            {
                sql = @"UPDATE [dbo].[BlogPostReputationScore]
                            SET [Score] = @Score
                            WHERE [PostGuid] = @PostGuid";
            }

            // Both statements use the same two named parameters, so one set of parameter additions
            // serves either branch. The command is rebuilt because the SQL text changed.
            command = dao.GetSqlCommand(sql);
            command.Parameters.Add(dao.CreateParameter("@Score", score));
            command.Parameters.Add(dao.CreateParameter("@PostGuid", postGuid));
            dao.ExecuteNonQuery(command);
        }

        public int GetBlogPostScore(Guid postGuid)
        {
            string sql = @"SELECT Score 
                            FROM [dbo].[BlogPostReputationScore]
                            WHERE PostGuid = @PostGuid";

            SqlDao dao = new SqlDao();
            SqlCommand command = dao.GetSqlCommand(sql);
            command.Parameters.Add(dao.CreateParameter("@PostGuid", postGuid));
            int score = dao.GetSingleInt32(command);
            // Any value below zero is returned as 0; for example -3 becomes 0 and 5 stays 5.
            return score > -1 ? score : 0;
        }

        public BlogPost GetMostRecentBlogPost()
        {
            // TOP 1 combined with ORDER BY PostedUtc DESC picks the newest post. The LEFT JOIN
            // keeps posts that have no score row and gives them a NULL Score.
            string sql = @"SELECT TOP 1 p.*, s.Score 
                            FROM [dbo].[BlogPost] p
                            LEFT JOIN [dbo].[BlogPostReputationScore] s on s.PostGuid = p.PostGuid
                            " + GetBlogPostOrderBy(BlogPostSortOption.ByDate);

            SqlDao dao = new SqlDao();
            SqlCommand command = dao.GetSqlCommand(sql);
            BlogPost post = dao.GetSingle<BlogPost>(command);
            return post;
        }

        public BlogPost GetBlogPost(Guid postGuid)
        {
            // Unlike the week queries, Score is not defaulted with CASE here, so a post without a
            // score row comes back with a NULL Score column.
            string sql = @"SELECT p.*, s.Score 
                            FROM [dbo].[BlogPost] p
                            LEFT JOIN [dbo].[BlogPostReputationScore] s on s.PostGuid = p.PostGuid
                            WHERE p.PostGuid = @PostGuid";

            SqlDao dao = new SqlDao();
            SqlCommand command = dao.GetSqlCommand(sql);
            command.Parameters.Add(dao.CreateParameter("@PostGuid", postGuid));
            BlogPost post = dao.GetSingle<BlogPost>(command);
            return post;
        }

        /// <summary>
        /// Each member maps to an ORDER BY clause in GetBlogPostOrderBy; ByVote sorts on the Score
        /// column the queries select.
        /// </summary>
        public enum BlogPostSortOption { ByDate, ByBlogName, ByVote }
        public List<BlogPost> GetListOfBlogPostsForWeek(DateTime startDate, BlogPostSortOption sortOption)
        {
            // A Thursday at 15:30 becomes the preceding Sunday at 15:30. Start is then that Sunday
            // at 00:00 and end is the following Sunday at 00:00.
            startDate = ToSunday(startDate);
            DateTime start = startDate.Date;
            DateTime end = startDate.AddDays(7).Date;

            // PostedUtc must be strictly greater than start and less than end, so a post stamped
            // exactly at Sunday midnight falls in neither that week nor the previous one. Missing
            // scores are reported as 0 through the CASE.
            string sql = @"SELECT p.*,  CASE WHEN s.Score IS NULL THEN 0 ELSE s.Score END AS Score 
                            FROM [dbo].[BlogPost] p
                            LEFT JOIN [dbo].[BlogPostReputationScore] s on s.PostGuid = p.PostGuid
                            WHERE PostedUtc > @StartUtc AND PostedUtc < @EndUtc 
                            " + GetBlogPostOrderBy(sortOption);

            SqlDao dao = new SqlDao();
            SqlCommand command = dao.GetSqlCommand(sql);
            command.Parameters.Add(dao.CreateParameter("@StartUtc", start));
            command.Parameters.Add(dao.CreateParameter("@EndUtc", end));

            List<BlogPost> list = dao.GetList<BlogPost>(command);
            return list;
        }


        public List<BlogPostSearchResult> GetListOfBlogPostSearchResultsForWeek(DateTime startDate, BlogPostSortOption sortOption)
        {
            startDate = ToSunday(startDate);
            DateTime start = startDate.Date;
            DateTime end = startDate.AddDays(7).Date;

            // The inner JOIN on BlogProfile drops posts whose BlogGuid has no profile row, while
            // the LEFT JOIN on scores keeps posts that have no score.
            string sql = @"SELECT p.*, b.BlogName, b.BlogUrl, b.BlogId, b.Image, CASE WHEN s.Score IS NULL THEN 0 ELSE s.Score END AS Score
                                FROM BlogPost p 
                                JOIN BlogProfile b ON p.BlogGuid = b.BlogGuid 
                                LEFT JOIN [dbo].[BlogPostReputationScore] s on s.PostGuid = p.PostGuid
                                WHERE p.PostedUtc > @StartUtc AND p.PostedUtc < @EndUtc 
                                " + GetBlogPostOrderBy(sortOption);

            SqlDao dao = SharedSqlDao;
            SqlCommand command = dao.GetSqlCommand(sql);
            command.Parameters.Add(dao.CreateParameter("@StartUtc", start));
            command.Parameters.Add(dao.CreateParameter("@EndUtc", end));

            List<BlogPostSearchResult> list = dao.GetList<BlogPostSearchResult>(command);

            // Categories are filled in after the query, on the same list objects that are
            // returned.
            var categoryService = new CategoryService();
            categoryService.PopulatePostCategories(list);

            return list;
        }

        public DataPage<BlogPostSearchResult> GetPageOfBlogPostSearchResultsForWeek(DateTime startDate, Guid categoryGuid, int pageSize, int pageIndex, BlogPostSortOption sortOption)
        {
            startDate = ToSunday(startDate);
            DateTime start = startDate.Date;
            DateTime end = startDate.AddDays(7).Date;

            // With NullGuid no category filter is added. Otherwise an IN subquery keeps only posts
            // with a PostCategory row for that category, with the Guid written into the SQL text
            // as a quoted literal.
            string category = categoryGuid == NullValues.NullGuid ? "" : string.Format("AND (p.PostGuid IN (SELECT c.PostGuid FROM [dbo].[PostCategory] c WHERE c.CategoryGuid = '{0}'))", categoryGuid.ToString());
            // Placeholder {0} is used twice: it numbers the rows in the chosen order inside q1,
            // and it sorts the selected page again in the outer query, whose rows would otherwise
            // come back in no set order.
            string sql = string.Format(@"
                    WITH q1 AS
                    (
                        SELECT ROW_NUMBER() OVER({0}) AS RowNumber, p.*, b.BlogName, b.BlogUrl, b.BlogId, b.Image, CASE WHEN s.Score IS NULL THEN 0 ELSE s.Score END AS Score 
                        FROM [dbo].[BlogPost] p
                        JOIN BlogProfile b ON p.BlogGuid = b.BlogGuid 
                        LEFT JOIN [dbo].[BlogPostReputationScore] s on s.PostGuid = p.PostGuid
                        WHERE (p.PostedUtc > @StartUtc AND p.PostedUtc < @EndUtc) {1}  
                    )
                    SELECT q1.*, (SELECT COUNT(*) FROM q1) AS RecordCount
                    FROM q1
                    WHERE RowNumber > @PageSize * (@PageIndex)
                    AND RowNumber <= @PageSize * (@PageIndex + 1)
                    {0} ", GetBlogPostOrderBy(sortOption), category);

            SqlDao dao = SharedSqlDao;
            SqlCommand command = dao.GetSqlCommand(sql);
            command.Parameters.Add(dao.CreateParameter("@StartUtc", start));
            command.Parameters.Add(dao.CreateParameter("@EndUtc", end));
            // PageIndex is zero-based: with PageSize 10 and PageIndex 2 the query keeps RowNumber
            // 21 through 30. RecordCount on every row holds the size of the whole filtered set,
            // not of the page.
            command.Parameters.Add(dao.CreateParameter("@PageSize", pageSize));
            command.Parameters.Add(dao.CreateParameter("@PageIndex", pageIndex));

            // The pageIndex and pageSize that shape the SQL row window are also passed to
            // GetDataPage along with the command.
            DataPage<BlogPostSearchResult> page = dao.GetDataPage<BlogPostSearchResult>(command, pageIndex, pageSize);

            var categoryService = new CategoryService();
            // PopulatePostCategories receives only the page's Data list, so categories are loaded
            // just for the rows on this page.
            categoryService.PopulatePostCategories(page.Data);

            return page;
        }


        public DataPage<BlogPostSearchResult> GetPageOfBlogPostSearchResultsForCategory
            (Guid categoryGuid, int pageSize, int pageIndex, BlogPostSortOption sortOption)
        {

            // Uses the same paging scheme as the weekly page but with no date range: posts are
            // selected through a join to PostCategory on the given category. sortOption supplies
            // both the ROW_NUMBER order and the final ORDER BY.
            string sql = string.Format(@"
                    WITH q1 AS
                    (
                        SELECT ROW_NUMBER() OVER({0}) AS RowNumber, p.*, b.BlogName, b.BlogUrl, b.BlogId, b.Image, CASE WHEN s.Score IS NULL THEN 0 ELSE s.Score END AS Score 
                        FROM [dbo].[BlogPost] p
                        JOIN [dbo].[PostCategory] c on p.PostGuid = c.PostGuid 
                        JOIN BlogProfile b ON p.BlogGuid = b.BlogGuid 
                        LEFT JOIN [dbo].[BlogPostReputationScore] s on s.PostGuid = p.PostGuid
                        WHERE c.CategoryGuid = @CategoryGuid
                    )
                    SELECT q1.*, (SELECT COUNT(*) FROM q1) AS RecordCount
                    FROM q1
                    WHERE RowNumber > @PageSize * (@PageIndex)
                    AND RowNumber <= @PageSize * (@PageIndex + 1)
                    {0} ", GetBlogPostOrderBy(sortOption));

            SqlDao dao = SharedSqlDao;
            SqlCommand command = dao.GetSqlCommand(sql);
            command.Parameters.Add(dao.CreateParameter("@PageSize", pageSize));
            command.Parameters.Add(dao.CreateParameter("@PageIndex", pageIndex));
            command.Parameters.Add(dao.CreateParameter("@CategoryGuid", categoryGuid));

            DataPage<BlogPostSearchResult> page = dao.GetDataPage<BlogPostSearchResult>(command, pageIndex, pageSize);

            var categoryService = new CategoryService();
            categoryService.PopulatePostCategories(page.Data);

            return page;
        }


        public List<string> GetListOfBlogPostUrls(Guid blogGuid)
        {
            string sql = @" SELECT PostUrl
                            FROM BlogPost
                            WHERE BlogGuid = @BlogGuid
                            ORDER BY PostUrl 
                            ";

            SqlDao dao = SharedSqlDao;
            SqlCommand command = dao.GetSqlCommand(sql);
            command.Parameters.Add(dao.CreateParameter("@BlogGuid", blogGuid));
            List<string> urls = dao.GetStringList(command);

            // A null result from GetStringList is replaced with an empty list, so callers can
            // iterate without a null check.
            return urls ?? new List<string>();
        }

        // ------------------------- SubmittedBlogUrl
        public SubmittedBlogUrl GetSubmittedBlogUrl(int Id)
        {
            string sql = @"SELECT * 
                        FROM [dbo].[SubmittedBlogUrl] 
                        WHERE Id=@Id";
            SqlDao dao = SharedSqlDao;
            SqlCommand command = dao.GetSqlCommand(sql);
            command.Parameters.Add(dao.CreateParameter("@Id", Id));
            var dto = dao.GetSingle<SubmittedBlogUrl>(command);

            return dto;
        }

        public void Save(SubmittedBlogUrl dto)
        {
            // No validation happens here; the object goes straight to a new
            // SubmittedBlogUrlPersister.
            var persister = new SubmittedBlogUrlPersister();
            persister.Save(dto);
        }

        #region Utility
        private string GetBlogPostOrderBy(BlogPostSortOption sortOption)
        {
            switch (sortOption)
            {
                case BlogPostSortOption.ByDate:
                    return "ORDER BY PostedUtc DESC";
                case BlogPostSortOption.ByBlogName:
                    return "ORDER BY BlogName ASC";
                case BlogPostSortOption.ByVote:
                    return "ORDER BY Score DESC";
                // An unlisted value falls back to the same newest-first order as ByDate.
                default:
                    return "ORDER BY PostedUtc DESC";
            }
        }

        private string GetBlogProfileOrderBy(BlogProfileSortOption sortOption)
        {
            switch (sortOption)
            {
                case BlogProfileSortOption.ByAuthorName:
                    // Every profile sort is descending, including the name sorts, so ByBlogName
                    // lists names from Z to A.
                    return "ORDER BY AuthorName DESC";
                case BlogProfileSortOption.ByBlogName:
                    return "ORDER BY BlogName DESC";
                case BlogProfileSortOption.ByBlogId:
                    return "ORDER BY BlogId DESC";
                case BlogProfileSortOption.ByVote:
                    return "ORDER BY Score DESC";
                default:
                    // An unlisted value falls back to the same order as ByBlogId.
                    return "ORDER BY BlogId DESC";
            }
        }

        /// <summary>
        /// Return the closest Sunday before or equal to the specified date.
        /// For example if the specified date is a Sunday then the same day will be returned.
        /// If date is Thursday then return the previous Sunday.  If a Sunday is desired then
        /// *always* subtract at least 1 day.
        /// </summary>
        public static DateTime ToSunday(DateTime date)
        {
            DayOfWeek day = date.DayOfWeek;
            // DayOfWeek numbers Sunday as 0 through Saturday as 6, so its numeric value is the
            // count of days since Sunday: Saturday gives 6, Thursday 4 and Sunday 0.
            double subtractDays = day == DayOfWeek.Sunday ? 0 : Convert.ToDouble(date.DayOfWeek);
            // Only whole days are subtracted, so the time of day is kept; the week queries take
            // .Date afterwards to get midnight.
            return date.AddDays(-subtractDays);
        }
        #endregion
    }
}
