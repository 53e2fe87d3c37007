using System.Data.Common;
using System.Data.SqlClient;
namespace Lds.DataConn
{
    /// <summary>
    /// Hands out a new, unopened connection to the ERP database on each call. It goes to SQL
    /// Server unless Factory points at another ADO.NET provider.
    /// </summary>
    public static class Connection
    {
        public static DbProviderFactory Factory { get; set; } = SqlClientFactory.Instance;

        public static string ConnectionString { get; set; }

        public static DbConnection DB
        {
            get
            {
                var conn = Factory.CreateConnection();
                conn.ConnectionString = ConnectionString;
                return conn;
            }
        }
    }
}
