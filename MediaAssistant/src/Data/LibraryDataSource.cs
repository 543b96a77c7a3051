/*
 * Acts as the central view model for a media library: it loads the library tree, fills the music
 * and movie result lists for the selected library item, plays music through a WPF MediaElement and
 * exposes commands that act on the selected movie. Selection and playback state live mostly in
 * dependency properties. Their change callbacks all lead into DoPropertyChanged, which loads
 * results, switches the player source, initializes the DJ or refreshes command states. Database
 * work goes through DatabaseManager.Instance, sometimes under its LockObject and often inside Job
 * instances that pass values through a store read back by type. A one-second timer copies the
 * player's position and duration back into properties, and IsUpdatingTime keeps those writes from
 * seeking the player. InitializeDatabase is the start-up entry point; it selects the saved profile
 * before calling LoadLibrary.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using MediaAssistant.Controls.AlternativeLocation;
using MediaAssistant.DAL;
using System.ComponentModel.Composition;
using System.Linq;
using System.Collections.ObjectModel;
using Microsoft.Practices.Composite;
using MediaAssistant.MusicDJ;
using MediaAssistant.Management;
using Microsoft.Practices.Composite.Events;
using MediaAssistant.EventArguments;
using MefBasic.Commans;
using System.Windows.Threading;
using MediaAssistant.Helper;
using System.Threading;
using Microsoft.Win32;
using System.ComponentModel;
using System.Data.Objects.DataClasses;
using Newtonsoft.Json.Linq;
using System.IO;
using MefBasic.Helper;
using MefBasic.Data;
using MediaAssistant.DAL.Virtualization;
using MediaAssistant.DAL.Helper;
using MediaAssistant.Controls.StatusMessageBar;
using MediaAssistant.DAL.Constants;
using MefBasic.Threading;
using MefBasic.Extensions;

namespace MediaAssistant.Data
{
    /// <summary>
    /// Exported for MEF composition. The event aggregator arrives through the importing
    /// constructor, while the library manager, scanner and recommendation service arrive as Lazy
    /// imports and are created only when their Value is first read.
    /// </summary>
    [Serializable]
    [Export]
    public class LibraryDataSource : DependencyNotifyObject
    {
        /// <summary>
        /// Backing field for ShowDrivesMoviesOnly; when true, movie results are limited to movies
        /// whose IsLocal is true.
        /// </summary>
        private bool _showDrivesMoviesOnly;
        /// <summary>
        /// Backing field for RecommendedMovieCount; this class only stores and announces the value
        /// and never computes it.
        /// </summary>
        private int _recommendedMovieCount;

        #region Properties

        #region MarkeAllFailedAsPendingCommand Property

        /// <summary>
        /// Created in the constructor without a can-execute predicate, so selection state does not
        /// disable it.
        /// </summary>
        public DelegateCommand MarkeAllFailedAsPendingCommand { get; set; }
        /// <summary>
        /// Marks every movie in the current result whose Status is "Failed" as pending. The
        /// processing list and its title are refreshed once after the loop rather than once per
        /// movie.
        /// </summary>
        private void ExecuteMarkeAllFailedAsPending(object obj)
        {
            foreach (var movie in ResultMovies.Where(m => m.Status == "Failed"))
            {
                DatabaseManager.Instance.MarkAsPending(movie);
            }

            DatabaseManager.Instance.UpdateProcessingMovies();
            DatabaseManager.Instance.UpdateProcessingTitle(ShowDrivesMoviesOnly);
        }

        #endregion

        /// <summary>
        /// Lazy, so the library manager is created only when first needed, for instance when a
        /// result view is switched or command states are refreshed.
        /// </summary>
        [Import]
        Lazy<MediaAssistant.Management.LibraryManager> LibraryManager { get; set; }

        #region SelectLibraryItemCommand Property

        public DelegateCommand SelectLibraryItemCommand { get; set; }
        /// <summary>
        /// Takes the command parameter as the new selected library item, and the cast throws for
        /// anything that is not a LibraryItem. Re-selecting the item that is already selected still
        /// reloads its results through the SelectedLibraryItem setter.
        /// </summary>
        private void ExecuteSelectLibraryItem(object obj)
        {
            SelectedLibraryItem = (LibraryItem)obj;
        }

        #endregion

        #region MarkeAsPendingCommand Property

        /// <summary>
        /// Enabled only while a movie is selected; RaiseCanExecuteChanged re-queries this whenever
        /// SelectedMovie changes.
        /// </summary>
        private bool CanExecuteMarkeAsPending(object arg)
        {
            return SelectedMovie != null;
        }

        public DelegateCommand MarkeAsPendingCommand { get; set; }
        /// <summary>
        /// Runs the same sequence as the bulk command, but only for the selected movie.
        /// </summary>
        private void ExecuteMarkeAsPending(object obj)
        {
            DatabaseManager.Instance.MarkAsPending(SelectedMovie);
            DatabaseManager.Instance.UpdateProcessingMovies();
            DatabaseManager.Instance.UpdateProcessingTitle(ShowDrivesMoviesOnly);
        }

        #endregion

        #region ShowAlternativeLocationsCommand Property

        public DelegateCommand ShowAlternativeLocationsCommand { get; set; }
        /// <summary>
        /// Resolves the alternative-location presenter on demand and hands it the selected movie.
        /// That movie may be null, since this command has no can-execute check.
        /// </summary>
        private void ExecuteShowAlternativeLocations(object obj)
        {
            this.Resolve<AlternativeLocationPresenter>().ShowAlternativeLocations(SelectedMovie);
        }

        #endregion

        private bool CanExecuteSaveMovieState(object arg)
        {
            return SelectedMovie != null;
        }


        #region SaveMovieStateCommand Property

        public DelegateCommand SaveMovieStateCommand { get; set; }
        /// <summary>
        /// Runs under DatabaseManager.LockObject, so reading and updating the profile row does not
        /// interleave with other locked database work such as SetMusicResults. The change check
        /// must come before UpdateProfile: once the new star and wish-list values are written, the
        /// stored row matches the movie and the recommendation refresh would be skipped.
        /// </summary>
        private void ExecuteSaveMovieState(object obj)
        {
            lock (DatabaseManager.LockObject)
            {
                // Fetches this movie's row for the profile and creates one if it is absent, so the
                // first save for a profile still has a row to compare and update.
                var profileMovie = DatabaseManager.Instance.GetOrCreateProfileMovie(SelectedProfile, SelectedMovie);
                // Only star or wish-list changes feed recommendations; toggling Watched or IsNew
                // alone skips the recommendation update.
                if (IsFavoriteMovieChanged(profileMovie))
                {
                    // The wait screen and status text frame only the recommendation update, and
                    // the status returns to Ready afterwards.
                    WaitScreen.Show();
                    StatusMessageService.SetStatusMessage("Updating recommended movies...");
                    TasteKidService.Value.UpdateRecommendation(SelectedMovie);
                    StatusMessageService.SetStatusMessage("Ready");
                    WaitScreen.Hide();
                }
            
                // Star is stored as an integer, 1 for starred and 0 otherwise;
                // IsFavoriteMovieChanged reads it back as Star > 0.
                DatabaseManager.Instance.UpdateProfile(profileMovie,
                                                           SelectedMovie.IsStarred ? 1 : 0,
                                                           SelectedMovie.Watched,
                                                           SelectedMovie.IsInWishList,
                                                           SelectedMovie.IsNew);
                // Recomputes the library item titles for the current drive filter and profile once
                // the change is stored.
                UpdateTitles();
            }
        }

        public void UpdateTitles()
        {
            DatabaseManager.Instance.UpdateTitles(ShowDrivesMoviesOnly, SelectedProfile);
        }
    
        public bool ShowDrivesMoviesOnly
        {
            get
            {
                return _showDrivesMoviesOnly;
            }
            set
            {
                // The field is set before the refresh is queued, so RefreshResult and UpdateTitles
                // read the new value.
                _showDrivesMoviesOnly = value;
                // Refiltering happens only when there are results to refilter. RefreshResult is
                // also what writes the setting to the registry, so with empty results this setter
                // does not persist the new value.
                if (ResultMusics.Count > 0 || ResultMovies.Count > 0)
                {
                    // Refiltering is handed to SynchronizationContextHelper.SendInBackground
                    // rather than run inline in the setter.
                    SynchronizationContextHelper.Instance.SendInBackground(d => RefreshResult(), null);
                }

                // Title counts depend on a profile, so they are left alone until a profile is
                // selected.
                if (SelectedProfile != null)
                    DatabaseManager.Instance.UpdateTitles(ShowDrivesMoviesOnly, SelectedProfile);

                OnPropertyChanged("ShowDrivesMoviesOnly");
            }
        }

        /// <summary>
        /// Recommendation service used by the save command. It is lazy, so it is created only when
        /// a star or wish-list change first needs it.
        /// </summary>
        [Import]
        Lazy<TasteKidService> TasteKidService { get; set; }

        /// <summary>
        /// Relational &gt; binds tighter than !=, so this reads (Star &gt; 0) != IsStarred.
        /// Example: a stored Star of 1 with the movie now unstarred gives true != false, so a
        /// change is reported.
        /// </summary>
        private bool IsFavoriteMovieChanged(ProfileMovie profileMovie)
        {
            return profileMovie.Star > 0 != SelectedMovie.IsStarred || 
                                                profileMovie.IsInWishList != SelectedMovie.IsInWishList;
        }

        #endregion

        #region ShowMovieInIMDBCommand Property

        public DelegateCommand ShowMovieInIMDBCommand { get; set; }
        /// <summary>
        /// Opening the IMDb page needs both a selection and a known IMDb id. The id can change
        /// after selection, which is why movie property changes re-query this.
        /// </summary>
        private bool CanExecuteShowMovieInIMDB(object arg)
        {
            return SelectedMovie != null && SelectedMovie.IMDBId != null;
        }

        private bool CanExecuteShowMovieInWindowsExplorer(object arg)
        {
            return SelectedMovie != null;
        }

        private bool CanExecutePlayMovie(object arg)
        {
            return SelectedMovie != null;
        }

        /// <summary>
        /// Asks every selection-dependent command to re-query its can-execute state, then forwards
        /// the same request to the library manager. Reading LibraryManager.Value creates that
        /// manager if it does not exist yet.
        /// </summary>
        private void RaiseCanExecuteChanged()
        {
            PlayMovieCommand.RaiseCanExecuteChanged();
            ShowMovieInWindowsExplorerCommand.RaiseCanExecuteChanged();
            ShowMovieInIMDBCommand.RaiseCanExecuteChanged();

            SaveMovieStateCommand.RaiseCanExecuteChanged();
            ShowAlternativeLocationsCommand.RaiseCanExecuteChanged();

            MarkeAsPendingCommand.RaiseCanExecuteChanged();
            LibraryManager.Value.RaiseCanExecuteChanged();
        }

        private void ExecuteShowMovieInIMDB(object obj)
        {
            // Builds the title's IMDb page address from the stored id and passes it to
            // SystemHelper.OpenUrl. The null check repeats the can-execute rule in case the
            // command is invoked directly.
            if (SelectedMovie.IMDBId != null)
            {
                string url = string.Format("http://www.imdb.com/title/{0}/", SelectedMovie.IMDBId);
                SystemHelper.OpenUrl(url);
            }
        }

        #endregion

        #region PlayMovieCommand Property

        public DelegateCommand PlayMovieCommand { get; set; }
        private void ExecutePlayMovie(object obj)
        {

            // A Movie passed as the command parameter takes priority over the selection, so a list
            // row can play its own movie without being selected first.
            Movie movie = obj as Movie ?? SelectedMovie;
            if (movie == null) return;

            // VerifyFileLocation may replace fileToPlay with a path the user browses to. A false
            // result means the user cancelled, and nothing is played.
            var fileToPlay = movie.GetFileToPlay();
            if (VerifyFileLocation(movie, ref fileToPlay))
            {
                Play(movie, fileToPlay);
            }
        }

        #endregion

        public int RecommendedMovieCount
        {
            get
            {
                return _recommendedMovieCount;
            }
            set
            {
                _recommendedMovieCount = value;
                OnPropertyChanged("RecommendedMovieCount");
            }
        }

        #region ShowMovieInWindowsExplorerCommand Property

        public DelegateCommand ShowMovieInWindowsExplorerCommand { get; set; }
        private void ExecuteShowMovieInWindowsExplorer(object obj)
        {
            // Uses the same parameter-or-selection rule and location check as PlayMovie, but
            // reveals the file instead of playing it, and the play count is not incremented.
            Movie movie = obj as Movie ?? SelectedMovie;
            if (movie == null) return;

            var fileToPlay = movie.GetFileToPlay();
            if (VerifyFileLocation(movie, ref fileToPlay))
            {
                SystemHelper.LocateInWndowsExplorer(fileToPlay);
            }
        }

        #endregion

        #region MusicDjs Property

        /// <summary>
        /// MEF fills this with every exported IMusicDJ; LoadLibrary later gives each one this
        /// object as its DataSource.
        /// </summary>
        [ImportMany(typeof(IMusicDJ))]
        public ObservableCollection<IMusicDJ> MusicDjs
        {
            get { return _musicDjs; }
            set { _musicDjs = value; OnPropertyChanged("MusicDjs"); }
        }

        #endregion

        #region SelectedMusicDj Property

        public IMusicDJ SelectedMusicDJ
        {
            get { return _selectedMusicDJ; }
            // Writes the plain field first and then the dependency property. The dependency
            // property's change callback initializes the new DJ with the playing track, and it
            // fires only when the value actually differs.
            set { _selectedMusicDJ = value; OnPropertyChanged("SelectedMusicDJ"); SetValue(SelectedMusicDJProperty, value); }
        }

        /// <summary>
        /// Carries a DJ change to DoPropertyChanged. The field stays the value that is read, since
        /// jobs read SelectedMusicDJ off the owning thread.
        /// </summary>
        public static readonly DependencyProperty SelectedMusicDJProperty =
            DependencyProperty.Register("SelectedMusicDJ", typeof(IMusicDJ), typeof(LibraryDataSource), new UIPropertyMetadata(null, OnPropertyChanged));

        #endregion

        #region Playlists Property

        /// <summary>
        /// Holds the playlist library items; LoadLibrary reloads it from the database and
        /// CreatePlaylist appends to it.
        /// </summary>
        public ObservableCollection<LibraryItem> Playlists
        {
            get { return _playlists; }
            set { _playlists = value; OnPropertyChanged("Playlists"); }
        }

        #endregion

        /// <summary>
        /// A System.Threading timer created in the constructor with no delay and a one-second
        /// period; its callbacks run on thread-pool threads.
        /// </summary>
        protected Timer PlayerUpdateTimer { get; set; }

        private void OnPlayerUpdateTimer(object state)
        {
            // Does not touch the player on the timer thread. UpdateTimer is handed to
            // SynchronizationContextHelper instead, because a MediaElement is a WPF object tied to
            // the thread that created it.
            SynchronizationContextHelper.Instance.SendInBackground(UpdateTimer, state);
        }

        #region PlayingMusic Dependency Property 

        /// <summary>
        /// Sets and gets PlayingMusic property. Provides
        /// the local value of the PlayingMusic dependency property.
        /// </summary>
        public Music PlayingMusic
        {
            get { return (Music)GetValue(PlayingMusicProperty); }
            set { SetValue(PlayingMusicProperty, value); }
        }

        /// <summary>
        /// Identifies the PlayingMusic dependency property.
        /// </summary>
        public static readonly DependencyProperty PlayingMusicProperty =
            DependencyProperty.Register("PlayingMusic", typeof(Music), typeof(LibraryDataSource), new UIPropertyMetadata(null, OnPropertyChanged));

        #endregion

        #region RootItems Dependency Property   

        /// <summary>
        /// Sets and gets RootItems property. Provides
        /// the local value of the RootItems dependency property.
        /// </summary>
        public ObservableCollection<LibraryItem> RootItems
        {
            get { return (ObservableCollection<LibraryItem>)GetValue(RootItemsProperty); }
            set { SetValue(RootItemsProperty, value); }
        }

        /// <summary>
        /// Identifies the RootItems dependency property.
        /// </summary>
        public static readonly DependencyProperty RootItemsProperty =
            DependencyProperty.Register("RootItems", typeof(ObservableCollection<LibraryItem>), typeof(LibraryDataSource), new UIPropertyMetadata());

        #endregion

        #region CurrentArtists Property

        public ObservableCollection<string> CurrentArtists
        {
            get { return _currentArtists; }
            set { _currentArtists = value; OnPropertyChanged("CurrentArtists"); }
        }

        #endregion

        #region ResultMusics Property

        public ObservableCollection<Music> ResultMusics
        {
            get { return _resultMusics; }
            set { _resultMusics = value; OnPropertyChanged("ResultMusics"); }
        }

        #endregion

        #region ResultMovies Property

        public ObservableCollection<Movie> ResultMovies
        {
            get
            {
                return _resultMovies;
            }
            set
            {
                _resultMovies = value;
                OnPropertyChanged("ResultMovies");
            }
        }

        #endregion

        #region SelectedLibraryItem Dependency Property

        /// <summary>
        /// Sets and gets SelectedLibraryItem property. Provides
        /// the local value of the SelectedLibraryItem dependency property.
        /// </summary>
        public LibraryItem SelectedLibraryItem
        {
            get { return (LibraryItem)GetValue(SelectedLibraryItemProperty); }
            set
            {
                // WPF does not call a property-changed callback when the same value is set again,
                // so re-selecting the current item reloads its results here explicitly. A
                // different value reloads through DoPropertyChanged instead.
                if (value == SelectedLibraryItem)
                {
                    LoadSelectedItemResults();
                }

                SetValue(SelectedLibraryItemProperty, value);


            }
        }

        /// <summary>
        /// Identifies the SelectedLibraryItem dependency property.
        /// </summary>
        public static readonly DependencyProperty SelectedLibraryItemProperty =
            DependencyProperty.Register("SelectedLibraryItem", typeof(LibraryItem), typeof(LibraryDataSource), new UIPropertyMetadata(null, OnPropertyChanged));

        #endregion

        public IEventAggregator EventAggregator { get; private set; }

        #region CanPlay Dependency Property

        /// <summary>
        /// Sets and gets CanPlay property. Provides
        /// the local value of the CanPlay dependency property.
        /// </summary>
        public bool CanPlay
        {
            // Has no change callback; DoPropertyChanged recomputes it as SelectedMusic != null ||
            // PlayingMusic != null.
            get { return (bool)GetValue(CanPlayProperty); }
            set { SetValue(CanPlayProperty, value); }
        }

        /// <summary>
        /// Identifies the CanPlay dependency property.
        /// </summary>
        public static readonly DependencyProperty CanPlayProperty =
            DependencyProperty.Register("CanPlay", typeof(bool), typeof(LibraryDataSource), new UIPropertyMetadata(false));

        #endregion

        #region TimeRemains Dependency Property

        /// <summary>
        /// Sets and gets TimeRemains property. Provides
        /// the local value of the TimeRemains dependency property.
        /// </summary>
        public TimeSpan TimeRemains
        {
            // UpdateTimer sets this to Position minus the duration, so while a track plays it is
            // negative or zero. For example, at 0:30 into a 3:20 track it holds -2:50.
            get { return (TimeSpan)GetValue(TimeRemainsProperty); }
            set { SetValue(TimeRemainsProperty, value); }
        }

        /// <summary>
        /// Identifies the TimeRemains dependency property.
        /// </summary>
        public static readonly DependencyProperty TimeRemainsProperty =
            DependencyProperty.Register("TimeRemains", typeof(TimeSpan), typeof(LibraryDataSource), new UIPropertyMetadata(new TimeSpan()));

        #endregion

        #region NaturalDuration Dependency Property

        /// <summary>
        /// Sets and gets NaturalDuration property. Provides
        /// the local value of the NaturalDuration dependency property.
        /// </summary>
        public Duration NaturalDuration
        {
            // Each real change of this value is written to the database for the playing track
            // through DoPropertyChanged.
            get { return (Duration)GetValue(NaturalDurationProperty); }
            set { SetValue(NaturalDurationProperty, value); }
        }

        /// <summary>
        /// Identifies the NaturalDuration dependency property.
        /// </summary>
        public static readonly DependencyProperty NaturalDurationProperty =
            DependencyProperty.Register("NaturalDuration", typeof(Duration), typeof(LibraryDataSource), new UIPropertyMetadata(new Duration(), OnPropertyChanged));

        #endregion

        #region Position Dependency Property

        /// <summary>
        /// Sets and gets Position property. Provides
        /// the local value of the Position dependency property.
        /// </summary>
        public TimeSpan Position
        {
            // Changes made by other code seek the player. Changes made by UpdateTimer do not,
            // because IsUpdatingTime is true while it writes.
            get { return (TimeSpan)GetValue(PositionProperty); }
            set { SetValue(PositionProperty, value); }
        }

        /// <summary>
        /// Identifies the Position dependency property.
        /// </summary>
        public static readonly DependencyProperty PositionProperty =
            DependencyProperty.Register("Position", typeof(TimeSpan), typeof(LibraryDataSource), new UIPropertyMetadata(new TimeSpan(), OnPropertyChanged));

        #endregion

        #region MusicPlayer Dependency Property

        /// <summary>
        /// Sets and gets MusicPlayer property. Provides
        /// the local value of the MusicPlayer dependency property.
        /// </summary>
        public MediaElement MusicPlayer
        {
            // Assigned in the constructor. That assignment triggers DoPropertyChanged, which
            // subscribes this object to the player's opened, ended and failed events.
            get { return (MediaElement)GetValue(MusicPlayerProperty); }
            set { SetValue(MusicPlayerProperty, value); }
        }

        /// <summary>
        /// Identifies the MusicPlayer dependency property.
        /// </summary>
        public static readonly DependencyProperty MusicPlayerProperty =
            DependencyProperty.Register("MusicPlayer", typeof(MediaElement), typeof(LibraryDataSource), new UIPropertyMetadata(null, OnPropertyChanged));

        #endregion

        #region IsPlaying Dependency Property

        /// <summary>
        /// Sets and gets IsPlaying property. Provides
        /// the local value of the IsPlaying dependency property.
        /// </summary>
        public bool IsPlaying
        {
            // Setting it to true plays, or starts the selected track when nothing is loaded;
            // setting it to false pauses. DoPropertyChanged does the work.
            get { return (bool)GetValue(IsPlayingProperty); }
            set { SetValue(IsPlayingProperty, value); }
        }

        /// <summary>
        /// Identifies the IsPlaying dependency property.
        /// </summary>
        public static readonly DependencyProperty IsPlayingProperty =
            DependencyProperty.Register("IsPlaying", typeof(bool), typeof(LibraryDataSource), new UIPropertyMetadata(false, OnPropertyChanged));

        #endregion

        #region SelectedMusic Dependency Property

        /// <summary>
        /// Sets and gets SelectedMusic property. Provides
        /// the local value of the SelectedMusic dependency property.
        /// </summary>
        public Music SelectedMusic
        {
            // Only affects CanPlay and which track an IsPlaying change starts when nothing is
            // loaded.
            get { return (Music)GetValue(SelectedMusicProperty); }
            set { SetValue(SelectedMusicProperty, value); }
        }

        /// <summary>
        /// Identifies the SelectedMusic dependency property.
        /// </summary>
        public static readonly DependencyProperty SelectedMusicProperty =
            DependencyProperty.Register("SelectedMusic", typeof(Music), typeof(LibraryDataSource), new UIPropertyMetadata(null, OnPropertyChanged));

        #endregion

        #region SelectedProfile Property

        /// <summary>
        /// A plain property with no change callback. While it is null, the profile-dependent
        /// library items load no results.
        /// </summary>
        public Profile SelectedProfile
        {
            get { return _selectedProfile; }
            set { _selectedProfile = value; OnPropertyChanged("SelectedProfile"); }
        }
        #endregion

        #region SelectedMovie Dependency Property

        /// <summary>
        /// Sets and gets SelectedMovie property. Provides
        /// the local value of the SelectedMovie dependency property.
        /// </summary>
        public Movie SelectedMovie
        {
            // Changing it moves the movie change handler to the new movie, may mark that movie as
            // read for the selected profile, and refreshes command states.
            get { return (Movie)GetValue(SelectedMovieProperty); }
            set { SetValue(SelectedMovieProperty, value); }
        }

        /// <summary>
        /// Identifies the SelectedMovie dependency property.
        /// </summary>
        public static readonly DependencyProperty SelectedMovieProperty =
            DependencyProperty.Register("SelectedMovie", typeof(Movie), typeof(LibraryDataSource), new UIPropertyMetadata(null, OnPropertyChanged));

        #endregion

        #region OrderedLibraryItems Property

        public IList<MediaAssistant.DAL.LibraryItem> OrderedLibraryItems
        {
            // A virtualized view of RootItems, assigned when the job in RefreshOrderedLibraryItems
            // completes and null until then.
            get { return _orderedLibraryItems; }
            set { _orderedLibraryItems = value; OnPropertyChanged("OrderedLibraryItems"); }
        }

        #endregion
        #endregion

        #region Fields

        private ObservableCollection<IMusicDJ> _musicDjs;
        private IMusicDJ _selectedMusicDJ;
        private ObservableCollection<LibraryItem> _playlists;
        private ObservableCollection<string> _currentArtists;
        private ObservableCollection<Music> _resultMusics;
        private ObservableCollection<Movie> _resultMovies;
        private IList<LibraryItem> _orderedLibraryItems;
        /// <summary>
        /// The last unfiltered movie sequence passed to SetMovieResults. It is kept so
        /// RefreshResult can reapply the drive filter without querying the database again.
        /// </summary>
        private IEnumerable<Movie> _originalResultMovies;
        private Profile _selectedProfile;
        #endregion

        #region Constructor

        [ImportingConstructor]
        public LibraryDataSource(IEventAggregator eventAggregator)
        {
            // Order matters here. The result collections must exist before anything reads their
            // Count, and MusicPlayer is assigned before the timer, whose first tick comes at once
            // and reads the player.
            EventAggregator = eventAggregator;
            ResultMusics = new ObservableCollection<Music>();
            ResultMovies = new ObservableCollection<Movie>();

            // With Manual loaded behavior, the element only plays, pauses or stops when told to.
            // Assigning it runs the property callback that hooks the media events.
            MusicPlayer = new MediaElement { LoadedBehavior = MediaState.Manual };
            // A due time of 0 and a period of 1000 ms mean the first position update happens
            // immediately, then once a second.
            PlayerUpdateTimer = new Timer(OnPlayerUpdateTimer, null, 0, 1 * 1000);
            Playlists = new ObservableCollection<LibraryItem>();

            PlayMovieCommand = new DelegateCommand(ExecutePlayMovie, CanExecutePlayMovie);
            ShowMovieInWindowsExplorerCommand = new DelegateCommand(ExecuteShowMovieInWindowsExplorer, CanExecuteShowMovieInWindowsExplorer);
            ShowMovieInIMDBCommand = new DelegateCommand(ExecuteShowMovieInIMDB, CanExecuteShowMovieInIMDB);

            SaveMovieStateCommand = new DelegateCommand(ExecuteSaveMovieState, CanExecuteSaveMovieState);
            // ShowAlternativeLocations, MarkeAllFailedAsPending and SelectLibraryItem are created
            // without a can-execute predicate.
            ShowAlternativeLocationsCommand = new DelegateCommand(ExecuteShowAlternativeLocations);

            MarkeAllFailedAsPendingCommand = new DelegateCommand(ExecuteMarkeAllFailedAsPending);
            MarkeAsPendingCommand = new DelegateCommand(ExecuteMarkeAsPending, CanExecuteMarkeAsPending);
            SelectLibraryItemCommand = new DelegateCommand(ExecuteSelectLibraryItem);

            // RootItems must exist before LoadLibrary adds to it and before
            // RefreshOrderedLibraryItems puts it in its job store.
            RootItems = new ObservableCollection<LibraryItem>();
        }

        #endregion

        #region LoadLibrary

        /// <summary>
        /// Builds the in-memory library once the database is ready: root items, the ordered view,
        /// DJ wiring, playlists and the drive filter. InitializeDatabase selects the saved profile
        /// before calling this, so the filter setter can update profile titles.
        /// </summary>
        public void LoadLibrary()
        {
            Logger.Instance.Write("Loading Library");
            Logger.Instance.Write("CreateFixedLibraryItems");

            DatabaseManager.Instance.CreateFixedLibraryItems();

            foreach (var item in DatabaseManager.Instance.GetRootLibraryItems())
            {
                // Each root item goes through SynchronizationContextHelper.Send as the state
                // argument, so the bound collection is changed through the synchronization context
                // rather than directly on the calling thread.
                SynchronizationContextHelper.Instance.Send(d => RootItems.Add((LibraryItem)d), item);
            }

            // Started after the roots are in place, because its job reads RootItems from its
            // store.
            RefreshOrderedLibraryItems();

            // Every DJ is given this object as its DataSource before any DJ is selected.
            foreach (IMusicDJ m in MusicDjs)
            {
                m.DataSource = this;
            }

            // Defaults to the DJ named "Smart", or null if no DJ has that name. InitializeDatabase
            // may replace it afterwards with the DJ saved in the registry.
            SelectedMusicDJ = MusicDjs.FirstOrDefault(m => m.Name == "Smart");

            // Cleared first so that calling LoadLibrary again does not duplicate playlists.
            Playlists.Clear();
            Playlists.AddRange(DatabaseManager.Instance.GetAllPlaylists());

            // Set through the property rather than the field, so existing results are refiltered
            // and titles refreshed for the stored setting.
            ShowDrivesMoviesOnly = RegistryHelper.ShowDrivesMoviesOnly;
            Logger.Instance.Write("Loading Library Successfull");
        }

        #endregion

        #region PropertyChanged Handlets

        public void RefreshOrderedLibraryItems()
        {
            // RootItems goes into the job store, the job reads it back by type and adds a
            // VirtualizingCollection, and the completion handler reads that collection back by
            // type into OrderedLibraryItems.
            var job = new Job(j =>
                                  {
                                      var rootItems = j.Store.GetObject<ObservableCollection<LibraryItem>>();
                                      VirtualizingCollection<LibraryItem> items = new VirtualizingCollection<LibraryItem>(new LibraryItemProvider(rootItems));
                                      
                                      j.Store.Add(items);
                                  });
            job.Store.Add(RootItems);
            job.JobCompleted += (s, e) =>
                                     {
                                         OrderedLibraryItems = job.Store.GetObject<VirtualizingCollection<LibraryItem>>();
                                     };
            job.Start();
        }

        /// <summary>
        /// Shared change callback for the dependency properties that register it. WPF calls it only
        /// when a value really changes, and it forwards the change to the instance.
        /// </summary>
        private static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var dataSource = (LibraryDataSource)d;

            dataSource.DoPropertyChanged(e);
        }

        #endregion

        #region PlayingMusic Dependency Property Changed Helper

        public void DoPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // Dispatches on the property name, with one case per dependency property. Properties
            // registered without this callback, such as RootItems, CanPlay and TimeRemains, never
            // arrive here.
            switch (e.Property.Name)
            {
                // Loads the results for the newly selected item; assigning the same item again is
                // handled in the setter instead.
                case "SelectedLibraryItem":
                    LoadSelectedItemResults();
                    break;
                #region PlayingMusic

                case "PlayingMusic":
                    {
                        // A new source changes the track and a null track clears the source.
                        // GetPlayingMusicUri builds a file URI from the full path.
                        MusicPlayer.Source = (PlayingMusic != null) ? GetPlayingMusicUri(PlayingMusic.FullPath) : null;
             
                        // Status is recomputed for both the outgoing and the incoming track, each
                        // compared against the new PlayingMusic.
                        if (e.OldValue != null)
                        {
                            DatabaseManager.Instance.SetMusicStatus((Music)e.OldValue, PlayingMusic);
                        }

                        if (e.NewValue != null)
                        {
                            DatabaseManager.Instance.SetMusicStatus((Music)e.NewValue, PlayingMusic);
                        }

                        CanPlay = SelectedMusic != null || PlayingMusic != null;

                        // Other modules learn of the change through this event; its arguments
                        // carry the new track, which may be null.
                        EventAggregator.GetEvent<BaseEvent<PlayingMusicEventArgs>>().Publish(new PlayingMusicEventArgs { Sender = this, Music = PlayingMusic });

                        break;
                    }

                #endregion

                #region IsPlaying

                case "IsPlaying":
                    {
                        // Setting IsPlaying with nothing loaded starts the selected track. Play
                        // sets PlayingMusic first, so the block below starts the player for it.
                        // Building the now-playing playlist and starting the DJ run in a Job, and
                        // the values are read back from the store by type.
                        if (PlayingMusic == null && SelectedMusic != null)
                        {
                            // The wait screen stays up until the job below completes, not just
                            // until this handler returns.
                            WaitScreen.Show();
                            // Play sets PlayingMusic and then sets IsPlaying to true. IsPlaying is
                            // already true here, so that nested assignment does not enter this
                            // case again.
                            Play(SelectedMusic);
                            var job = new Job(j =>
                            {
                                var music = j.Store.GetObject<Music>();
                                var currentMusics = j.Store.GetObject<ObservableCollection<Music>>();
                                DatabaseManager.Instance.SetNowPlayingPlaylist(currentMusics, currentMusics, music);
                                StartMusicDJ(music);
                            });
                            // Values are added by type, one Music and one
                            // ObservableCollection<Music>. The live ResultMusics collection is
                            // passed, not a copy.
                            job.Store.Add(PlayingMusic);
                            job.Store.Add(ResultMusics);
                            job.JobCompleted += (s, arg) =>
                            {
                                WaitScreen.Hide();
                            };
                            job.Start();
                        }

                        if (PlayingMusic != null)
                        {
                            if (IsPlaying)
                            {
                                // A paused track resumes where it was paused; a new Source starts
                                // from its beginning.
                                MusicPlayer.Play();

                                // Refreshes position and duration right away instead of waiting
                                // for the next timer tick.
                                UpdateTimer(null);

                            }
                            else
                            {
                                MusicPlayer.Pause();
                            }
                        }

                        CanPlay = SelectedMusic != null || PlayingMusic != null;
                    }
                    break;

                #endregion

                #region SelectedMusic

                case "SelectedMusic":
                    {
                        CanPlay = SelectedMusic != null || PlayingMusic != null;
                        break;
                    }

                #endregion

                #region SelectedMusicDj
                case "SelectedMusicDJ":
                    {
                        if (PlayingMusic != null)
                        {
                            // A newly selected DJ starts from the current track. With nothing
                            // playing, it stays uninitialized until StartMusicDJ runs.
                            SelectedMusicDJ.Initialize(PlayingMusic);
                        }

                        break;
                    }
                #endregion

                case "MusicPlayer":
                    {
                        // Runs whenever a player is assigned. The constructor assigns the one
                        // player, so the handlers are attached there.
                        MusicPlayer.MediaEnded += HandleMediaEndedEvent;
                        MusicPlayer.MediaOpened += HandleMediaOpenedEvent;
                        MusicPlayer.MediaFailed += HandleMediaFailedEvent;
                        break;
                    }

                #region NaturalDuration

                case "NaturalDuration":
                    {
                        // Fires on each real change, for example when the duration goes from
                        // Automatic to the track length once the media opens.
                        DatabaseManager.Instance.UpdateDuration(PlayingMusic, NaturalDuration);
                        break;
                    }

                #endregion

                #region Position

                case "Position":
                    {
                        // Breaks the loop between the timer and seeking. UpdateTimer copies the
                        // player position into Position with the flag set, so only other writers
                        // move the player.
                        if (!IsUpdatingTime)
                        {
                            MusicPlayer.Position = Position;
                        }

                        break;
                    }

                #endregion

                #region SelectedMovie

                case "SelectedMovie":
                    {
                        if (e.NewValue != null)
                        {
                            var movie = (Movie)e.NewValue;
                            // The selected movie is watched for property changes so that command
                            // states follow edits such as a new IMDb id. The previous movie is
                            // unsubscribed below, so only the current selection keeps the handler.
                            movie.PropertyChanged += MoviePropertyChangedHandler;

                            // Viewing a new movie while a profile is selected marks it as read for
                            // that profile.
                            if (SelectedProfile != null && movie.IsNew)
                            {
                                DatabaseManager.Instance.MarkAsRead(movie, SelectedProfile);
                            }
                        }
                        if (e.OldValue != null)
                        {
                            ((Movie)e.OldValue).PropertyChanged -= MoviePropertyChangedHandler;
                        }
                        RaiseCanExecuteChanged();
                        break;
                    }

                #endregion
            }
        }

        #endregion

        public void RefreshResult()
        {
            // Persists the filter setting so LoadLibrary restores it next time.
            RegistryHelper.ShowDrivesMoviesOnly = ShowDrivesMoviesOnly;
            WaitScreen.Show();

            if (RegistryHelper.LastResultType == "Music")
            {
                // Music results are rebuilt from an array snapshot because SetMusicResults clears
                // ResultMusics before enumerating its input; passing the live collection would
                // leave nothing to enumerate.
                SetMusicResults(ResultMusics.ToArray());
            }
            else
            {
                // Movies are rebuilt from the unfiltered sequence. If no movies have been shown
                // yet there is nothing to refilter, but titles are still updated.
                if (_originalResultMovies != null)
                {
                    SetMovieResults(_originalResultMovies);
                }

                DatabaseManager.Instance.UpdateTitles(ShowDrivesMoviesOnly, SelectedProfile);
            }

            WaitScreen.Hide();
        }

        private void MoviePropertyChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            // Any change on the selected movie re-queries command states. The refresh is routed
            // through SynchronizationContextHelper rather than run inline in the event.
            SynchronizationContextHelper.Instance.SendInBackground((d) => RaiseCanExecuteChanged(), null);
        }

        private void HandleMediaFailedEvent(object sender, ExceptionRoutedEventArgs e)
        {
            // A failed open marks the track Failed. PlayNextMusic then skips the score bonus that
            // only a Playing track receives, and moves on if the DJ allows it.
            if (PlayingMusic == null) return;

            PlayingMusic.Status = "Failed";

            PlayNextMusic();
        }

        private void PlayNextMusic()
        {
            // Adds 0.5 to the profile's score only for a track whose status is Playing, then
            // advances the DJ when it has a next track. It uses PlayingMusic and SelectedMusicDJ
            // directly, so both are expected to be set.
            if (PlayingMusic.Status == "Playing")
            {
                DatabaseManager.Instance.AdvanceScore(SelectedProfile, PlayingMusic, 0.5D);
            }
            if (SelectedMusicDJ.CanMoveNext)
            {
                SelectedMusicDJ.Next();
            }
        }

        private void HandleMediaOpenedEvent(object sender, RoutedEventArgs e)
        {
            // Marks the track Playing once the media opens. PlayNextMusic relies on this status to
            // tell a played track from a failed one.
            PlayingMusic.Status = "Playing";
        }

        private void HandleMediaEndedEvent(object sender, RoutedEventArgs e)
        {
            // An end while paused or stopped does not advance. Otherwise the finished track gains
            // 0.5 and the DJ moves to its next track.
            if (!IsPlaying) return;

            if (PlayingMusic != null)
            {
                DatabaseManager.Instance.AdvanceScore(SelectedProfile, PlayingMusic, 0.5D);
            }

            if (SelectedMusicDJ.CanMoveNext)
            {
                SelectedMusicDJ.Next();
            }
        }


        private void UpdateTimer(object state)
        {
            // The flag stays true while Position is written, so the Position case does not seek
            // the player to the spot it already reports.
            IsUpdatingTime = true;
            Position = MusicPlayer.Position;
            NaturalDuration = MusicPlayer.NaturalDuration;

            // Before the media opens, NaturalDuration has no TimeSpan and TimeRemains keeps its
            // previous value. Example: at 1:00 into a 4:00 track it becomes -3:00.
            if (NaturalDuration.HasTimeSpan)
            {
                TimeRemains = Position - NaturalDuration.TimeSpan;
            }

            IsUpdatingTime = false;

        }

        /// <summary>
        /// True only while UpdateTimer is writing.
        /// </summary>
        protected bool IsUpdatingTime { get; set; }

        private Uri GetPlayingMusicUri(string fullPath)
        {
            // Returns null when no track is playing; otherwise it returns a file URI made by
            // putting the file scheme in front of the path.
            if (PlayingMusic != null)
            {
                return new Uri(string.Format("file://{0}", fullPath));
            }
            return null;
        }

        /// <summary>
        /// Adds the files one by one inside a job, with database saving turned off for the batch,
        /// then updates the new-movie and processing titles once at the end. The input is copied to
        /// an array so it is enumerated once and its length can size the progress display.
        /// </summary>
        public void AddFilesInBackground(IEnumerable<string> fileNames)
        {
            var fileNameArray = fileNames.ToArray();

            StatusMessageService.SetStatusMessage("Adding files");

            WaitScreen.Show(fileNameArray.Length, 1);
            DatabaseManager.Instance.TurnOffSaving = true;
            var job = new Job(ChildAddFilesAction);
            job.Store.Add(fileNameArray);
            job.StartBlocked();
            // The saving flag is reset and titles are updated after StartBlocked returns rather
            // than in a completion handler.
            DatabaseManager.Instance.TurnOffSaving = false;
            DatabaseManager.Instance.UpdateNewMovieTitle(ShowDrivesMoviesOnly, SelectedProfile);
            DatabaseManager.Instance.UpdateProcessingTitle(ShowDrivesMoviesOnly);
            StatusMessageService.SetStatusMessage("Ready");
            WaitScreen.Hide();
        }

        private void ChildAddFilesAction(Job obj)
        {
            // Reads the array back by type from the root job's store, where AddFilesInBackground
            // placed it, and advances the wait screen once per file.
            var fileNames = obj.Root.Store.GetObject<string[]>();
            foreach (var fileName in fileNames)
            {
                AddFile(fileName);
                WaitScreen.AdvanceProgress();
            }
        }

        private void AddFile(string fileName)
        {
            // The file type only chooses the status text; every file, of whatever type, is passed
            // to DatabaseManager.AddFile.
            if (Utility.IsMusicFile(fileName))
            {
                StatusMessageService.SetStatusMessage(string.Format("Adding music {0}", fileName));
            }
            else if (Utility.IsMovieFile(fileName))
            {
                StatusMessageService.SetStatusMessage(string.Format("Adding movie {0}", fileName));
            }
            DatabaseManager.Instance.AddFile(fileName);
        }

        [Import]
        public StatusMessageBarPresenter StatusMessageBarPresenter { get; set; }

        public void SelectLastImportedPlaylist()
        {
            // Clearing the selection first guarantees a real change, so the property callback
            // loads results even when this playlist was already selected. The null step loads
            // nothing, because LoadSelectedItemResults returns on a null item.
            LibraryItem lastImportedPlaylist = DatabaseManager.Instance.GetLastImportedPlaylist();
            SelectedLibraryItem = null;
            SelectedLibraryItem = lastImportedPlaylist;
        }

        /// <summary>
        /// Switches to the music view and rebuilds ResultMusics in the given order, numbering from
        /// 1 and filling each track's status and score text. It runs under the database lock with
        /// saving turned off. The input is enumerated twice, once by Count and once by the loop.
        /// </summary>
        public void SetMusicResults(IEnumerable<Music> musics)
        {
            LibraryManager.Value.ChangeViewCommand.Execute("Music");
            ResultMusics.Clear();
            int index = 1;
            var musicCount = musics.Count();
            // Starts the wait screen at progress 0 of the track count.
            WaitScreen.Show(musicCount, index - 1);
            DatabaseManager.Instance.TurnOffSaving = true;
            lock (DatabaseManager.LockObject)
            {
                foreach (Music music in musics)
                {
                    music.Index = index++;
                    // Cleared before scoring so a stale value is not shown. The score is then
                    // formatted with two decimals, so 2.5 becomes "2.50".
                    music.Preferance = string.Empty;

                    DatabaseManager.Instance.SetMusicStatus(music, PlayingMusic);
                    DatabaseManager.Instance.AdvanceScore(SelectedProfile, music, 0.0D);
                    music.Preferance = String.Format("{0:0.00}", DatabaseManager.Instance.GetScore(music, SelectedProfile));

                    ResultMusics.Add(music);
                    WaitScreen.AdvanceProgress();
                }
            }

            DatabaseManager.Instance.TurnOffSaving = false;
        }

        public void SetMovieResults(IEnumerable<Movie> movies)
        {
            // Orders by weighted rating, highest first.
            SetMovieResults(movies, (m) => m.WeightedRating);
        }

        [Import]
        WaitScreenService WaitScreen { get; set; }

        private void SetMovieResults(IEnumerable<Movie> movies, Func<Movie, decimal?> orderBySelector)
        {
            // The view switches to movies even when the sequence is null, and nothing else happens
            // in that case.
            LibraryManager.Value.ChangeViewCommand.Execute("Movie");

            if (movies == null) return;

            // Ratings are calculated up front for movies that lack one, so the ordering below
            // compares filled values.
            foreach (var item in movies.Where(movie => !movie.WeightedRating.HasValue))
            {
                item.CalculateWeightedRating();
            }

            // Stored before filtering so that a later drive-filter change can be applied to the
            // full set.
            _originalResultMovies = movies;
            var newResult = new ObservableCollection<Movie>();

            int index = 1;
            var filteredMovies = ShowDrivesMoviesOnly
                                              ? movies.Where(m => m.IsLocal)
                                              : movies;

            // A null selector keeps the database order; the recommended and the recently played or
            // added lists rely on this. Example: ratings 8.1, 6.0 and 7.5 become Index 1, 2 and 3
            // for 8.1, 7.5 and 6.0. Under OrderByDescending, any rating still null sorts last.
            var orderedMovies = orderBySelector != null
                                    ? filteredMovies.OrderByDescending(orderBySelector).ToArray()
                                    : filteredMovies.ToArray();
            WaitScreen.Show(orderedMovies.Length, index - 1);

            foreach (Movie movie in orderedMovies)
            {
                movie.Index = index;

                // Missing or zero sizes are filled in from disk, but only when the file still
                // exists.
                if (movie.Size == null || movie.Size == 0)
                {
                    if (File.Exists(movie.FullPath))
                    {
                        DatabaseManager.Instance.UpdateMovieFileSize(movie);
                    }
                }

                index++;

                // Items go into a fresh collection that is swapped in once at the end, so bindings
                // see one ResultMovies change rather than one per movie.
                newResult.Add(movie);
                WaitScreen.Show(orderedMovies.Length, index - 1);
                Application.Current.DoEvents();
            }

            ResultMovies = newResult;
            // Selects the first movie, or null for an empty result; either way the SelectedMovie
            // case refreshes command states.
            SelectedMovie = ResultMovies.FirstOrDefault();
        }
        /// <summary>
        /// Copies a profile's per-movie flags onto the movie for display. With no profile row, a
        /// movie that has a file path counts as new, and its other flags are left as they were.
        /// </summary>
        public void InitializeMovieForList(Movie movie)
        {
            var profileMovie = DatabaseManager.Instance.GetProfileMovie(SelectedProfile, movie);
            if (profileMovie == null)
            {
                if (!String.IsNullOrWhiteSpace(movie.FullPath))
                    movie.IsNew = true;
                return;
            }

            movie.IsNew = profileMovie.IsNewMovie();
            // Star is stored as a number, and any positive value counts as starred.
            movie.IsStarred = profileMovie.Star > 0;
            movie.Watched = profileMovie.Watched;
            movie.IsInWishList = profileMovie.IsInWishList;
        }
        
        public void UpdateDuration()
        {
            var musics = ResultMusics
                    .Where(m => string.IsNullOrWhiteSpace(m.TimeText) && m.Status != "Playing").ToArray();
            int musicsCount = musics.Count();
        }

        /// <summary>
        /// Background scanner, lazily imported and paused while results load.
        /// </summary>
        [Import]
        Lazy<BackgroundScannerManager> BackgroundScannerManager { get; set; }

        /// <summary>
        /// Loads results for the selected library item according to its Type string. Fixed movie
        /// lists come straight from the database. Profile lists need a selected profile and
        /// otherwise leave the previous results untouched. Any other type falls back to querying
        /// the item itself.
        /// </summary>
        private void LoadSelectedItemResults()
        {
            if (SelectedLibraryItem == null) return;

            WaitScreen.Show();
            // Paused so scanning does not run alongside the result load; it is resumed before the
            // selection event is published.
            BackgroundScannerManager.Value.Pause();
            switch (SelectedLibraryItem.Type)
            {
                case "ProcessingLibrary":
                    {
                        SetMovieResults(DatabaseManager.Instance.UpdateProcessingMovies());
                        break;
                    }
                case "FailedLibrary":
                    {
                        SetMovieResults(DatabaseManager.Instance.GetFailedMovies());
                        break;
                    }
                case "UnreadMovieLibrary":
                    {
                        if (SelectedProfile == null)
                            break;
                        SetMovieResults(DatabaseManager.Instance.GetNewMovies(SelectedProfile));
                        break;
                    }
                case "WatchListLibrary":
                    {
                        if (SelectedProfile == null)
                            break;
                        SetMovieResults(DatabaseManager.Instance.GetWatchedMovies(SelectedProfile));
                        break;
                    }
                case "WishListLibrary":
                    {
                        if (SelectedProfile == null)
                            break;
                        SetMovieResults(DatabaseManager.Instance.GetWishListMovie(SelectedProfile));
                        break;
                    }
                case "StaredMovieLibrary":
                    {
                        if (SelectedProfile == null)
                            break;
                        SetMovieResults(DatabaseManager.Instance.GetStarMovies(SelectedProfile));
                        break;
                    }
                case "RecommendedMovieLibrary":
                    {
                        if (SelectedProfile == null)
                            break;
                        // Passing null keeps the database order instead of sorting by rating.
                        SetMovieResults(DatabaseManager.Instance.GetRecommendedMovies(SelectedProfile), null);
                        break;
                    }
                case "RecentlyPlayedMovieLibrary":
                    {
                        if (SelectedProfile == null)
                            break;
                        SetMovieResults(DatabaseManager.Instance.GetRecentlyPlayedMovies(SelectedProfile), null);
                        break;
                    }
                case "RecentlyAddedMovieLibrary":
                    {
                        if (SelectedProfile == null)
                            break;
                        SetMovieResults(DatabaseManager.Instance.GetRecentlyAddedMovies(SelectedProfile), null);
                        break;
                    }
                case "IMDbMustWatchList":
                    {
                        // The list is refreshed in the database first, then loaded like any other
                        // item.
                        DatabaseManager.Instance.UpdateIMDBMustWatchList();
                        ShowSelectedLibraryItemsResult();
                        break;
                    }
                case "MovieLibrary":
                    {
                        SetMovieResults(DatabaseManager.Instance.GetAllMovies());

                        break;
                    }
                case "MusicLibrary":
                    {
                        SetMusicResults(DatabaseManager.Instance.GetAllMusics());
                        UpdateDuration();
                        break;

                    }
                default:
                    {
                        // Any other type is loaded from the item's own music or movies.
                        ShowSelectedLibraryItemsResult();

                        break;
                    }
            }

            BackgroundScannerManager.Value.Resume();
            // Published after the results are in place, carrying this object and the selected
            // item.
            EventAggregator.GetEvent<BaseEvent<PerformSelectedItemActionEventArgs>>().Publish(new PerformSelectedItemActionEventArgs(this, SelectedLibraryItem));

            WaitScreen.Hide();
        }

        private void ShowSelectedLibraryItemsResult()
        {
            // The job reads the item back by type and stores either its music or its movies. After
            // StartBlocked returns, the result is read back by type, and the same type test
            // chooses music or movies.
            var job = new Job(ExecuteGetAllMoviesOrMusics);
            job.Store.Add(SelectedLibraryItem);
            job.StartBlocked();
            if (LibraryItemType.IsMusicItem(SelectedLibraryItem.Type))
            {
                SetMusicResults(job.Store.GetObject<IEnumerable<Music>>());
                UpdateDuration();
            }
            else
            {
                SetMovieResults(job.Store.GetObject<IEnumerable<Movie>>());
            }
        }

        private static void ExecuteGetAllMoviesOrMusics(Job obj)
        {
            var selectedLibraryItem = obj.Store.GetObject<LibraryItem>();
            // Static, so the job works only with what it finds in its own store.
            if (LibraryItemType.IsMusicItem(selectedLibraryItem.Type))
            {
                obj.Store.Add(selectedLibraryItem.GetAllMusic());
            }
            else
            {
                obj.Store.Add(selectedLibraryItem.GetAllMovies());
            }
        }

        public void Play(Music music)
        {
            // Choosing the track that is already playing does nothing, so it is not scored twice.
            if (PlayingMusic == music)
            {
                return;
            }

            // PlayingMusic must be assigned before IsPlaying. The IsPlaying handler starts the
            // player only when a track is already set.
            PlayingMusic = music;
            // Each started track adds 0.5 to the profile's score for it.
            DatabaseManager.Instance.AdvanceScore(SelectedProfile, PlayingMusic, 0.5D);
            IsPlaying = true;

        }

        public void AddFolderInBackground(string folderPath)
        {
            // Collects supported files under the folder and all its subfolders, then adds them as
            // one batch.
            AddFilesInBackground(CollectFileNames(folderPath));
        }

        [Import]
        StatusMessageService StatusMessageService { get; set; }

        private IEnumerable<string> CollectFileNames(string folderPath)
        {
            StatusMessageService.SetStatusMessage("Searching folder for musics and movies");
            List<string> files = new List<string>();
            // The recursive scan runs inside a job that fills the captured list, and the list is
            // returned after StartBlocked returns.
            var job = new Job(j => AddFolderRecursively(folderPath, files));
            job.StartBlocked();
            return files;
        }

        private static void AddFolderRecursively(string folderPath, List<string> files)
        {
            // Depth-first: this folder's files first, then each subfolder in turn. With
            // Directory.GetFiles, a pattern with a three-letter extension such as *.mp3 also
            // matches longer extensions that begin with those letters.
            files.AddRange(Directory.GetFiles(folderPath, "*.mp3"));
            files.AddRange(Directory.GetFiles(folderPath, "*.wma"));
            foreach (var ext in Utility.SupportedMovieFileExtension)
			    files.AddRange(Directory.GetFiles(folderPath, "*" + ext));
            foreach (var subFolder in Directory.GetDirectories(folderPath))
            {
                AddFolderRecursively(subFolder, files);
            }
        }

        public void SelectMusicDJ(string djName)
        {
            // Picks the first DJ whose Name matches exactly, or null when none does.
            SelectedMusicDJ = MusicDjs.FirstOrDefault((d) => d.Name == djName);
        }

        public void StartMusicDJ(Music playingMusic)
        {
            // Does nothing unless both a track and a DJ are present.
            if (playingMusic == null || SelectedMusicDJ == null)
            {
                return;
            }
            SelectedMusicDJ.Initialize(playingMusic);
        }

        public void SelectProfile(string profileName)
        {
            SelectedProfile = DatabaseManager.Instance.GetProfile(profileName);
        }

        /// <summary>
        /// Player position saved by PauseAndClose and restored by ResumeClosedMusic.
        /// </summary>
        public TimeSpan OldPosition { get; private set; }


        public bool IsPlaylistExists(string playlistTitle)
        {
            // The title match ignores case ordinally, so an existing playlist counts as a match
            // for a name that differs only in case.
            return Playlists.Any(
                    p => string.Compare(p.Title, playlistTitle, StringComparison.OrdinalIgnoreCase) == 0);
        }

        public LibraryItem CreatePlaylist(string playlistTitle)
        {
            LibraryItem playlist = DatabaseManager.Instance.CreatePlaylist(playlistTitle);
            Playlists.Add(playlist);

            return playlist;
        }

        public LibraryItem GetPlaylist(string playlistTitle)
        {
            // Unlike IsPlaylistExists, this uses string.Compare's default comparison, which is
            // case-sensitive.
            return Playlists.FirstOrDefault(p => string.Compare(p.Title, playlistTitle) == 0);
        }

        /// <summary>
        /// Counterpart of PauseAndClose: reloads the track's file, restores the saved position and
        /// resumes only if IsPlaying is still true, which PauseAndClose leaves unchanged.
        /// </summary>
        public void ResumeClosedMusic()
        {
            if (PlayingMusic != null)
            {
                MusicPlayer.Source = GetPlayingMusicUri(PlayingMusic.FullPath);
                MusicPlayer.Position = OldPosition;

                if (IsPlaying)
                {
                    MusicPlayer.Play();
                }
            }
        }

        public void PauseAndClose()
        {
            // Stores the last position the timer reported, then stops and closes the player;
            // PlayingMusic and IsPlaying stay as they were.
            OldPosition = Position;
            MusicPlayer.Stop();
            MusicPlayer.Close();
        }

        public void UpdateMovie(Movie movie, JObject jsonObject)
        {
            // When the database returns a different movie object, it takes the old one's place in
            // ResultMovies at the same Index, and the old entry is removed from the unfiltered
            // list.
            Movie updatedMovie = DatabaseManager.Instance.UpdateMovie(movie, jsonObject);
            if (!movie.Equals(updatedMovie))
            {
                var currentMovie = ResultMovies.FirstOrDefault(m => m.Equals(movie));
                if (currentMovie != null)
                {
                    updatedMovie.Index = currentMovie.Index;

                    ResultMovies.Remove(movie);
                    InsertMovieToCurrentResult(updatedMovie);
                    var newOriginalResultMovies = _originalResultMovies.ToList();
                    newOriginalResultMovies.Remove(currentMovie);
                    _originalResultMovies = newOriginalResultMovies;
                }
            }
        }

        private void InsertMovieToCurrentResult(Movie newMovie)
        {
            // Index is 1-based while Insert is 0-based, so a movie with Index 3 goes to position
            // 2.
            ResultMovies.Insert(newMovie.Index - 1, newMovie);
        }

        public void SelectYear(long year)
        {
            // Selecting the year item loads its results through the property callback.
            SelectedLibraryItem = DatabaseManager.Instance.GetYearLibraryItem(year);
        }

        private void Play(Movie movie, string fileToPlay)
        {
            // The play count is recorded before the movie is handed to SystemHelper to play.
            DatabaseManager.Instance.IncrementPlayCount(movie, SelectedProfile);
            SystemHelper.PlayMovie(fileToPlay);
        }

        /// <summary>
        /// If the file is missing, asks whether to browse for it; a chosen file has its location
        /// stored and is returned through fileToPlay. Cancelling either prompt returns false, and
        /// an existing file returns true with the path unchanged.
        /// </summary>
        private static bool VerifyFileLocation(Movie movie, ref string fileToPlay)
        {
            bool result = true;
            if (String.IsNullOrEmpty(fileToPlay) || !File.Exists(fileToPlay))
            {
                if (MessageBox.Show(string.Format("Movie {0} not found. Press Ok to browse the movie?", movie.Title),
                                    "File not found",
                                    MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    OpenFileDialog dialog = new OpenFileDialog
                    {
                        Filter = @"Movie Files (*.avi,*.mkv,*.flv,*.mp4,*.wmv,*.vob, *.rm, *.mpg, *.mov, *.asx, *.asf, *.3gp, *.3g2)|*.avi;*.mkv;*.flv;*.mp4;*.wmv;*.vob; *.rm; *.mpg; *.mov; *.asx; *.asf; *.3gp; *.3g2",
                        Multiselect = false
                    };
                    if (dialog.ShowDialog() == true)
                    {
                        DatabaseManager.Instance.UpdateMovieLocation(movie, dialog.FileName);
                        fileToPlay = dialog.FileName;
                    }
                    else
                    {
                        result = false;
                    }
                }
                else
                {
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Start-up sequence: applies the saved volume and mute to the player, converts an old
        /// library when the database reports an older version, selects the saved profile, loads the
        /// library and finally restores the saved DJ. The profile comes before LoadLibrary so
        /// titles and filtered results are built for it.
        /// </summary>
        public void InitializeDatabase()
        {
            MusicPlayer.Volume = RegistryHelper.Volume;
            MusicPlayer.IsMuted = RegistryHelper.IsMuted;
            if (!MediaAssistantSqliteDbEntities.IsUpdatedVersion)
            {
                Logger.Instance.Write("Executing ConvertOldVersionMusicLibrary");
                DatabaseManager.Instance.ConvertOldVersionMusicLibrary();
            }


            if (!String.IsNullOrEmpty(RegistryHelper.ProfileName))
                SelectProfile(RegistryHelper.ProfileName);

            LoadLibrary();

            // SingleOrDefault throws if more than one DJ has the saved name. With no match, the
            // "Smart" default from LoadLibrary stays.
            var savedMusicDj = MusicDjs.SingleOrDefault(m => m.Name == RegistryHelper.SelectedMusicDJ);
            if (savedMusicDj != null)
            {
                SelectedMusicDJ = savedMusicDj;
            }
        }

        public void Remove(IEnumerable<Music> musics)
        {
            // Removes the tracks from the database first, then from ResultMusics through one
            // SynchronizationContextHelper.Send call per track. The sequence is enumerated twice.
            DatabaseManager.Instance.Remove(musics);
            foreach (var music in musics)
            {
                SynchronizationContextHelper.Instance.Send(m => ResultMusics.Remove((Music)m), music);
            }
        }
    }
}
