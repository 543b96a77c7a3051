using System.ComponentModel.Composition;
using System.Windows;
using MediaAssistant.Data;
using MefBasic;

namespace MediaAssistant.Controls.MovieList
{
    /// <summary>
    /// The movie results as a list, shown in region "MovieResultResion" when the toolbar is on the list view.
    /// </summary>
    [Export]
    public class MovieListPresenter : APresenter<MovieListView>
    {
        public static readonly DependencyProperty DataSourceProperty =
            DependencyProperty.Register("DataSource", typeof (LibraryDataSource), typeof (MovieListPresenter),
                                        new UIPropertyMetadata(null));

        [ImportingConstructor]
        public MovieListPresenter(MovieListView view)
            : base(view)
        {
        }

        [Import]
        public LibraryDataSource DataSource
        {
            get { return (LibraryDataSource) GetValue(DataSourceProperty); }
            set { SetValue(DataSourceProperty, value); }
        }
    }
}
