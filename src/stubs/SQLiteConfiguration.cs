// Glue for SQLite, which stands in for the SQL Server database: the netstandard2.0
// System.Data.SQLite gives Entity Framework no provider factory from a connection, so this
// DbConfiguration, which Entity Framework finds in this assembly by itself, names it.
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.SQLite;

namespace NorthStar_DoMain
{
    public class SQLiteConfiguration : DbConfiguration
    {
        public SQLiteConfiguration()
        {
            SetProviderFactoryResolver(new SQLiteFactoryResolver());
        }

        class SQLiteFactoryResolver : IDbProviderFactoryResolver
        {
            public DbProviderFactory ResolveProviderFactory(DbConnection connection)
            {
                return connection is SQLiteConnection ? System.Data.SQLite.EF6.SQLiteProviderFactory.Instance : DbProviderFactories.GetFactory(connection);
            }
        }
    }
}
