/*
 * Groups the pieces of the movie middle panel: the library data source plus the search, toolbar
 * and list presenters. MEF fills all four through property imports after construction. Each setter
 * raises PropertyChanged so that view bindings made before the import see the injected value.
 */
using System.ComponentModel.Composition;
using MediaAssistant.Controls.MovieList;
using MediaAssistant.Controls.MovieMiddleToolBar;
using MediaAssistant.Controls.MovieSearchControl;
using MediaAssistant.Data;
using MefBasic;

namespace MediaAssistant.Controls.MovieMiddlePanel
{
    [Export]
    public class MovieMiddlePanelPresenter : APresenter<IMovieMiddlePanelView>
    {
        /// <summary>
        /// Backing fields are written only through the property setters, so every change raises
        /// PropertyChanged.
        /// </summary>
        private LibraryDataSource _dataSource;
        private MovieSearchControlPresenter _movieSearchControlPresenter;
        private MovieMiddleToolBarPresenter _movieMiddleToolBarPresenter;
        private MovieListPresenter _movieListPresenter;

        [ImportingConstructor]
        public MovieMiddlePanelPresenter(IMovieMiddlePanelView view)
            : base(view)
        {
        }

        /// <summary>
        /// The movie detail view shows the data source's selected movie.
        /// </summary>
        [Import]
        public LibraryDataSource DataSource
        {
            get { return _dataSource; }
            // MEF sets imports after the constructor runs, so this notification is what refreshes
            // bindings that first saw null.
            set { _dataSource = value; OnPropertyChanged("DataSource"); }
        }

        [Import]
        public MovieSearchControlPresenter MovieSearchControlPresenter
        {
            get { return _movieSearchControlPresenter; }
            set { _movieSearchControlPresenter = value; OnPropertyChanged("MovieSearchControlPresenter"); }
        }

        [Import]
        public MovieMiddleToolBarPresenter MovieMiddleToolBarPresenter
        {
            get { return _movieMiddleToolBarPresenter; }
            set { _movieMiddleToolBarPresenter = value; OnPropertyChanged("MovieMiddleToolBarPresenter"); }
        }

        /// <summary>
        /// The list is the first content of region "MovieResultResion", as the toolbar starts on the list view.
        /// </summary>
        [Import]
        public MovieListPresenter MovieListPresenter
        {
            get { return _movieListPresenter; }
            set { _movieListPresenter = value; OnPropertyChanged("MovieListPresenter"); }
        }
    }
}
