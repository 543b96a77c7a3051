/*
 * Groups the three imported scanners so that one call starts, stops, pauses or resumes them all,
 * in the order media files, IMDb movies, music tags. The MEF container fills the imports, so these
 * methods need composition to have run first.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace MediaAssistant.Management
{
    /// <summary>
    /// Starts, stops, pauses and resumes every background scanner of the program together.
    /// </summary>
    [Export]
    public class BackgroundScannerManager
    {
        [Import]
        private MediaFileScanner MediaFileScanner { get; set; }

        [Import]
        private IMDBMovieScanner IMDBMovieScanner { get; set; }

        [Import]
        private MusicFileTagUpdater MusicFileTagUpdater { get; set; }

        /// <summary>
        /// Built anew on each access from the current imports, so it reflects whatever the
        /// container has set.
        /// </summary>
        private IEnumerable<BackgroundScanner> Scanners
        {
            get { return new BackgroundScanner[] {MediaFileScanner, IMDBMovieScanner, MusicFileTagUpdater}; }
        }

        public void Start()
        {
            foreach (var scanner in Scanners) scanner.Start();
        }

        public void Stop()
        {
            foreach (var scanner in Scanners) scanner.Stop();
        }

        public void Pause()
        {
            foreach (var scanner in Scanners) scanner.Pause();
        }

        public void Resume()
        {
            foreach (var scanner in Scanners) scanner.Resume();
        }
    }
}
