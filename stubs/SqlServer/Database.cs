// Stand-in for SQL Server (stubs/SqlServer): not the real server. Runs T-SQL on an in-memory SQLite
// database, rewriting only what the project's own SQL needs and SQLite lacks: [dbo]. prefixes,
// INT IDENTITY, TOP n, SCOPE_IDENTITY() and a missing ';' before it, GO between batches, and
// CREATE PROCEDURE, whose body it keeps and runs statement by statement (SET @x = expr included).
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace SqlServerStub
{
    public class Database
    {
        private const RegexOptions Options = RegexOptions.IgnoreCase | RegexOptions.Singleline;
        private readonly SqliteConnection _connection = new SqliteConnection("Data Source=:memory:");
        private readonly Dictionary<string, string> _procedures = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public Database()
        {
            _connection.Open();
        }

        /// <summary>
        /// Runs a script of batches separated by GO lines
        /// </summary>
        public void RunScript(string script)
        {
            foreach (string batch in Regex.Split(script, @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
            {
                if (batch.Trim().Length > 0) Execute(batch, new Dictionary<string, object>(), null);
            }
        }

        /// <summary>
        /// Runs a batch with its parameters; each result set is handed to onResult as it is read.
        /// Returns the number of rows changed.
        /// </summary>
        public int Execute(string sql, IDictionary<string, object> parameters, Action<IDataReader> onResult)
        {
            Match procedure = Regex.Match(sql, @"^\s*CREATE\s+PROC(EDURE)?\s+(\S+).*?\bAS\s+(BEGIN\b(.*)\bEND|(.*))\s*$", Options);
            if (procedure.Success)
            {
                _procedures[Name(procedure.Groups[2].Value)] = procedure.Groups[4].Value + procedure.Groups[5].Value;
                return 0;
            }
            lock (_connection)
            {
                using (SqliteCommand command = _connection.CreateCommand())
                {
                    command.CommandText = Translate(sql);
                    foreach (KeyValuePair<string, object> parameter in parameters)
                    {
                        command.Parameters.AddWithValue(parameter.Key, parameter.Value);
                    }
                    using (SqliteDataReader reader = command.ExecuteReader())
                    {
                        do
                        {
                            if (reader.FieldCount > 0 && onResult != null) onResult(reader);
                        } while (reader.NextResult());
                        reader.Close();
                        return Math.Max(reader.RecordsAffected, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Runs a stored procedure; its parameters are its variables, so OUTPUT values are left in them
        /// </summary>
        public int ExecuteProcedure(string name, IDictionary<string, object> variables, Action<IDataReader> onResult)
        {
            string body;
            if (!_procedures.TryGetValue(Name(name), out body))
            {
                throw new InvalidOperationException("Could not find stored procedure '" + name + "'.");
            }
            int changed = 0;
            foreach (string statement in body.Split(';'))
            {
                Match set = Regex.Match(statement, @"^\s*SET\s+(@\w+)\s*=(.*)$", Options);
                if (set.Success)
                {
                    object value = DBNull.Value;
                    Execute("SELECT " + set.Groups[2].Value, variables, reader => { if (reader.Read()) value = reader.GetValue(0); });
                    variables[set.Groups[1].Value] = value;
                }
                else if (statement.Trim().Length > 0)
                {
                    changed += Execute(statement, variables, onResult);
                }
            }
            return changed;
        }

        private static string Name(string name)
        {
            return Regex.Replace(name, @"^(\[?dbo\]?\.)|[\[\]]", "", Options);
        }

        private static string Translate(string sql)
        {
            sql = Regex.Replace(sql, @"(\[dbo\]|\bdbo)\.", "", Options);
            sql = Regex.Replace(sql, @"\bINT\s+IDENTITY\s*\(\s*\d+\s*,\s*\d+\s*\)", "INTEGER", Options);
            sql = Regex.Replace(sql, @"\)\s*SELECT\s+SCOPE_IDENTITY\(\)", "); SELECT SCOPE_IDENTITY()", Options);
            sql = Regex.Replace(sql, @"\bSCOPE_IDENTITY\(\)", "last_insert_rowid()", Options);
            Match top = Regex.Match(sql, @"\bSELECT\s+TOP\s+(\d+)\s", Options);
            if (top.Success)
            {
                sql = sql.Remove(top.Index, top.Length).Insert(top.Index, "SELECT ").TrimEnd().TrimEnd(';') + " LIMIT " + top.Groups[1].Value;
            }
            return sql;
        }
    }
}
