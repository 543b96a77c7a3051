using System.Linq;
using MediaAssistant.DAL;
using Xunit;

namespace MediaAssistant.Tests
{
    /// <summary>
    /// The data layer calls of the scan settings and the media file scanner (MediaFileScanner itself
    /// needs LibraryDataSource, which needs WPF).
    /// </summary>
    [Collection("Database")]
    public class ScanSettingsTests
    {
        private static ScannedDirectory NewDirectory(string fullPath)
        {
            return ScannedDirectory.CreateScannedDirectory(fullPath, true, false, true, false);
        }

        [DbFact]
        public void SavedFoldersReplaceTheStoredOnesAndKeepTheirScanDate()
        {
            var db = DatabaseManager.Instance;
            string kept = TestMedia.NewFolder(), dropped = TestMedia.NewFolder(), added = TestMedia.NewFolder();
            db.SaveScannedFolders(new[] {NewDirectory(kept), NewDirectory(dropped)});
            var keptDirectory = db.GetScanDirectories().Single(d => d.FullPath == kept);
            db.MarkAsScanned(keptDirectory);

            // As the settings dialog saves: the loaded folders still listed, plus the new ones.
            db.SaveScannedFolders(new[] {keptDirectory, NewDirectory(added)});

            var directories = db.GetScanDirectories().ToArray();
            Assert.Equal(new[] {kept, added}.OrderBy(p => p), directories.Select(d => d.FullPath).OrderBy(p => p));
            Assert.NotNull(directories.Single(d => d.FullPath == kept).LastScanned);
        }
    }
}
