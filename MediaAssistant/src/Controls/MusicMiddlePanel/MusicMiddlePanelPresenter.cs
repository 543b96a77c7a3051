/*
 * Backs the music middle panel by exposing, for the view's bindings, the library data source and
 * the two child presenters it hosts, the search control and the music list. MEF fills all three
 * through [Import] properties after construction; the constructor only hands the view to the base
 * class. DataSource is a dependency property, while the child presenters live in plain fields
 * whose setters raise OnPropertyChanged, so bindings pick up whatever value MEF assigns.
 */
using System.ComponentModel.Composition;
using System.Windows;
using MediaAssistant.Controls.MusicList;
using MediaAssistant.Controls.MusicSearchControl;
using MediaAssistant.Data;
using MefBasic;

namespace MediaAssistant.Controls.MusicMiddlePanel
{
    [Export(typeof (MusicMiddlePanelPresenter))]
    public class MusicMiddlePanelPresenter : APresenter<IMusicMiddlePanelView>
    {
        public static readonly DependencyProperty DataSourceProperty = DependencyProperty.Register("DataSource",
                                                                                                    typeof (
                                                                                                        LibraryDataSource
                                                                                                        ),
                                                                                                    typeof (
                                                                                                        MusicMiddlePanelPresenter
                                                                                                        ),
                                                                                                    new UIPropertyMetadata
                                                                                                        (null));

        [ImportingConstructor]
        public MusicMiddlePanelPresenter(IMusicMiddlePanelView view) : base(view)
        {
        }


        /// <summary>
        /// Null until MEF sets it.
        /// </summary>
        [Import]
        public LibraryDataSource DataSource
        {
            get { return (LibraryDataSource) GetValue(DataSourceProperty); }
            set { SetValue(DataSourceProperty, value); }
        }

        /// <summary>
        /// Written only through the property setters below, so every change is announced.
        /// </summary>
        private MusicSearchControlPresenter _musicSearchControlPresenter;
        private MusicListPresenter _musicListPresenter;

        /// <summary>
        /// The view shows the search control and the music list of these presenters.
        /// </summary>
        [Import]
        public MusicSearchControlPresenter MusicSearchControlPresenter
        {
            get { return _musicSearchControlPresenter; }
            set { _musicSearchControlPresenter = value; OnPropertyChanged("MusicSearchControlPresenter"); }
        }

        /// <summary>
        /// The string passed to OnPropertyChanged must match the property name, or bindings on
        /// MusicListPresenter will not refresh.
        /// </summary>
        [Import]
        public MusicListPresenter MusicListPresenter
        {
            get { return _musicListPresenter; }
            set { _musicListPresenter = value; OnPropertyChanged("MusicListPresenter"); }
        }
    }
}
