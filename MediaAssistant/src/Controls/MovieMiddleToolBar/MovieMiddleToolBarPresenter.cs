/*
 * Switches the movie results between a list view and a thumbnail view when the toolbar's
 * IsListView value changes. The list and thumbnail presenters, the region manager and the wait
 * screen are all supplied by MEF imports. A change to IsListView picks which of the two
 * presenters' views is made active in the shared results region.
 */
namespace MediaAssistant.Controls.MovieMiddleToolBar
{
    using System.ComponentModel.Composition;
    using System.Windows;

    using MediaAssistant.Controls.MovieList;
    using MediaAssistant.Controls.MovieThumbnails;
    using MediaAssistant.Controls.WaitScreen;
    using MediaAssistant.Data;

    using MefBasic;

    using Microsoft.Practices.Composite.Regions;

    [Export]
    public class MovieMiddleToolBarPresenter : APresenter<MovieMiddleToolBarView>
    {
        #region Private properties

        /// <summary>
        /// Used to look up the results region by name whenever the view mode changes.
        /// </summary>
        [Import]
        private IRegionManager RegionManager { get; set; }

        [Import]
        private MovieListPresenter MovieListPresenter { get; set; }

        [Import]
        private MovieThumbnailsPresenter MovieThumbnailsPresenter { get; set; }

        [Import]
        private WaitScreenPresenter WaitScreen { get; set; }

        #endregion

        #region Public properties

        /// <summary>
        /// Starts as null and is filled by the MEF import on the DataSource property.
        /// </summary>
        public static readonly DependencyProperty DataSourceProperty = DependencyProperty.Register(
            "DataSource", 
            typeof(LibraryDataSource), 
            typeof(MovieMiddleToolBarPresenter), 
            new UIPropertyMetadata(null));
        [Import]
        public LibraryDataSource DataSource
        {
            get
            {
                return (LibraryDataSource)GetValue(DataSourceProperty);
            }

            set
            {
                SetValue(DataSourceProperty, value);
            }
        }

        /// <summary>
        /// Defaults to true, so the list view is the selected mode until the value is changed.
        /// OnPropertyChanged is registered as the change callback.
        /// </summary>
        public static readonly DependencyProperty IsListViewProperty = DependencyProperty.Register(
            "IsListView", 
            typeof(bool), 
            typeof(MovieMiddleToolBarPresenter), 
            new UIPropertyMetadata(true, OnPropertyChanged));
        public bool IsListView
        {
            get
            {
                return (bool)GetValue(IsListViewProperty);
            }

            set
            {
                SetValue(IsListViewProperty, value);
            }
        }

        #endregion

        #region Constructors

        [ImportingConstructor]
            public MovieMiddleToolBarPresenter(MovieMiddleToolBarView view)
            : base(view)
        {

        }

        #endregion

        protected override void DoPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // Cases are matched on the property's registered name string, so only IsListView
            // changes do anything here and every other property is ignored.
            switch (e.Property.Name)
            {
                case "IsListView":
                    // The wait screen is shown before the region switch and hidden once the chosen
                    // view has been activated.
                    this.WaitScreen.Show();
                    if (this.IsListView)
                    {
                        // The region key must match the name the region was registered under.
                        // Setting IsListView to false takes the else branch and activates the
                        // thumbnails view instead.
                        this.RegionManager.Regions["MovieResultResion"].Activate(this.MovieListPresenter.View);
                    }
                    else
                    {
                        this.RegionManager.Regions["MovieResultResion"].Activate(this.MovieThumbnailsPresenter.View);
                    }

                    this.WaitScreen.Hide();
                    break;
            }
        }
    }
}
