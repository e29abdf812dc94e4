/*
 * Wraps ADO.NET access to the database named by the RAConnectionString setting. Each command gets
 * a new, unopened connection. The execute and read methods open it and dispose it in a using
 * block, even on an exception, so a command's connection serves one call. Parameters turn the
 * NullValues markers into DBNull. Rows become DTOs through the mapper the factory gives for the
 * element type. GetList and GetDataPage share ReadRows; only the paged form also reads each row's
 * RecordCount.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using RA.BAL.Persistence.DataMappers;
using RA.BAL.Properties;
using RA.Common;

namespace RA.BAL.Persistence
{
    /// <summary>
    /// Builds and runs commands against the RA database and reads their rows through the data mappers.
    /// Each command gets its own connection, which is closed when the command has run.
    /// </summary>
    public class SqlDao
    {
        private readonly DataMapperFactory _mapperFactory = new DataMapperFactory();

        public SqlCommand GetSqlCommand(string sql)
        {
            return new SqlCommand(sql, new SqlConnection(Settings.Default.RAConnectionString));
        }

        public SqlCommand GetSprocCommand(string procedureName)
        {
            SqlCommand command = GetSqlCommand(procedureName);
            command.CommandType = CommandType.StoredProcedure;
            return command;
        }

        public SqlParameter CreateParameter(string name, object value)
        {
            // A value equal to a marker, such as int.MinValue or Guid.Empty, goes as DBNull. An
            // empty string is not a marker and is sent as it is.
            return new SqlParameter(name, IsNullValue(value) ? DBNull.Value : value);
        }

        public SqlParameter CreateParameter(string name, string value, int size)
        {
            SqlParameter parameter = new SqlParameter(name, SqlDbType.NVarChar, size);
            // The cast to object gives both branches of the conditional one type.
            parameter.Value = IsNullValue(value) ? DBNull.Value : (object)value;
            return parameter;
        }

        public SqlParameter CreateOutputParameter(string name, SqlDbType type)
        {
            SqlParameter parameter = new SqlParameter(name, type);
            parameter.Direction = ParameterDirection.Output;
            return parameter;
        }

        public int ExecuteNonQuery(SqlCommand command)
        {
            // The using disposes the connection, closing it even when the command throws.
            using (command.Connection)
            {
                command.Connection.Open();
                return command.ExecuteNonQuery();
            }
        }

        public object ExecuteScalar(SqlCommand command)
        {
            using (command.Connection)
            {
                command.Connection.Open();
                return command.ExecuteScalar();
            }
        }

        public T GetSingle<T>(SqlCommand command)
        {
            List<T> list = GetList<T>(command);
            // No rows gives default(T), which is null for the DTO classes. Extra rows are still
            // read and mapped, then dropped.
            return list.Count > 0 ? list[0] : default(T);
        }

        public List<T> GetList<T>(SqlCommand command)
        {
            return ReadRows(command, new DataPage<T>(), false).Data;
        }

        public DataPage<T> GetDataPage<T>(SqlCommand command, int pageIndex, int pageSize)
        {
            return ReadRows(command, new DataPage<T> { PageIndex = pageIndex, PageSize = pageSize }, true);
        }

        /// <summary>
        /// Maps each row into the page; a paging query also gives each row the total number of records
        /// </summary>
        private DataPage<T> ReadRows<T>(SqlCommand command, DataPage<T> page, bool readRecordCount)
        {
            IDataMapper mapper = _mapperFactory.GetMapper(typeof(T));
            using (command.Connection)
            {
                command.Connection.Open();
                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Each row overwrites RecordCount, so the last row's value stays; with no
                        // rows it stays 0.
                        if (readRecordCount) page.RecordCount = mapper.GetRecordCount(reader);
                        // The mapper's object is cast to T, which throws an InvalidCastException
                        // if the mapper builds another type.
                        page.Data.Add((T)mapper.GetData(reader));
                    }
                }
            }
            return page;
        }

        /// <summary>
        /// Returns the first column of the first row, or default(T) when there is none or it is NULL
        /// </summary>
        public T GetSingleValue<T>(SqlCommand command)
        {
            object value = ExecuteScalar(command);
            // The cast unboxes, so the type must match exactly: an int column read as
            // GetSingleValue<long> throws an InvalidCastException.
            return value == null || value == DBNull.Value ? default(T) : (T)value;
        }

        /// <summary>
        /// Returns the first column of the first row, or NullValues.NullInt when there is none or it is NULL
        /// </summary>
        public int GetSingleInt32(SqlCommand command)
        {
            object value = ExecuteScalar(command);
            // Convert copes with other numeric types; for example, a decimal 5 from
            // SCOPE_IDENTITY() gives 5. NULL gives int.MinValue, the same marker CreateParameter
            // sends back as NULL.
            return value == null || value == DBNull.Value ? NullValues.NullInt : Convert.ToInt32(value);
        }

        public List<string> GetStringList(SqlCommand command)
        {
            List<string> list = new List<string>();
            using (command.Connection)
            {
                command.Connection.Open();
                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read()) list.Add(reader.IsDBNull(0) ? NullValues.NullString : reader.GetString(0));
                }
            }
            return list;
        }

        private static bool IsNullValue(object value)
        {
            // Only these four cases count as unset. A string is unset only when null, and
            // Guid.Empty, int.MinValue and DateTime.MinValue can never reach the database as real
            // values.
            return value == null
                || (value is Guid && (Guid)value == NullValues.NullGuid)
                || (value is int && (int)value == NullValues.NullInt)
                || (value is DateTime && (DateTime)value == NullValues.NullDate);
        }
    }
}
