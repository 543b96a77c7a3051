/*
 * Turns the main menu's commands into actions. File and folder imports go through
 * LibraryDataSource's background methods; the movie list import goes through DatabaseManager with
 * the wait screen. The settings, add-movie, feedback and About windows are resolved from the
 * container on each click. IsNightVision works as a two-way switch: setting it opens a
 * NightVisionWindow, clearing it closes that window, and closing the window by itself clears the
 * flag.
 */
using System.ComponentModel.Composition;
using System.Windows;
using MediaAssistant.Controls.About;
using MediaAssistant.Controls.AddMovie;
using MediaAssistant.Controls.NightVision;
using MediaAssistant.Controls.ScanSettings;
using MediaAssistant.Controls.SendFeedback;
using MediaAssistant.DAL;
using MediaAssistant.DAL.Helper;
using MediaAssistant.Data;
using MediaAssistant.Management;
using MefBasic;
using MefBasic.Commans;
using Microsoft.Win32;

namespace MediaAssistant.Controls.TopPanel
{
    /// <summary>
    /// The main menu: importing, scan settings, movie list import, feedback, About and night vision.
    /// </summary>
    [Export]
    public class TopPanelPresenter : APresenter<ITopPanelView>
    {
        /// <summary>
        /// Defaults to false, so night vision starts off; DoPropertyChanged reacts when the value
        /// changes.
        /// </summary>
        public static readonly DependencyProperty IsNightVisionProperty =
            DependencyProperty.Register("IsNightVision", typeof(bool), typeof(TopPanelPresenter),
                                        new UIPropertyMetadata(false, OnPropertyChanged));

        [ImportingConstructor]
        public TopPanelPresenter(ITopPanelView view)
            : base(view)
        {
            AddFilesCommand = new DelegateCommand(ExecuteAddFiles);
            AddFolderCommand = new DelegateCommand(ExecuteAddFolder);
            AddMovieCommand = new DelegateCommand(o => Resolve<AddMoviePresenter>().ShowAddMovie());
            ImportMoviesCommand = new DelegateCommand(ExecuteImportMovies);
            // ScanSettingsPresenter is non-shared, so each Resolve here gives a new presenter with
            // its own view.
            ShowScanSettingsCommand = new DelegateCommand(o => Resolve<ScanSettingsPresenter>().ShowScanSettings());
            SendFeedbackCommand = new DelegateCommand(o => Resolve<SendFeedbackPresenter>().SendFeedback());
            ShowAboutCommand = new DelegateCommand(ExecuteShowAbout);
        }

        private LibraryDataSource _dataSource;

        /// <summary>
        /// Imported after the view's bindings are made, so the change is announced to them.
        /// </summary>
        [Import]
        public LibraryDataSource DataSource
        {
            get { return _dataSource; }
            set { _dataSource = value; OnPropertyChanged("DataSource"); }
        }

        [Import]
        private WaitScreenService WaitScreen { get; set; }

        public DelegateCommand AddFilesCommand { get; set; }
        public DelegateCommand AddFolderCommand { get; set; }
        public DelegateCommand AddMovieCommand { get; set; }
        public DelegateCommand ImportMoviesCommand { get; set; }
        public DelegateCommand ShowScanSettingsCommand { get; set; }
        public DelegateCommand SendFeedbackCommand { get; set; }
        public DelegateCommand ShowAboutCommand { get; set; }

        public bool IsNightVision
        {
            get { return (bool)GetValue(IsNightVisionProperty); }
            set { SetValue(IsNightVisionProperty, value); }
        }

        /// <summary>
        /// The open night vision window; null while night vision is off.
        /// </summary>
        public NightVisionWindow NightVisionWindow { get; private set; }

        private void ExecuteAddFiles(object obj)
        {
            // Multiselect lets several files come in one import; Filter limits the picker to the
            // supported types.
            var dialog = new OpenFileDialog {Filter = Utility.SupportedFileFilter, Multiselect = true};
            // ShowDialog returns a nullable bool, so comparing with true treats both false and
            // null as a cancel.
            if (dialog.ShowDialog() == true)
            {
                // The last-imported playlist is cleared, the background import is started, and the
                // playlist is selected afterwards; the folder import below uses the same three
                // steps in the same order.
                DatabaseManager.Instance.ClearLastImportedPlaylist();
                DataSource.AddFilesInBackground(dialog.FileNames);
                DataSource.SelectLastImportedPlaylist();
            }
        }

        private void ExecuteAddFolder(object obj)
        {
            // A null path imports nothing and leaves the last-imported playlist as it was.
            var folderPath = SystemHelper.GetFolderPath(null);
            if (folderPath != null)
            {
                DatabaseManager.Instance.ClearLastImportedPlaylist();
                DataSource.AddFolderInBackground(folderPath);
                DataSource.SelectLastImportedPlaylist();
            }
        }

        /// <summary>
        /// Imports the movie list bundled with the data layer; the wait screen shows its progress.
        /// </summary>
        private void ExecuteImportMovies(object obj)
        {
            // The wait screen is passed in so the import can show and advance its progress; it is
            // hidden here once the call returns.
            DatabaseManager.Instance.ImportIMDbMovies(WaitScreen);
            // Runs only after the import has returned, so it works on the data as the import left
            // it.
            DataSource.UpdateTitles();
            WaitScreen.Hide();
        }

        private void ExecuteShowAbout(object obj)
        {
            // A plain window is built on each click. It is owned by the main window, so
            // CenterOwner centres it there, and ShowDialog blocks until it is closed.
            new Window
                {
                    Title = "About Media Assistant",
                    Content = Resolve<AboutView>(),
                    SizeToContent = SizeToContent.WidthAndHeight,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Owner = Application.Current.MainWindow
                }.ShowDialog();
        }

        protected override void DoPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // Switches on the property's name; a change to any other property does nothing here.
            switch (e.Property.Name)
            {
                case "IsNightVision":
                    if (IsNightVision)
                    {
                        // The Closed handler below is attached to whichever instance Resolve
                        // returns.
                        NightVisionWindow = Resolve<NightVisionWindow>();
                        // Escape closes the window by itself, which turns night vision off.
                        NightVisionWindow.Closed += (s, a) =>
                            {
                                // Cleared before the flag is reset, so the false branch that the
                                // reset triggers finds no window and does not try to close it
                                // again.
                                NightVisionWindow = null;
                                IsNightVision = false;
                            };
                        NightVisionWindow.Show();
                    }
                    else if (NightVisionWindow != null)
                    {
                        // Closing fires the Closed handler, which nulls the window and sets
                        // IsNightVision to false. The value is already false, so setting it raises
                        // no further change.
                        NightVisionWindow.Close();
                    }
                    break;
            }
        }
    }
}
