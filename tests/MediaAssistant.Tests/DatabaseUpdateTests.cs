/*
 * Checks how MediaAssistantSqliteDbEntities.UpdateDatabase handles a missing database file and a
 * file that lacks the DBUpdate and ProfileMusic tables. Each test first copies the fixture's
 * database file into memory and writes it back in finally, so later tests in the Database
 * collection still find the fixed library items.
 */
using System.Data.SQLite;
using System.IO;
using System.Linq;
using MediaAssistant.DAL;
using Xunit;

namespace MediaAssistant.Tests
{
    /// <summary>
    /// UpdateDatabase at start; each test puts the shared database file back afterwards.
    /// </summary>
    [Collection("Database")]
    public class DatabaseUpdateTests
    {
        [DbFact]
        public void FirstRunCopiesTheEmbeddedDatabaseAtTheCurrentVersion()
        {
            var saved = File.ReadAllBytes(DatabaseFixture.DatabaseFile);
            try
            {
                File.Delete(DatabaseFixture.DatabaseFile);
                // With no file, the test expects a database holding one DBUpdate row at version
                // 1.7 and no library items, because CreateFixedLibraryItems is not called here.
                MediaAssistantSqliteDbEntities.UpdateDatabase();
                using (var context = new MediaAssistantSqliteDbEntities())
                {
                    Assert.Equal("1.7", context.DBUpdates.Single().Version);
                    Assert.Equal(0, context.LibraryItems.Count());
                }
            }
            finally
            {
                File.WriteAllBytes(DatabaseFixture.DatabaseFile, saved);
            }
        }

        [DbFact]
        public void OlderDatabaseIsUpgradedOnceAndKeepsItsData()
        {
            var saved = File.ReadAllBytes(DatabaseFixture.DatabaseFile);
            try
            {
                var builder = new SQLiteConnectionStringBuilder {DataSource = DatabaseFixture.DatabaseFile};
                // The using block closes this connection before UpdateDatabase opens the same
                // file.
                using (var connection = new SQLiteConnection(builder.ConnectionString))
                {
                    connection.Open();
                    // Dropping both tables makes the file look like an older database, while the
                    // fixture's library items stay in it.
                    new SQLiteCommand("DROP TABLE DBUpdate", connection).ExecuteNonQuery();
                    new SQLiteCommand("DROP TABLE ProfileMusic", connection).ExecuteNonQuery();
                }

                MediaAssistantSqliteDbEntities.UpdateDatabase();

                // The test expects false after a run that had to upgrade, and true once the next
                // call finds version 1.7 already in place.
                Assert.False(MediaAssistantSqliteDbEntities.IsUpdatedVersion);
                using (var context = new MediaAssistantSqliteDbEntities())
                {
                    Assert.Equal("1.7", context.DBUpdates.Single().Version);
                    Assert.Equal(0, context.ProfileMusics.Count());
                    Assert.True(context.LibraryItems.Any(l => l.Id == "MovieLibrary"));
                }
                MediaAssistantSqliteDbEntities.UpdateDatabase();
                Assert.True(MediaAssistantSqliteDbEntities.IsUpdatedVersion);
            }
            finally
            {
                File.WriteAllBytes(DatabaseFixture.DatabaseFile, saved);
            }
        }
    }
}
