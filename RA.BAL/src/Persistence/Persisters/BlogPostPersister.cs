/*
 * Writes BlogPost rows to the database with parameterized INSERT, UPDATE and DELETE statements,
 * each run through a new SqlDao created inside the method. Save chooses between Insert and Update
 * by checking whether the post's PostGuid still equals NullValues.NullGuid. In that case Insert
 * assigns a new Guid, so the object carries its key afterwards. The INSERT writes no PostBody or
 * Score column, but the UPDATE writes both, so those two fields reach the table only through
 * Update. Update and Delete both find the row by PostGuid alone.
 */
using System;
using System.Data.SqlClient;
using RA.BAL.Persistence;
using RA.BAL.Persistence.Persisters;
using RA.Common.DataShapes;

namespace RA.BAL.Persistence.Persisters
{
    public class BlogPostPersister
    {
        /// <summary>
        /// A post whose PostGuid equals NullGuid is treated as new, and any other value as an
        /// existing row. A caller-chosen Guid that was never inserted therefore goes to Update,
        /// whose WHERE clause matches no row.
        /// </summary>
        public void Save(BlogPost post)
        {
            if (post.PostGuid == RA.Common.NullValues.NullGuid)
            {
                Insert(post);
            }
            else
            {
                Update(post);
            }
        }

        public void Insert(BlogPost newPost)
        {
            // Insert can also be called directly with a key already set, and only the null key is
            // replaced. The new Guid is written back to newPost so the caller sees the key that
            // was stored.
            if (newPost.PostGuid == RA.Common.NullValues.NullGuid)
            {
                newPost.PostGuid = Guid.NewGuid();
            }

            SqlDao dao = new SqlDao();

            string sql = @"INSERT INTO [dbo].[BlogPost]
                               ([PostGuid]
                               ,[PostedUtc]
                               ,[BlogGuid]
                               ,[PostUrl]
                               ,[PostTitle]
                               ,[PostSummary]
                               ,[AuthorName])
                         VALUES
                               (@PostGuid
                               ,@PostedUtc
                               ,@BlogGuid
                               ,@PostUrl
                               ,@PostTitle
                               ,@PostSummary
                               ,@AuthorName)";

            SqlCommand command = dao.GetSqlCommand(sql);
            // Parameter names must match the @ placeholders in the SQL text above; a placeholder
            // left without a parameter makes SQL Server reject the statement when it runs.
            command.Parameters.Add(dao.CreateParameter("@PostGuid", newPost.PostGuid));
            command.Parameters.Add(dao.CreateParameter("@PostedUtc", newPost.PostedUtc));
            command.Parameters.Add(dao.CreateParameter("@BlogGuid", newPost.BlogGuid));
            command.Parameters.Add(dao.CreateParameter("@PostUrl", newPost.PostUrl, 200));
            command.Parameters.Add(dao.CreateParameter("@PostTitle", newPost.PostTitle, 200));
            command.Parameters.Add(dao.CreateParameter("@PostSummary", newPost.PostSummary, 2000));
            command.Parameters.Add(dao.CreateParameter("@AuthorName", newPost.AuthorName, 50));

            dao.ExecuteNonQuery(command);
        }

        public void Update(BlogPost dto)
        {
            SqlDao dao = new SqlDao();

            string sql = @"UPDATE [dbo].[BlogPost]
                           SET [PostedUtc] = @PostedUtc
                           ,[BlogGuid] = @BlogGuid
                           ,[PostUrl] = @PostUrl
                           ,[PostTitle] = @PostTitle
                           ,[PostSummary] = @PostSummary
                           ,[PostBody] = @PostBody
                           ,[AuthorName] = @AuthorName
                           ,[Score] = @Score
                           WHERE PostGuid = @PostGuid ";


            SqlCommand command = dao.GetSqlCommand(sql);
            // Every column in the SET list is overwritten, so a post passed here with fields left
            // at default values replaces the stored values with those defaults.
            command.Parameters.Add(dao.CreateParameter("@PostGuid", dto.PostGuid));
            command.Parameters.Add(dao.CreateParameter("@PostedUtc", dto.PostedUtc));
            command.Parameters.Add(dao.CreateParameter("@BlogGuid", dto.BlogGuid));
            command.Parameters.Add(dao.CreateParameter("@PostUrl", dto.PostUrl, 200));
            command.Parameters.Add(dao.CreateParameter("@PostTitle", dto.PostTitle, 200));
            command.Parameters.Add(dao.CreateParameter("@PostSummary", dto.PostSummary, 2000));
            command.Parameters.Add(dao.CreateParameter("@PostBody", dto.PostBody, 4000));
            command.Parameters.Add(dao.CreateParameter("@AuthorName", dto.AuthorName, 50));
            command.Parameters.Add(dao.CreateParameter("@Score", dto.Score));
            
            dao.ExecuteNonQuery(command);
        }
        

        public void Delete(BlogPost dto)
        {
            SqlDao dao = new SqlDao();

            string sql = @"DELETE FROM [dbo].[BlogPost]
                           WHERE PostGuid = @PostGuid ";

            SqlCommand command = dao.GetSqlCommand(sql);
            // Only PostGuid is read from dto; no other field of the object affects which row is
            // deleted.
            command.Parameters.Add(dao.CreateParameter("@PostGuid", dto.PostGuid));
            dao.ExecuteNonQuery(command);
        }
    }
}
