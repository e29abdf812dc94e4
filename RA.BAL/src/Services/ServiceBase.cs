/*
 * Gives derived services a SqlDao kept per service instance and a helper that formats guids as a
 * quoted SQL list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using RA.BAL.Persistence;
using System.Data.SqlClient;

namespace RA.BAL.Services
{
    public abstract class ServiceBase
    {

        #region Shared Sql Dao

        private RA.BAL.Persistence.SqlDao _sharedSqlDao;

        public SqlDao SharedSqlDao
        {
            get 
            {
                // Created on first read; assigning null through the setter makes the next read
                // create a new one.
                if (_sharedSqlDao == null)
                {
                    _sharedSqlDao = new SqlDao();
                }
                return _sharedSqlDao; 
            }
            set { _sharedSqlDao = value; }
        }

        #endregion

        /// <summary>
        /// convert a list of guids into a comma separated value list 'x','y','z'
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public string GetSqlCsv(List<Guid> list)
        {
            StringBuilder builder = new StringBuilder();
            foreach (Guid guid in list)
            {
                // Two guids a and b build "'a','b'," and TrimEnd drops the last comma, giving
                // "'a','b'"; an empty list yields an empty string.
                builder.AppendFormat("'{0}',",guid);
            }
            string result = builder.ToString();
            return result.TrimEnd(',');
        }
    }
}
