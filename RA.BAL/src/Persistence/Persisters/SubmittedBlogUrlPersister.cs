/*
 * Stores SubmittedBlogUrl rows keyed by an integer identity Id. Save treats an Id equal to the
 * NullInt sentinel as not yet stored and calls Insert, otherwise Update. Insert runs the INSERT
 * and SELECT SCOPE_IDENTITY() as one batch through ExecuteScalar and writes the new Id back onto
 * the dto, so saving the same object again updates it. Update and Delete match on Id, and each
 * call creates its own SqlDao.
 */
using System;
using RA.Common.DataShapes;
using System.Data.SqlClient;

namespace RA.BAL.Persistence.Persisters
{
    public class SubmittedBlogUrlPersister
    {

        #region Save

        /// <summary>
        /// Save any SubmittedBlogUrl
        /// </summary>
        /// <param name="dto"></param>
        public void Save(SubmittedBlogUrl dto)
        {
            if (dto.Id == Common.NullValues.NullInt)
            {
                Insert(dto);
                return;
            }
            Update(dto);
            return;
        }

        /// <summary>
        /// Insert a new SubmittedBlogUrl into the database
        /// </summary>
        /// <param name="dto"></param>
        public void Insert(SubmittedBlogUrl dto)
        {
            SqlDao helper = new SqlDao();
            // SCOPE_IDENTITY() returns the identity made by this INSERT in this scope, so
            // identities created by triggers on other tables do not change the value read back.
            const string sql = @"INSERT INTO [dbo].[SubmittedBlogUrl]
                                ([SubmittedByUserGuid]
                                ,[SubmittedOnUtc]
                                ,[IpAddress]
                                ,[Status]
                                ,[BlogUrl])
                            VALUES
                                (@SubmittedByUserGuid
                                ,@SubmittedOnUtc
                                ,@IpAddress
                                ,@Status
                                ,@BlogUrl)
                            SELECT SCOPE_IDENTITY()";
            SqlCommand command = helper.GetSqlCommand(sql);
            command.Parameters.Add(helper.CreateParameter("@SubmittedByUserGuid", dto.SubmittedByUserGuid));
            command.Parameters.Add(helper.CreateParameter("@SubmittedOnUtc", dto.SubmittedOnUtc));
            // IpAddress is passed with 20 and BlogUrl with 100 as the third argument, the same as
            // in Update.
            command.Parameters.Add(helper.CreateParameter("@IpAddress", dto.IpAddress, 20));
            command.Parameters.Add(helper.CreateParameter("@Status", dto.Status));
            command.Parameters.Add(helper.CreateParameter("@BlogUrl", dto.BlogUrl, 100));
            Object newId = helper.ExecuteScalar(command);
            // SQL Server returns SCOPE_IDENTITY() as a numeric value, which arrives as a decimal;
            // Convert.ToInt32 turns 42m into 42, where a direct (int) cast would throw.
            dto.Id = Convert.ToInt32(newId);
        }

        /// <summary>
        /// Updates existing SubmittedBlogUrl
        /// </summary>
        /// <param name="dto"></param>
        public void Update(SubmittedBlogUrl dto)
        {
            SqlDao helper = new SqlDao();
            const string sql = @"UPDATE [dbo].[SubmittedBlogUrl]
                           SET [SubmittedByUserGuid] = @SubmittedByUserGuid
                              ,[SubmittedOnUtc] = @SubmittedOnUtc
                              ,[IpAddress] = @IpAddress
                              ,[Status] = @Status
                              ,[BlogUrl] = @BlogUrl
                         WHERE Id = @Id";
            SqlCommand command = helper.GetSqlCommand(sql);
            // SqlClient binds parameters by name, so adding @Id before the SET values has no
            // effect on which column gets which value.
            command.Parameters.Add(helper.CreateParameter("@Id", dto.Id));
            command.Parameters.Add(helper.CreateParameter("@SubmittedByUserGuid", dto.SubmittedByUserGuid));
            command.Parameters.Add(helper.CreateParameter("@SubmittedOnUtc", dto.SubmittedOnUtc));
            command.Parameters.Add(helper.CreateParameter("@IpAddress", dto.IpAddress, 20));
            command.Parameters.Add(helper.CreateParameter("@Status", dto.Status));
            command.Parameters.Add(helper.CreateParameter("@BlogUrl", dto.BlogUrl, 100));
            helper.ExecuteNonQuery(command);
        }


        /// <summary>
        /// Deletes an existing SubmittedBlogUrl
        /// </summary>
        /// <param name="dto"></param>
        public void Delete(SubmittedBlogUrl dto)
        {
            SqlDao helper = new SqlDao();
            // Only dto.Id is read; the other fields of the dto do not affect which row is removed.
            const string sql = @"DELETE FROM [dbo].[SubmittedBlogUrl]
                           WHERE Id = @Id ";
            SqlCommand command = helper.GetSqlCommand(sql);
            command.Parameters.Add(helper.CreateParameter("@Id", dto.Id));
            helper.ExecuteNonQuery(command);
        }

        #endregion
    }
}
