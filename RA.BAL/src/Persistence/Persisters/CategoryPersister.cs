/*
 * Writes Category rows and post-to-category links with parameterized SQL, creating a new SqlDao in
 * every method. Save chooses Insert when the category's guid still equals the null-guid sentinel
 * and Update otherwise. Insert assigns a guid first and stores it on the dto, so after Save the
 * object carries its key. Each method binds its values with CreateParameter and runs
 * ExecuteNonQuery, returning nothing. InsertPostCategory links a post to the category's guid as it
 * stands, so the category needs its guid before the link is written.
 */
using System;

namespace RA.BAL.Persistence.Persisters
{
    public class CategoryPersister
    {

        #region Save

        public void Save(RA.Common.DataShapes.Category category)
        {
            // Only the sentinel guid counts as new; a category that has a real guid but no row
            // goes to Update, whose WHERE matches nothing, so no row is written.
            if (category.CategoryGuid == Common.NullValues.NullGuid)
            {
                Insert(category);
                return;
            }
            Update(category);
        }

        #endregion

        #region CRUD Methods

        /// <summary>
        /// Insert a new Category into the database
        /// </summary>
        /// <param name="dto"></param>
        public void Insert(Common.DataShapes.Category dto)
        {
            // Insert may be called directly, so it fills the guid only when unset and keeps any
            // guid the caller chose.
            if (dto.CategoryGuid == Common.NullValues.NullGuid) dto.CategoryGuid = Guid.NewGuid();
            
            SqlDao helper = new SqlDao();
            const string sql = @"INSERT INTO [dbo].[Category]
                               ([CategoryGuid]
                               ,[CategoryName]
                               ,[CategoryKey])
                         VALUES
                               (@CategoryGuid
                               ,@CategoryName
                               ,@CategoryKey)";
            System.Data.SqlClient.SqlCommand command = helper.GetSqlCommand(sql);
            command.Parameters.Add(helper.CreateParameter("@CategoryGuid", dto.CategoryGuid));
            // Name and key are passed with 50 as a third argument, which Update passes as well.
            command.Parameters.Add(helper.CreateParameter("@CategoryName", dto.CategoryName, 50));
            command.Parameters.Add(helper.CreateParameter("@CategoryKey", dto.CategoryKey, 50));
            helper.ExecuteNonQuery(command);
        }

        /// <summary>
        /// Updates existing Category
        /// </summary>
        /// <param name="dto"></param>
        public void Update(Common.DataShapes.Category dto)
        {
            SqlDao helper = new SqlDao();
            // The guid is only the lookup key here; the name and key columns are rewritten.
            const string sql = @"UPDATE [dbo].[Category]
                           SET [CategoryName] = @CategoryName
                           ,[CategoryKey] = @CategoryKey
                           WHERE CategoryGuid = @CategoryGuid ";
            System.Data.SqlClient.SqlCommand command = helper.GetSqlCommand(sql);
            command.Parameters.Add(helper.CreateParameter("@CategoryGuid", dto.CategoryGuid));
            command.Parameters.Add(helper.CreateParameter("@CategoryName", dto.CategoryName, 50));
            command.Parameters.Add(helper.CreateParameter("@CategoryKey", dto.CategoryKey, 50));
            helper.ExecuteNonQuery(command);
        }

        /// <summary>
        /// Deletes an existing Category
        /// </summary>
        /// <param name="category"></param>
        public void Delete(Common.DataShapes.Category category)
        {
            SqlDao helper = new SqlDao();
            // Only CategoryGuid is read from the dto; its other fields play no part.
            const string sql = @"DELETE FROM [dbo].[Category]
                           WHERE CategoryGuid = @CategoryGuid ";
            System.Data.SqlClient.SqlCommand command = helper.GetSqlCommand(sql);
            command.Parameters.Add(helper.CreateParameter("@CategoryGuid", category.CategoryGuid));
            helper.ExecuteNonQuery(command);
        }

        #endregion

        #region CategoryPostCategory methods

        public void InsertPostCategory(Guid postGuid, Common.DataShapes.Category category)
        {
            SqlDao helper = new SqlDao();
            // The dto is not changed here, and the same pair inserted twice reaches the table
            // twice unless the table itself rejects it.
            const string sql = @"INSERT INTO [dbo].[PostCategory]
                               ([PostGuid]
                               ,[CategoryGuid])
                         VALUES
                               (@PostGuid
                               ,@CategoryGuid)";
            System.Data.SqlClient.SqlCommand command = helper.GetSqlCommand(sql);
            command.Parameters.Add(helper.CreateParameter("@PostGuid", postGuid));
            command.Parameters.Add(helper.CreateParameter("@CategoryGuid", category.CategoryGuid));
            helper.ExecuteNonQuery(command);
        }

        #endregion
    }
}
