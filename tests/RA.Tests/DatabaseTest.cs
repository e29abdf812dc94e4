using System;
using System.Configuration;
using System.IO;
using RA.BAL.Services;
using SqlServerStub;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RA.Tests
{
    /// <summary>
    /// Base of the tests that need the database: each test gets a fresh one, made from the schema,
    /// behind the SQL Server stand-in on the port that App.config names
    /// </summary>
    public abstract class DatabaseTest
    {
        private static readonly TdsServer Server = StartServer();

        protected DatabaseTest()
        {
            Server.Database = NewDatabase();
        }

        /// <summary>
        /// Runs T-SQL on this test's database, for the rows that no service writes
        /// </summary>
        protected static void Run(string sql)
        {
            Server.Database.RunScript(sql);
        }

        protected static Guid AddBlog(string blogName, string feedUrl)
        {
            Guid blogGuid = Guid.NewGuid();
            Run(string.Format("INSERT INTO BlogProfile (BlogGuid, BlogName, BlogUrl, FeedUrl) VALUES ('{0}', '{1}', 'http://127.0.0.1/{1}', '{2}')", blogGuid, blogName, feedUrl));
            return blogGuid;
        }

        private static TdsServer StartServer()
        {
            // Mono's settings provider reads the entry assembly's config, and the test host's domain has
            // none, so the setting of App.config is handed to Settings.Default here.
            ClientSettingsSection section = (ClientSettingsSection)ConfigurationManager.GetSection("applicationSettings/RA.BAL.Properties.Settings");
            SettingsBase settings = (SettingsBase)typeof(BlogService).Assembly.GetType("RA.BAL.Properties.Settings").GetProperty("Default").GetValue(null, null);
            settings["RAConnectionString"] = section.Settings.Get("RAConnectionString").Value.ValueXml.InnerText;
            TdsServer server = new TdsServer(14331, NewDatabase());
            server.Start();
            return server;
        }

        private static Database NewDatabase()
        {
            Database database = new Database();
            database.RunScript(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Schema.sql")));
            return database;
        }
    }
}
