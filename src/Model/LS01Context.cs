using System;
using System.Configuration;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core.Common;
using System.Data.SQLite;
using System.Data.SQLite.EF6;
using System.IO;

namespace IXRALIN.Model
{
    /// <summary>
    /// The stored scans (DataScreeningViewmodel), an SQLite file whose place is the appSettings
    /// entry ScanDataDatabase (relative to the program's folder, or absolute). The file and its
    /// table are created when missing, so a fresh install opens an empty database. EF6 creates no
    /// tables over SQLite, so the table comes from CreateTable and the initializer is off.
    /// </summary>
    [DbConfigurationType(typeof(LS01DbConfiguration))]
    public class LS01Context : DbContext
    {
        private const string CreateTable =
            "CREATE TABLE IF NOT EXISTS ScanData (Id INTEGER PRIMARY KEY AUTOINCREMENT, DateTime TEXT, Data TEXT)";

        static LS01Context()
        {
            Database.SetInitializer<LS01Context>(null);
        }

        public LS01Context()
            : this(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["ScanDataDatabase"]))
        {
        }

        public LS01Context(string databaseFile)
            : base(Open(databaseFile), true)
        {
        }

        public DbSet<ScanData> ScanData { get; set; }

        /// <summary>
        /// Opens the file (SQLite creates it when missing) and makes sure the table exists.
        /// </summary>
        private static DbConnection Open(string databaseFile)
        {
            SQLiteConnection connection = new SQLiteConnection(new SQLiteConnectionStringBuilder { DataSource = databaseFile }.ConnectionString);
            connection.Open();
            using (SQLiteCommand command = new SQLiteCommand(CreateTable, connection))
            {
                command.ExecuteNonQuery();
            }
            return connection;
        }
    }

    /// <summary>
    /// Registers System.Data.SQLite and its EF6 provider in code, so no provider section is needed
    /// in App.config.
    /// </summary>
    public class LS01DbConfiguration : DbConfiguration
    {
        public LS01DbConfiguration()
        {
            SetProviderFactory("System.Data.SQLite", SQLiteFactory.Instance);
            SetProviderFactory("System.Data.SQLite.EF6", SQLiteProviderFactory.Instance);
            SetProviderServices("System.Data.SQLite", (DbProviderServices)SQLiteProviderFactory.Instance.GetService(typeof(DbProviderServices)));
        }
    }
}
