using System;
using RA.Common.DataShapes;
using RA.BAL.Persistence;
using System.Data.SqlClient;
using System.Data;

namespace RA.BAL.Services
{
    /// <summary>
    /// Interface onto the users database table
    /// </summary>
    public class UserService : ServiceBase
    {

        #region GetUser(s) methods

        /// <summary>
        /// Method to get a single user by Guid
        /// </summary>
        /// <param name="userGuid"></param>
        /// <returns></returns>
        public User GetUserByGuid(Guid userGuid)
        {
            const string sql = @"SELECT * 
                            FROM [dbo].[User]
                            WHERE UserGuid = @UserGuid";
            SqlDao helper = SharedSqlDao;
            SqlCommand command = helper.GetSqlCommand(sql);
            command.Parameters.Add(helper.CreateParameter("@UserGuid", userGuid));
            return helper.GetSingle<User>(command);
        }

        /// <summary>
        /// Method to get a single user by Email
        /// </summary>
        /// <param name="email"></param>
        /// <returns></returns>
        public User GetUserByEmail(string email)
        {
            const string sql = @"SELECT * 
                            FROM [dbo].[User]
                            WHERE Email = @Email";
            SqlDao helper = SharedSqlDao;
            SqlCommand command = helper.GetSqlCommand(sql);
            command.Parameters.Add(helper.CreateParameter("@Email", email, 100));
            return helper.GetSingle<User>(command);
        }

        /// <summary>
        /// Method to get a single user by cookie guid
        /// </summary>
        /// <param name="trackingGuid"></param>
        /// <returns></returns>
        public User GetUserByTrackingGuid(Guid trackingGuid)
        {
            const string sql = @"SELECT * 
                            FROM [dbo].[User]
                            WHERE TrackingGuid = @TrackingGuid";
            SqlDao helper = SharedSqlDao;
            SqlCommand command = helper.GetSqlCommand(sql);
            command.Parameters.Add(helper.CreateParameter("@TrackingGuid", trackingGuid));
            return helper.GetSingle<User>(command);
        }

        #endregion

        #region CreateUser and CRUD Methods
        /// <summary>
        /// Method to create a new user in the system
        /// </summary>
        /// <returns></returns>
        public User CreateUser(Guid TrackingGuid)
        {
            User user = new User();
            user.TrackingGuid = TrackingGuid;
            user.UserGuid = Guid.NewGuid();
            InsertUser(user);
            return user;
        }

        /// <summary>
        /// Insert a new User into the database
        /// </summary>
        /// <param name="dto"></param>
        public void InsertUser(User dto)
        {
            SqlDao helper = SharedSqlDao;
            SqlCommand command = helper.GetSprocCommand("User_Insert");
            command.Parameters.Add(helper.CreateParameter("@UserGuid", dto.UserGuid));
            command.Parameters.Add(helper.CreateParameter("@RegisteredUtc", dto.RegisteredUtc));
            command.Parameters.Add(helper.CreateParameter("@UserName", dto.UserName, 50));
            command.Parameters.Add(helper.CreateParameter("@Password", dto.Password, 50));
            command.Parameters.Add(helper.CreateParameter("@Email", dto.Email, 100));
            command.Parameters.Add(helper.CreateParameter("@TrackingGuid", dto.TrackingGuid));
            SqlParameter newIdParameter = helper.CreateOutputParameter("@NewUserId", SqlDbType.Int);
            command.Parameters.Add(newIdParameter);
            helper.ExecuteNonQuery(command);
            dto.UserId = (int)newIdParameter.Value;
        }

        #endregion
    }
}
