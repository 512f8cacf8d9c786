/*
 * Checks that the scan database file and an empty ScanData table appear on first open, that rows
 * written by plain SQL are read back, and that net-speed settings fall back without their file.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using IXRALIN.Data;
using IXRALIN.Model;
using Xunit;

namespace IXRALIN.Tests
{
    public class ModelTypesTests
    {
        [Fact]
        public void ScanDatabaseIsCreatedOnFirstOpenAndReadsStoredRows()
        {
            string folder = Directory.CreateTempSubdirectory("ixralin-").FullName;
            string file = Path.Combine(folder, "LS01.db");
            try
            {
                using (LS01Context context = new LS01Context(file))
                {
                    Assert.Empty(context.ScanData.ToList());
                }
                Assert.True(File.Exists(file));

                // Inserts directly, bypassing the context, to show it reads rows it did not write.
                using (SQLiteConnection connection = new SQLiteConnection("Data Source=" + file))
                {
                    connection.Open();
                    SQLiteCommand insert = new SQLiteCommand("INSERT INTO ScanData (DateTime, Data) VALUES (@time, @data)", connection);
                    insert.Parameters.AddWithValue("@time", "2024-05-01 10:00:00");
                    insert.Parameters.AddWithValue("@data", "1200 1210 65528");
                    insert.ExecuteNonQuery();
                }

                using (LS01Context context = new LS01Context(file))
                {
                    ScanData row = Assert.Single(context.ScanData.ToList());
                    // DateTime comes back as a string, so it is parsed before comparing.
                    Assert.Equal(new DateTime(2024, 5, 1, 10, 0, 0), DateTime.Parse(row.DateTime));
                    Assert.Equal("1200 1210 65528", row.Data);
                }
            }
            finally
            {
                // Releases pooled connections so the file is not held open when the folder is
                // deleted.
                SQLiteConnection.ClearAllPools();
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void NetSpeedSettingsKeepTheDefaultWithoutAFile()
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "NetSpeedPluginSettings.json");
            File.Delete(file);
            NetSpeedPluginSettings given = new NetSpeedPluginSettings();
            Assert.Same(given, NetSpeedPluginSettings.DeSerializeObject(given));
            // With a null default the result still has an empty TCPModels list.
            Assert.Empty(NetSpeedPluginSettings.DeSerializeObject(null).TCPModels);
        }
    }
}
