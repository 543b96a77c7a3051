/*
 * Runs the composed media file scanner end to end over one temp folder registered as a scan
 * directory, then checks what it added to the database. The test composes the scanner through MEF
 * and switches the stored scan option to specific folders. It then starts the scanner and polls
 * until the folder gets a scan date. Next it grows a file after the scan and polls until that
 * movie appears. The stored option is restored whatever happens, and the scanner is stopped before
 * the assertions.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using MediaAssistant.Constants;
using MediaAssistant.Controls.StatusMessageBar;
using MediaAssistant.DAL;
using MediaAssistant.Data;
using MediaAssistant.Helper;
using MediaAssistant.Management;
using Xunit;

namespace MediaAssistant.Tests
{
    /// <summary>
    /// The media file scanner over the specific folders of the scan settings, composed as the program composes it.
    /// Under Mono the WPF-made parts (LibraryDataSource, the status bar's view) are offered unconstructed.
    /// </summary>
    [Collection("Database")]
    public class ScannerTests
    {
        [DbFact]
        public void ScannerAddsMusicAndLargeMoviesOfTheSpecificFoldersAndMarksThemScanned()
        {
            var db = DatabaseManager.Instance;
            var folder = TestMedia.NewFolder();
            var music = TestMedia.Sparse(folder, "Scanned.mp3", 10);
            // The two movie sizes straddle 100 MiB (104857600 bytes against 104857599), so the
            // assertions pin the size limit the scanner is expected to apply to movies.
            var largeMovie = TestMedia.Sparse(folder, "Large.avi", 100 * 1024 * 1024);
            var smallMovie = TestMedia.Sparse(folder, "Small.avi", 100 * 1024 * 1024 - 1);
            var copiedMovie = Path.Combine(folder, "Copied.avi");
            db.SaveScannedFolders(new[] {ScannedDirectory.CreateScannedDirectory(folder, false, false, true, false)});
            var container = new CompositionContainer(new TypeCatalog(typeof (MediaFileScanner), typeof (StatusMessageService), typeof (StatusMessageBarPresenter)));
            var batch = new CompositionBatch();
            // Uninitialized instances satisfy the imports without running their constructors, so
            // composition never touches WPF.
            batch.AddExportedValue((LibraryDataSource) FormatterServices.GetUninitializedObject(typeof (LibraryDataSource)));
            batch.AddExportedValue((StatusMessageBarView) FormatterServices.GetUninitializedObject(typeof (StatusMessageBarView)));
            container.Compose(batch);
            var scanner = container.GetExportedValue<MediaFileScanner>();
            var scanOption = RegistryHelper.ScanOption;
            try
            {
                RegistryHelper.ScanOption = ScanOption.SpecificFolder;
                scanner.Start();
                var watch = Stopwatch.StartNew();
                // Polls every 100 ms; if 30 seconds pass without a scan date, the loop ends and
                // the LastScanned assertion below fails.
                while (db.GetScanDirectories().Single(d => d.FullPath == folder).LastScanned == null && watch.Elapsed < TimeSpan.FromSeconds(30))
                {
                    Thread.Sleep(100);
                }
                // A movie copied in after the scan is seen small when it appears and added once it has grown.
                TestMedia.Sparse(folder, "Copied.avi", 1);
                Thread.Sleep(1000);
                using (var stream = File.OpenWrite(copiedMovie))
                {
                    stream.SetLength(100 * 1024 * 1024);
                }
                // Reuses the first wait's stopwatch, so the 40-second limit covers both waits
                // together, not this one alone.
                while (!db.IsMovieFileAdded(copiedMovie) && watch.Elapsed < TimeSpan.FromSeconds(40))
                {
                    Thread.Sleep(100);
                }
                scanner.Stop();
            }
            finally
            {
                // Runs even if starting or polling throws, so the test leaves the stored setting
                // as it found it.
                RegistryHelper.ScanOption = scanOption;
            }

            Assert.NotNull(db.GetScanDirectories().Single(d => d.FullPath == folder).LastScanned);
            Assert.True(db.IsMusicFileAdded(music));
            Assert.True(db.IsMovieFileAdded(largeMovie));
            Assert.False(db.IsMovieFileAdded(smallMovie));
            Assert.True(db.IsMovieFileAdded(copiedMovie));
        }
    }
}
