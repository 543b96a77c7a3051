using System;
using System.IO;
using System.Runtime.InteropServices;
using MediaAssistant.DAL;
using MediaAssistant.DAL.Helper;
using Xunit;

// DatabaseManager.Instance is one shared context, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MediaAssistant.Tests
{
    /// <summary>
    /// Mono's System.Data.Entity lacks the EDM schema files (System.Data.Resources.*.xsd);
    /// EntityFramework 6.4.4 carries them under the same names.
    /// </summary>
    public static class EdmSchemaResources
    {
        static EdmSchemaResources()
        {
            var entityFramework = typeof(System.Data.Entity.DbContext).Assembly;
            AppDomain.CurrentDomain.ResourceResolve +=
                (sender, e) => e.Name.StartsWith("System.Data.Resources.") ? entityFramework : null;
        }

        public static void Install()
        {
        }
    }

    /// <summary>
    /// Starts the data layer as the program does: UpdateDatabase on a first run, then the fixed library items.
    /// The app data folder comes from CommonApplicationData, which Mono fixes at /usr/share, so the database
    /// file there is removed first to make it a first run.
    /// </summary>
    public class DatabaseFixture
    {
        public static string DatabaseFile
        {
            get { return Path.Combine(SystemHelper.GetAppDataLocation(), "MediaAssistantDb.s3db"); }
        }

        public DatabaseFixture()
        {
            if (DbFactAttribute.IsArm)
            {
                return;
            }
            EdmSchemaResources.Install();
            File.Delete(DatabaseFile);
            MediaAssistantSqliteDbEntities.UpdateDatabase();
            DatabaseManager.Instance.CreateFixedLibraryItems();
        }
    }

    [CollectionDefinition("Database")]
    public class DatabaseCollection : ICollectionFixture<DatabaseFixture>
    {
    }

    /// <summary>
    /// A fact that opens the database: skipped on Arm, for which no served package ships the SQLite interop.
    /// </summary>
    public sealed class DbFactAttribute : FactAttribute
    {
        public static readonly bool IsArm = RuntimeInformation.OSArchitecture == Architecture.Arm64 ||
                                            RuntimeInformation.OSArchitecture == Architecture.Arm;

        public DbFactAttribute()
        {
            if (IsArm)
            {
                Skip = "No SQLite interop for this architecture";
            }
        }
    }
}
