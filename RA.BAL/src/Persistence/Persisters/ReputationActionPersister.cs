/*
 * Stores ReputationAction records with parameterized SQL and creates a new SqlDao for every call.
 * Save sends an action to Insert while its Id still equals NullValues.NullInt, and to Update
 * otherwise. Insert fills Id from the identity value the database generates, so a later Save of
 * the same object updates the row rather than inserting a second one. Update and Delete find the
 * row by Id.
 */
using System;
using System.Data.SqlClient;
using RA.BAL.Persistence;
using RA.BAL.Persistence.Persisters;
using RA.Common.DataShapes;

namespace RA.BAL.Persistence.Persisters
{
    public class ReputationActionPersister
    {
        public void Save(ReputationAction action)
        {
            // Any Id other than NullInt sends the action to Update, whose WHERE Id = @Id matches
            // no row if that Id was never inserted.
            if (action.Id == RA.Common.NullValues.NullInt)
            {
                Insert(action);
            }
            else
            {
                Update(action);
            }
        }
        
        public void Insert(ReputationAction action)
        {
            SqlDao dao = new SqlDao();

            // The INSERT and SELECT SCOPE_IDENTITY() run as one batch on the same command, so the
            // single value returned is the identity created by this insert in this scope.
            string sql = @"INSERT INTO [dbo].[ReputationAction]
                           ([PostGuid]
                           ,[BlogGuid]
                           ,[ActionTypeId]
                           ,[UserGuid]
                           ,[IpAddress])
                        VALUES
                           (@PostGuid
                           ,@BlogGuid
                           ,@ActionTypeId
                           ,@UserGuid
                           ,@IpAddress)
                        SELECT SCOPE_IDENTITY()";
            SqlCommand command = dao.GetSqlCommand(sql);
            command.Parameters.Add(dao.CreateParameter("@PostGuid", action.PostGuid));
            command.Parameters.Add(dao.CreateParameter("@BlogGuid", action.BlogGuid));
            // The Type enum is written to ActionTypeId as its underlying integer value.
            command.Parameters.Add(dao.CreateParameter("@ActionTypeId", (int)action.Type));
            command.Parameters.Add(dao.CreateParameter("@UserGuid", action.UserGuid));
            command.Parameters.Add(dao.CreateParameter("@IpAddress", action.IpAddress, 25));

            object obj = dao.ExecuteScalar(command);
            // SCOPE_IDENTITY() returns a numeric value that ADO.NET delivers as a decimal, not an
            // int, so Convert.ToInt32 is used instead of a direct cast; a boxed decimal 42 becomes
            // Id 42.
            action.Id = Convert.ToInt32(obj);
        }

        public void Update(ReputationAction action)
        {
            SqlDao dao = new SqlDao();

            string sql = @"UPDATE [dbo].[ReputationAction]
                           SET [PostGuid] = @PostGuid
                              ,[BlogGuid] = @BlogGuid
                              ,[ActionTypeId] = @ActionTypeId
                              ,[UserGuid] = @UserGuid
                              ,[IpAddress] = @IpAddress
                           WHERE Id = @Id";

            SqlCommand command = dao.GetSqlCommand(sql);
            command.Parameters.Add(dao.CreateParameter("@Id", action.Id));
            command.Parameters.Add(dao.CreateParameter("@PostGuid", action.PostGuid));
            command.Parameters.Add(dao.CreateParameter("@BlogGuid", action.BlogGuid));
            command.Parameters.Add(dao.CreateParameter("@ActionTypeId", (int)action.Type));
            command.Parameters.Add(dao.CreateParameter("@UserGuid", action.UserGuid));
            command.Parameters.Add(dao.CreateParameter("@IpAddress", action.IpAddress, 25));
            dao.ExecuteNonQuery(command);
        }

        public void Delete(ReputationAction action)
        {
            SqlDao dao = new SqlDao();

            string sql = @"DELETE FROM [dbo].[ReputationAction]
                           WHERE Id = @Id ";

            SqlCommand command = dao.GetSqlCommand(sql);
            // Only Id is read; the other fields of action play no part in the delete.
            command.Parameters.Add(dao.CreateParameter("@Id", action.Id));
            dao.ExecuteNonQuery(command);
        }

    }
}
