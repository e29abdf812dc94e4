/*
 * Reads categories through SharedSqlDao and keeps two lazily loaded lists for the lifetime of each
 * service instance: all categories and only those linked to posts. Lookups by guid, key or name
 * search the cached full list rather than querying again. Writes go through the CategoryPersister.
 * Save also patches the full-list cache in place. PopulatePostCategories gathers the categories
 * for a batch of posts in one joined query and hands each post its own copies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RA.BAL.Persistence;
using RA.BAL.Persistence.Persisters;
using RA.Common.DataShapes;
using System.Data.SqlClient;
using RA.Common;

namespace RA.BAL.Services
{
    public class CategoryService : ServiceBase
    {
        #region Constructors & Other Non-Proc Methods

        /// <summary>
        /// Receives all writes, whether it is supplied by the caller or created by the
        /// parameterless constructor.
        /// </summary>
        public CategoryPersister CategoryPersister { get; set; }

        public CategoryService()
        {
            this.CategoryPersister = new CategoryPersister();
        }

        /// <summary>
        /// Use this contructor for when external code has already instantiated a CategoryPersister.
        /// </summary>
        public CategoryService(CategoryPersister categoryPersister)
        {
            this.CategoryPersister = categoryPersister;
        }


        #endregion



        #region Caching

        private List<Category> _allCategories;
        /// <summary>
        /// Queried on first access and then reused, so later database changes made outside Save are
        /// not seen by this instance.
        /// </summary>
        public List<Category> AllCategories
        {
            get
            {
                if (_allCategories == null)
                {
                    var sql = @"SELECT * 
                            FROM Category 
                            ORDER BY CategoryName";

                    var sqlCommand = SharedSqlDao.GetSqlCommand(sql);
                    _allCategories = SharedSqlDao.GetList<Category>(sqlCommand);
                }

                return _allCategories;
            }
        }

        private List<Category> _allCategoriesInUse;
        /// <summary>
        /// DISTINCT is needed because the join yields one row per post link, and a category used by
        /// three posts would otherwise appear three times. Save never refreshes this list.
        /// </summary>
        public List<Category> AllCategoriesInUse
        {
            get
            {
                if (_allCategoriesInUse == null)
                {
                    var sql = @"SELECT DISTINCT c.*
                                    FROM Category c
                                    JOIN PostCategory p on p.CategoryGuid=c.CategoryGuid
                                    ORDER BY CategoryName";

                    var sqlCommand = SharedSqlDao.GetSqlCommand(sql);
                    _allCategoriesInUse = SharedSqlDao.GetList<Category>(sqlCommand);
                }

                return _allCategoriesInUse;
            }
        }

        //Reset internal caches:
        public void Save(Category category)
        {
            // A key is built only when none is set; for example "C# Tips" becomes "CTips".
            if (category.CategoryKey == NullValues.NullString)
                category.CategoryKey = this.GetKeyFromName(category.CategoryName);

            this.CategoryPersister.Save(category);


            //Reset the cache:
            if (_allCategories != null)
            {
                // The entry with the same guid is removed and the saved object is appended, so
                // after a save the cached list is no longer in name order.
                var existingCategory = _allCategories.Find(c => c.CategoryGuid == category.CategoryGuid);
                if (existingCategory != null)
                    _allCategories.Remove(existingCategory);

                _allCategories.Add(category);
            }

        }

        #endregion


        #region Query Methods

        private List<BlogPostCategory> GetCategoryListForPosts(List<Guid> postGuidList)
        {
            // postsCsv is concatenated straight into the IN clause, so an empty list would give
            // invalid SQL; PopulatePostCategories calls this only when posts exist.
            var postsCsv = GetSqlCsv(postGuidList);

            var sql = @"SELECT pc.PostGuid, c.* 
                            FROM PostCategory pc 
                            JOIN Category c ON c.CategoryGuid = pc.CategoryGuid 
                            WHERE pc.PostGuid in ("
                                        + postsCsv
                                    + ")";

            var sqlCommand = SharedSqlDao.GetSqlCommand(sql);
            return SharedSqlDao.GetList<BlogPostCategory>(sqlCommand);
        }

        public List<CategoryWithPostCount> GetTopCategoryList(int pageSize)
        {
            // pageSize is formatted directly into TOP. The inner join drops categories with no
            // posts, and the order among equal counts is not fixed.
            var sql = String.Format(@"SELECT TOP {0} c.*, q1.PostCount
                            FROM Category c
                            JOIN (
	                            SELECT c.CategoryGuid, count(pc.PostGuid) as PostCount
	                            FROM PostCategory pc 
	                            JOIN Category c ON c.CategoryGuid = pc.CategoryGuid 
	                            Group By c.CategoryGuid
	                            ) q1 ON q1.CategoryGuid = c.CategoryGuid
                            ORDER BY q1.PostCount DESC
                            ", pageSize);

            var sqlCommand = SharedSqlDao.GetSqlCommand(sql);
            return SharedSqlDao.GetList<CategoryWithPostCount>(sqlCommand);
        }


        #endregion


        #region Get Methods

        public Category GetCategory(Guid categoryGuid)
        {
            // Searches the cached list and returns the first match, or null when no category has
            // that guid.
            var category = (from c in AllCategories
                            where c.CategoryGuid == categoryGuid
                            select c);

            return category.FirstOrDefault();
        }

        public Category GetCategory(string categoryKey)
        {
            var category = (from c in AllCategories
                            where c.CategoryKey == categoryKey
                            select c);

            return category.FirstOrDefault();
        }

        /// <summary>
        /// Gets the category with the specified (trimmed) name, or inserts a new one if none exists.
        /// </summary>
        public Category GetOrAddCategory(string categoryName)
        {
            // Trimming happens before the comparison and before the value is stored, so " News "
            // matches "News". The == comparison is case-sensitive. A new category is stored through
            // Save, which gives it a key made from its name and adds it to the cached list.
            categoryName = categoryName.Trim();

            var category = AllCategories.Find(c => c.CategoryName == categoryName);

            if (category == null)
            {
                category = new Category();
                category.CategoryName = categoryName;
                this.Save(category);
            }

            return category;
        }

        #endregion


        public void PopulatePostCategories(List<BlogPostSearchResult> posts)
        {
            //Search all the categories for the posts in the current collection:
            var finalList = new List<BlogPostCategory>();

            // With no posts the query is skipped, but the loop below still runs and sets nothing.
            if (posts.Count > 0)
            {
                var guidList = (from p in posts
                                select p.PostGuid).ToList();
                finalList = GetCategoryListForPosts(guidList);
            }
            

            //match up the results:
            foreach (var post in posts)
            {
                // Every post gets a fresh list, empty if it has no rows. FindAll rescans all rows
                // for each post, so the work grows with posts times rows.
                post.Categories = new List<Category>();
                var postCategories = finalList.FindAll(c => c.PostGuid == post.PostGuid);
                foreach (var c in postCategories)
                {
                    post.Categories.Add(new Category() 
                    { 
                        CategoryGuid = c.CategoryGuid, 
                        CategoryKey = c.CategoryKey, 
                        CategoryName = c.CategoryName 
                    });
                }
            }
        }

        public void SavePostCategory(Guid postGuid, Category category)
        {
            try
            {
                // Every exception is swallowed here, not only duplicate-link errors, and the
                // caller is never told that the insert failed.
                this.CategoryPersister.InsertPostCategory(postGuid, category);
            }
            catch (Exception)
            {
                /* 
                 * There is a javascript bug that can cause this to be called duplicate times.  
                 * It results in exceptions, which are ignored and not logged.
                 */
            }
        }


        /// <summary>
        /// Gets the key for the given name by first stripping out all non-word characters and then all underscores.  
        /// </summary>
        public string GetKeyFromName(string name)
        {
            //strip non-word characters out:
            var result = System.Text.RegularExpressions.Regex.Replace(name, @"[\W]", "");

            //strip underscore characters out:
            result = System.Text.RegularExpressions.Regex.Replace(result, "_", "");

            // \W keeps letters, digits and underscores, and the second pass then removes the
            // underscores. For example, "my_first post!" becomes "my_firstpost" and then
            // "myfirstpost". A name with no letters or digits gives an empty key.
            return result;
        }


        #region Class Defintions

        /// <summary>
        /// Holds one flattened row of the post-to-category join read by GetCategoryListForPosts:
        /// the post's guid plus the category columns.
        /// </summary>
        internal class BlogPostCategory
        {
            public Guid PostGuid { get; set; }
            public Guid CategoryGuid { get; set; }
            public string CategoryName { get; set; }
            public string CategoryKey { get; set; }

            public BlogPostCategory()
            {
                // Properties start at the NullValues markers, so any column the row does not
                // supply keeps that marker instead of null.
                this.PostGuid = NullValues.NullGuid;
                this.CategoryGuid = NullValues.NullGuid;
                this.CategoryName = NullValues.NullString;
                this.CategoryKey = NullValues.NullString;
            }
        }
        #endregion
    }
}
