// Stand-in for SQL Server, which can't be had here: an ADO.NET provider factory over SQLite
// (Microsoft.Data.Sqlite) that runs the project's T-SQL on a SQLite file. Its command text drops
// schema prefixes ([dbo]., LanmenexBig.dbo.) and maps isnull( to SQLite's ifnull(.
using System.Data.Common;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    public class SqliteSqlServerFactory : DbProviderFactory
    {
        public static readonly SqliteSqlServerFactory Instance = new SqliteSqlServerFactory();

        public override DbConnection CreateConnection() => new StandInConnection();
    }

    class StandInConnection : SqliteConnection
    {
        public override SqliteCommand CreateCommand() => new StandInCommand { Connection = this };
    }

    class StandInCommand : SqliteCommand
    {
        static readonly Regex _schemaPrefix = new Regex(@"(\b\w+\.)?\[?\bdbo\]?\.", RegexOptions.IgnoreCase);
        static readonly Regex _isnull = new Regex(@"\bisnull\(", RegexOptions.IgnoreCase);

        public override string CommandText
        {
            get => base.CommandText;
            set => base.CommandText = _isnull.Replace(_schemaPrefix.Replace(value, ""), "ifnull(");
        }
    }
}
