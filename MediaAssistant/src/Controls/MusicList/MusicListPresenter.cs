/*
 * Drives the music list: the view supplies the current multi-selection and each command acts on
 * it, playing, removing from the library, copying files, editing tags, adding to a playlist, or
 * locating a file in Explorer. Slower work runs in a Job whose inputs are placed in job.Store
 * before it starts, with the wait screen shown meanwhile. Two aggregator events come in: a
 * playing-music change scrolls the list, and a selected-item action sets ProbabilityVisibility.
 * The imported LibraryDataSource holds the single SelectedMusic that play and Explorer use.
 */
using System.ComponentModel.Composition;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using MediaAssistant.Controls.Dialog;
using MediaAssistant.Controls.PlaylistSelector;
using MediaAssistant.Controls.TagEditor;
using MediaAssistant.Controls.WaitScreen;
using MediaAssistant.Data;
using MediaAssistant.EventArguments;
using MediaAssistant.DAL;
using MediaAssistant.DAL.Helper;
using MefBasic;
using MefBasic.Commans;
using MefBasic.Threading;
using Microsoft.Practices.Composite.Events;

namespace MediaAssistant.Controls.MusicList
{
    using MessageBox = System.Windows.MessageBox;

    [Export(typeof (MusicListPresenter))]
    public class MusicListPresenter : APresenter<IMusicListView>
    {
        /// <summary>
        /// Starts Collapsed; only HandlePerformSelectedItemActionEvent changes it.
        /// </summary>
        public static readonly DependencyProperty ProbabilityVisibilityProperty =
            DependencyProperty.Register("ProbabilityVisibility", typeof (Visibility), typeof (MusicListPresenter),
                                        new UIPropertyMetadata(Visibility.Collapsed));

        /// <summary>
        /// Backs DataSource as a dependency property, null until MEF fills the [Import] further
        /// down.
        /// </summary>
        public static readonly DependencyProperty DataSourceProperty = DependencyProperty.Register("DataSource",
                                                                                                    typeof (
                                                                                                        LibraryDataSource
                                                                                                        ),
                                                                                                    typeof (
                                                                                                        MusicListPresenter
                                                                                                        ),
                                                                                                    new UIPropertyMetadata
                                                                                                        (null));

        /// <summary>
        /// The aggregator is used only here, to subscribe the two handlers, and is not kept in a
        /// field.
        /// </summary>
        [ImportingConstructor]
        public MusicListPresenter(IMusicListView view, IEventAggregator eventAggregator) : base(view)
        {
            PlayCommand = new DelegateCommand(ExecutePlay);

            eventAggregator.GetEvent<BaseEvent<PerformSelectedItemActionEventArgs>>().Subscribe(
                HandlePerformSelectedItemActionEvent);

            eventAggregator.GetEvent<BaseEvent<PlayingMusicEventArgs>>().Subscribe(HandlePlayingMusicChanged);

            SelectedMusicChangedCommand = new DelegateCommand(ExecuteSelectedMusicChanged);
            AddToPlaylistCommand = new DelegateCommand(ExecuteAddToPlaylist);
            ShowInWindowsExplorerCommand = new DelegateCommand(ExecuteShowInWindowsExplorer);
            EditTagCommand = new DelegateCommand(ExecuteEditTag);
            CopyFileCommand = new DelegateCommand(ExecuteCopyFile);
            RemoveFromLibraryCommand = new DelegateCommand(ExecuteRemoveFromLibrary);
        }

        public DelegateCommand RemoveFromLibraryCommand { get; set; }

        /// <summary>
        /// Nothing happens unless the user answers Yes. The selection and DataSource go into the
        /// job's Store, and the job body reads them back from there. Hide is called right after
        /// StartBlocked returns, whereas ExecutePlay hides its wait screen from JobCompleted.
        /// </summary>
        private void ExecuteRemoveFromLibrary(object obj)
        {
            if (MessageBox.Show("Are you sure to remove selected music from library?", "Confirm Remove", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                var waitScreen = Resolve<WaitScreenPresenter>();
                waitScreen.Show();
                var job = new Job(j =>
                                      {
                                          j.Store.GetObject<LibraryDataSource>().Remove(
                                              j.Store.GetObjects<Music>());
                                      });
                job.Store.AddRange<Music>(View.GetSelectedMusics());
                job.Store.Add(DataSource);
                job.StartBlocked();
                waitScreen.Hide();
            }
        }

        public DelegateCommand CopyFileCommand { get; set; }

        private void ExecuteCopyFile(object obj)
        {
            // Full paths go on the clipboard as a file drop list, so a paste in Explorer copies
            // the files. An empty selection, which the clipboard refuses, copies nothing.
            var fileList = new System.Collections.Specialized.StringCollection();

            fileList.AddRange(View.GetSelectedMusics().Select(m => m.FullPath).ToArray());
            if (fileList.Count > 0)
                Clipboard.SetFileDropList(fileList);
        }

        public DelegateCommand EditTagCommand { get; set; }

        /// <summary>
        /// The whole multi-selection goes to the tag editor dialog, not just
        /// DataSource.SelectedMusic.
        /// </summary>
        private void ExecuteEditTag(object obj)
        {
            Resolve<TagEditorPresenter>().ShowDialog(View.GetSelectedMusics());
        }

        /// <summary>
        /// Scrolls the list so the music named in the event is visible.
        /// </summary>
        private void HandlePlayingMusicChanged(PlayingMusicEventArgs obj)
        {
            View.ScrollIntoView(obj.Music);
        }

        public DelegateCommand ShowInWindowsExplorerCommand { get; set; }

        private void ExecuteShowInWindowsExplorer(object obj)
        {
            // This uses DataSource.SelectedMusic, not the multi-selection. Without one it does nothing.
            if (DataSource.SelectedMusic != null)
                SystemHelper.LocateInWndowsExplorer(DataSource.SelectedMusic.FullPath);
        }

        public DelegateCommand AddToPlaylistCommand { get; set; }

        /// <summary>
        /// The selector is shown inside the generic dialog; the selection is added to the
        /// selector's Playlist only when the dialog closes with Ok.
        /// </summary>
        private void ExecuteAddToPlaylist(object obj)
        {
            var selector = Resolve<PlaylistSelectorPresenter>();
            if (Resolve<IDialogPresenter>().ShowDialog("Create or select playlist", selector) == DialogResult.Ok)
                DatabaseManager.Instance.AddToPlaylist(View.GetSelectedMusics(), selector.Playlist);
        }

        public DelegateCommand SelectedMusicChangedCommand { get; set; }

        /// <summary>
        /// Fed by the view's selection change; the cast throws InvalidCastException for a non-Music
        /// value, while null clears SelectedMusic.
        /// </summary>
        private void ExecuteSelectedMusicChanged(object obj)
        {
            DataSource.SelectedMusic = (Music) obj;
        }

        /// <summary>
        /// The comparison is exact and case-sensitive: an Id of "Now Playing" makes the
        /// probabilities Visible, while "now playing" or any other Id collapses them.
        /// </summary>
        private void HandlePerformSelectedItemActionEvent(PerformSelectedItemActionEventArgs obj)
        {
            ProbabilityVisibility = obj.Data.Id == "Now Playing" ? Visibility.Visible : Visibility.Collapsed;
        }

        public Visibility ProbabilityVisibility
        {
            get { return (Visibility) GetValue(ProbabilityVisibilityProperty); }
            set { SetValue(ProbabilityVisibilityProperty, value); }
        }

        public DelegateCommand PlayCommand { get; set; }

        /// <summary>
        /// With an empty selection nothing plays. Otherwise DataSource.SelectedMusic is played at
        /// once, and the follow-up runs in a job: the now-playing playlist is built from
        /// ResultMusics, the selection and the playing music, then the DJ starts from the selected
        /// music.
        /// </summary>
        private void ExecutePlay(object obj)
        {
            var selectedMusics = View.GetSelectedMusics();
            if (!selectedMusics.Any())
                return;

            DataSource.Play(DataSource.SelectedMusic);

            var waitScreenPresenter = Resolve<WaitScreenPresenter>();
            waitScreenPresenter.Show();

            // Read on this thread after the Play call and captured by the lambda, unlike the other
            // inputs, which travel through job.Store.
            var playingMusic = DataSource.PlayingMusic;

            var job = new Job(
                j =>
                    {
                        var dataSource = j.Store.GetObject<LibraryDataSource>();
                        var storedSelectedMusics = j.Store.GetObject<IEnumerable<Music>>();
                        var selectedMusic = j.Store.GetObject<Music>();

                        DatabaseManager.Instance.SetNowPlayingPlaylist(dataSource.ResultMusics, storedSelectedMusics,
                                                                       playingMusic);

                        dataSource.StartMusicDJ(selectedMusic);
                    });

            // These three entries are read back with GetObject inside the job, so they must be
            // added before Start.
            job.Store.Add(DataSource);
            job.Store.Add(selectedMusics);
            job.Store.Add(DataSource.SelectedMusic);

            // The wait screen stays up until the job reports completion, since no Hide follows
            // Start here.
            job.JobCompleted += (s, e) => waitScreenPresenter.Hide();

            job.Start();
        }

        /// <summary>
        /// Must be set by MEF before any command runs; the command handlers dereference it
        /// directly.
        /// </summary>
        [Import]
        public LibraryDataSource DataSource
        {
            get { return (LibraryDataSource) GetValue(DataSourceProperty); }
            set { SetValue(DataSourceProperty, value); }
        }

        /// <summary>
        /// A double-click goes through PlayCommand, so it obeys the same empty-selection rule as
        /// the play command.
        /// </summary>
        public void OnItemDoubleClicked(Music music)
        {
            PlayCommand.Execute(music);
        }
    }
}
