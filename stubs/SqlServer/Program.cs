// Stand-in for SQL Server (stubs/SqlServer): not the real server. Starts TdsServer on 127.0.0.1 with a
// fresh database made from the T-SQL scripts that it is given, the schema first.
using System;
using System.IO;
using System.Threading;

namespace SqlServerStub
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: SqlServer.exe PORT SCHEMA.sql [DATA.sql ...]");
                Environment.Exit(2);
            }
            Database database = new Database();
            for (int i = 1; i < args.Length; i++) database.RunScript(File.ReadAllText(args[i]));
            TdsServer server = new TdsServer(int.Parse(args[0]), database);
            server.Start();
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
