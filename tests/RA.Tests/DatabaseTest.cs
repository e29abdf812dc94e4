using System;
using System.Collections.Generic;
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
        /// Adds a blog to this test's database, since no service writes blog profiles
        /// </summary>
        protected static Guid AddBlog(string blogName, string feedUrl)
        {
            Guid blogGuid = Guid.NewGuid();
            Server.Database.Execute("INSERT INTO BlogProfile (BlogGuid, BlogName, BlogUrl, FeedUrl) VALUES (@BlogGuid, @BlogName, @BlogUrl, @FeedUrl)",
                new Dictionary<string, object> { { "@BlogGuid", blogGuid.ToString() }, { "@BlogName", blogName }, { "@BlogUrl", "http://127.0.0.1/" + blogName }, { "@FeedUrl", feedUrl } }, null);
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
