/*
 * Dialog content that lets the user pick or type a playlist title and resolves it to a library
 * playlist when the dialog closes. When the imported LibraryDataSource arrives, the title is
 * pre-filled with the last selected playlist if it still exists, otherwise with the now-playing
 * playlist's title. On confirm, an existing playlist with that title is fetched or a new one is
 * created. It is exposed through Playlist, and its title is remembered in RegistryHelper for next
 * time.
 */
using System.ComponentModel.Composition;
using System.Windows;
using MefBasic;
using MediaAssistant.Controls.Dialog;
using MediaAssistant.DAL;
using MediaAssistant.Data;
using MediaAssistant.Helper;

namespace MediaAssistant.Controls.PlaylistSelector
{
    /// <summary>
    /// NonShared, so each import gets a fresh presenter, and Playlist starts unset.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class PlaylistSelectorPresenter : APresenter<PlaylistSelectorView>, IDialogContentPresenter
    {
        public static readonly DependencyProperty DataSourceProperty =
            DependencyProperty.Register("DataSource", typeof(LibraryDataSource), typeof(PlaylistSelectorPresenter),
                                        new UIPropertyMetadata(null, OnPropertyChanged));

        public static readonly DependencyProperty PlaylistTitleProperty =
            DependencyProperty.Register("PlaylistTitle", typeof(string), typeof(PlaylistSelectorPresenter),
                new UIPropertyMetadata(null));

        [ImportingConstructor]
        public PlaylistSelectorPresenter(PlaylistSelectorView view)
            : base(view)
        {
            
        }

        [Import]
        public LibraryDataSource DataSource
        {
            get { return (LibraryDataSource)GetValue(DataSourceProperty); }
            set { SetValue(DataSourceProperty, value); }
        }

        protected override void DoPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            switch (e.Property.Name)
            {
                // Runs when the imported DataSource is set, because the pre-fill needs it to check
                // whether the remembered playlist still exists.
                case "DataSource":
                    {
                        if (!string.IsNullOrWhiteSpace(RegistryHelper.LastSelectedPlaylist) &&
                            DataSource.IsPlaylistExists(RegistryHelper.LastSelectedPlaylist))
                        {
                            PlaylistTitle = RegistryHelper.LastSelectedPlaylist;
                        }
                        else
                        {
                            PlaylistTitle = DatabaseManager.Instance.GetNowPlayingPlaylist().Title;
                        }
                    }
                    break;
            }
        }

        public LibraryItem Playlist { get; set; }

        public bool OnClosing(DialogResult dialogResult)
        {
            if (dialogResult == DialogResult.Cancel)
            {
                return true;
            }

            // A blank or whitespace title returns false and leaves Playlist unchanged. Cancel
            // returns true earlier without touching it.
            if (string.IsNullOrWhiteSpace(PlaylistTitle))
            {
                return false;
            }
            Playlist = DataSource.IsPlaylistExists(PlaylistTitle) ? DataSource.GetPlaylist(PlaylistTitle) : DataSource.CreatePlaylist(PlaylistTitle);
            RegistryHelper.LastSelectedPlaylist = Playlist.Title;

            return true;
        }
        
        public string PlaylistTitle
        {
            get { return (string)GetValue(PlaylistTitleProperty); }
            set { SetValue(PlaylistTitleProperty, value); }
        }
    }
}
