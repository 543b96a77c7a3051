using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text.RegularExpressions;
using MediaAssistant.DAL;
using MediaAssistant.Data;
using MediaAssistant.Management;
using MefBasic;
using MefBasic.Commans;

namespace MediaAssistant.Controls.MusicSearchControl
{
    /// <summary>
    /// Searches the music's title, artist, album, genre and composer; the matches become the music results.
    /// </summary>
    [Export]
    public class MusicSearchControlPresenter : APresenter<MusicSearchControlView>
    {
        [ImportingConstructor]
        public MusicSearchControlPresenter(MusicSearchControlView view)
            : base(view)
        {
            SearchCommand = new DelegateCommand(ExecuteSearch);
        }

        [Import]
        private LibraryDataSource DataSource { get; set; }

        [Import]
        private WaitScreenService WaitScreen { get; set; }

        public DelegateCommand SearchCommand { get; set; }

        private void ExecuteSearch(object obj)
        {
            var searchText = (string)obj;
            // Null, empty or whitespace text does nothing.
            if (string.IsNullOrWhiteSpace(searchText))
            {
                return;
            }
            try
            {
                Regex.Match(string.Empty, searchText);
            }
            catch (ArgumentException)
            {
                searchText = Regex.Escape(searchText);
            }

            WaitScreen.Show();
            DataSource.SetMusicResults(DatabaseManager.Instance.GetAllMusics().Where(m => IsMatch(m, searchText)).ToArray());
            WaitScreen.Hide();
        }

        /// <summary>
        /// As in the movie search, the text is a regular expression (or, when no valid pattern, plain text) matched anywhere in a value, ignoring case.
        /// </summary>
        private static bool IsMatch(Music music, string searchText)
        {
            return new[] {music.Title, music.Artist, music.Album, music.Genre, music.Composer}
                .Any(value => value != null && Regex.IsMatch(value, searchText, RegexOptions.IgnoreCase));
        }
    }
}
