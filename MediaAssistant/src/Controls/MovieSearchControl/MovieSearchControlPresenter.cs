/*
 * Runs a library-wide movie search from a text box and hands the hits to the shared data source.
 * ExecuteSearch checks and, if needed, escapes the text, shows the wait screen and pauses the
 * background scanner, then runs DoSearch as a job under the database lock. DoSearch rebuilds
 * SearchResult by matching movie titles and paths, then the titles of directors, actors, genres
 * and writers, each only if its check box flag is set. The five flags are loaded from and saved
 * back through RegistryHelper, and _totalItems and _current carry progress between DoSearch and
 * IncreaseSteps.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using MediaAssistant.DAL;
using MediaAssistant.Data;
using MediaAssistant.Helper;
using MediaAssistant.Management;
using Microsoft.Practices.Composite.Events;
using MefBasic;
using MefBasic.Commans;
using MefBasic.Data;
using MefBasic.Threading;

namespace MediaAssistant.Controls.MovieSearchControl
{
    using MefBasic.Logging;

    [Export]
    public class MovieSearchControlPresenter : APresenter<MovieSearchControlView>
    {
        /// <summary>
        /// Rebuilt on each search and filled in order: movie matches first, then movies of matching
        /// people and genres.
        /// </summary>
        private List<Movie> _searchResult;
        private bool _canSearchMovie;
        private bool _canSearchDirectors;
        private bool _canSearchWriters;
        private bool _canSearchActors;
        private bool _canSearchGenres;

        /// <summary>
        /// Progress counters: _totalItems is the step count from GetTotalSteps, _current counts
        /// items looked at so far.
        /// </summary>
        private int _totalItems;
        private int _current;

        [ImportingConstructor]
        public MovieSearchControlPresenter(MovieSearchControlView view)
            : base(view)
        {
            SearchCommand = new DelegateCommand(ExecuteSearch);

            // Each setter also writes the value back through RegistryHelper, so loading the saved
            // flags here stores them again unchanged.
            CanSearchMovie = RegistryHelper.CanSearchMovie;
            CanSearchDirectors = RegistryHelper.CanSearchDirectors;
            CanSearchWriters = RegistryHelper.CanSearchWriters;
            CanSearchActors = RegistryHelper.CanSearchActors;
            CanSearchGenres = RegistryHelper.CanSearchGenres;
        }

        [Import]
        private LibraryDataSource DataSource { get; set; }

        #region Properties

        public DelegateCommand SearchCommand { get; set; }

        [Import]
        private BackgroundScannerManager BackgroundScannerManager { get; set; }

        public List<Movie> SearchResult
        {
            get
            {
                return _searchResult;
            }
            set
            {
                _searchResult = value;
                OnPropertyChanged("SearchResult");
            }
        }
        #endregion

        #region Command Handling

        private void ExecuteSearch(object obj)
        {
            // A non-string parameter throws InvalidCastException here; null passes the cast and is
            // stopped by the blank check.
            var searchText = (string)obj;
            if (string.IsNullOrWhiteSpace(searchText))
            {
                return;
            }
            // Text that is no valid pattern, such as an unbalanced bracket, is searched for as it stands.
            try
            {
                // Matching against an empty string only forces Regex to parse the pattern, which
                // throws ArgumentException when it is malformed; e.g. "a(b" is escaped to "a\(b".
                Regex.Match(string.Empty, searchText);
            }
            catch (ArgumentException)
            {
                searchText = Regex.Escape(searchText);
            }

            WaitScreen.Show();
            BackgroundScannerManager.Pause();
            // SetMovieResults reads SearchResult right after this line, so the search must have
            // finished by then; Pause and Resume, Show and Hide form matched pairs around it.
            new Job(j => DoSearch(searchText)).StartBlocked();
            DataSource.SetMovieResults(SearchResult);
            BackgroundScannerManager.Resume();
            WaitScreen.Hide();
        }

        [Import]
        private WaitScreenService WaitScreen { get; set; }

        private void DoSearch(string searchText)
        {
            // Holding DatabaseManager.LockObject keeps other users of that lock out while the
            // library items and movie lists are read.
            lock (DatabaseManager.LockObject)
            {
                SearchResult = new List<Movie>();

                // All four fixed items are fetched even when their flags are off, because
                // GetTotalSteps receives them together.
                LibraryItem writers = DatabaseManager.Instance.GetFixedLibraryItem("WriterLibrary");
                LibraryItem directors = DatabaseManager.Instance.GetFixedLibraryItem("DirectorLibrary");
                LibraryItem actors = DatabaseManager.Instance.GetFixedLibraryItem("ActorLibrary");
                LibraryItem movieGenres = DatabaseManager.Instance.GetFixedLibraryItem("MovieGenreLibrary");

                _totalItems = GetTotalSteps(writers, directors, actors, movieGenres);
                _current = 0;

                WaitScreen.Show(_totalItems, _current);

                // Movies are searched first, on the still empty list; the library searches after
                // it skip movies already added, so a movie hit by title and by a director is
                // listed once.
                if (CanSearchMovie)
                {
                    SearchMovies(searchText);
                }

                if (CanSearchDirectors)
                {
                    SearchLibraryItem(searchText, directors);
                }

                if (CanSearchActors)
                {
                    SearchLibraryItem(searchText, actors);
                }

                if (CanSearchGenres)
                {
                    SearchLibraryItem(searchText, movieGenres);
                }

                if (CanSearchWriters)
                {
                    SearchLibraryItem(searchText, writers);
                }
            }
        }

        /// <summary>
        /// Adds one step per movie and per child of each enabled library; e.g. 200 movies with
        /// directors on (30 children) and the rest off gives 230.
        /// </summary>
        public int GetTotalSteps(LibraryItem writers, LibraryItem directors, LibraryItem actors, LibraryItem movieGenres)
        {
            int steps = 0;

            if (CanSearchMovie)
            {
                steps += DatabaseManager.Instance.GetMovieCount();
            }

            if (CanSearchDirectors)
            {
                steps += directors.Children.Count;
            }

            if (CanSearchActors)
            {
                steps += actors.Children.Count;
            }

            if (CanSearchGenres)
            {
                steps += movieGenres.Children.Count;
            }

            if (CanSearchWriters)
            {
                steps += writers.Children.Count;
            }

            return steps;
        }

        private void SearchLibraryItem(string searchText, LibraryItem libraryItem)
        {
            // Every child costs a step whether or not its title matches, keeping _current in line
            // with GetTotalSteps.
            foreach (var item in libraryItem.Children)
            {
                IncreaseSteps();
                if (IsMatch(item.Title, searchText))
                {
                    // Contains scans the whole list, so a movie reachable from several matching
                    // children is added only once.
                    foreach (var movie in item.Movies.Where(movie => !SearchResult.Contains(movie)))
                    {
                        SearchResult.Add(movie);
                    }
                }
            }
        }

        private void SearchMovies(string searchText)
        {
            var movies = DatabaseManager.Instance.GetAllMovies();
            foreach (var movie in movies)
            {
                IncreaseSteps();
                if (IsMatch(movie, searchText))
                {
                    SearchResult.Add(movie);
                }
            }
        }
        
        private void IncreaseSteps()
        {
            // Refreshes the wait screen only on every tenth step; with 25 steps the screen shows
            // 10 and 20 after the starting 0, never 25.
            if (++_current % 10 == 0)
            {
                WaitScreen.Show(_totalItems, _current);
            }
        }

        private bool IsMatch(Movie movie, string searchText)
        {
            // With the movie flag off this returns false; otherwise a title match is enough and
            // the full path is tried only when the title fails.
            if (CanSearchMovie)
            {
                if (IsMatch(movie.Title, searchText))
                {
                    return true;
                }
                if (IsMatch(movie.FullPath, searchText))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The search text is a regular expression matched anywhere in the value, ignoring case, so
        /// "." or "(" carry regex meaning unless the text is no valid pattern. Null values never match.
        /// </summary>
        private static bool IsMatch(string actualData, string searchText)
        {
            if (actualData == null)
            {
                return false;
            }
            return Regex.IsMatch(actualData, searchText, RegexOptions.IgnoreCase);
        }
        #endregion

        #region Search type check box

        public bool CanSearchMovie
        {
            get
            {
                return _canSearchMovie;
            }
            set
            {
                // Chained assignment stores the value in the field and through RegistryHelper at
                // once, so every change, including one from a binding, is written back.
                RegistryHelper.CanSearchMovie = _canSearchMovie = value;
                OnPropertyChanged("CanSearchMovie");
            }
        }

        public bool CanSearchDirectors
        {
            get
            {
                return _canSearchDirectors;
            }
            set
            {
                RegistryHelper.CanSearchDirectors = _canSearchDirectors = value;
                OnPropertyChanged("CanSearchDirectors");
            }
        }

        public bool CanSearchWriters
        {
            get
            {
                return _canSearchWriters;
            }
            set
            {
                RegistryHelper.CanSearchWriters = _canSearchWriters = value;
                OnPropertyChanged("CanSearchWriters");
            }
        }

        public bool CanSearchActors
        {
            get
            {
                return _canSearchActors;
            }
            set
            {
                RegistryHelper.CanSearchActors = _canSearchActors = value;
                OnPropertyChanged("CanSearchActors");
            }
        }

        public bool CanSearchGenres
        {
            get
            {
                return _canSearchGenres;
            }
            set
            {
                RegistryHelper.CanSearchGenres = _canSearchGenres = value;
                OnPropertyChanged("CanSearchGenres");
            }
        }
        #endregion
    }
}
