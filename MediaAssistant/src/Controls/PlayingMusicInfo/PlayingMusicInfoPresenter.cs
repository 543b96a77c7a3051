/*
 * Presents the title and artist of the track being played, and whether the playback timeline is
 * shown. The constructor subscribes to the aggregated PlayingMusicEventArgs event, and each event
 * rewrites the three dependency properties the view binds to. A null track clears them. DataSource
 * is filled by MEF import.
 */
#region

using System;
using System.ComponentModel.Composition;
using System.Windows;
using MediaAssistant.Data;
using MediaAssistant.EventArguments;
using MefBasic;
using MefBasic.Commans;
using Microsoft.Practices.Composite.Events;

#endregion

namespace MediaAssistant.Controls.PlayingMusicInfo
{
    /// <summary>
    /// Exported as its own type and built by MEF through the importing constructor, which hands the
    /// view to the base class.
    /// </summary>
    [Export]
    public class PlayingMusicInfoPresenter : APresenter<IPlayingMusicInfoView>
    {
        #region Public Dependency Properties

        public static readonly DependencyProperty DataSourceProperty =
            DependencyProperty.Register("DataSource", typeof (LibraryDataSource), typeof (PlayingMusicInfoPresenter),
                                        new UIPropertyMetadata(null));

        /// <summary>
        /// Defaults to Hidden, so the timeline stays hidden until the first event carries a track.
        /// </summary>
        public static readonly DependencyProperty TimelineVisibilityProperty =
            DependencyProperty.Register("TimelineVisibility", typeof (Visibility), typeof (PlayingMusicInfoPresenter),
                                        new UIPropertyMetadata(Visibility.Hidden));

        public static readonly DependencyProperty PlayingMusicArtistProperty =
            DependencyProperty.Register("PlayingMusicArtist", typeof (String), typeof (PlayingMusicInfoPresenter),
                                        new UIPropertyMetadata(null));

        public static readonly DependencyProperty PlayingMusicTitleProperty =
            DependencyProperty.Register("PlayingMusicTitle", typeof (String), typeof (PlayingMusicInfoPresenter),
                                        new UIPropertyMetadata(null));

        #endregion

        #region Constructors & Initial Setup

        [ImportingConstructor]
        public PlayingMusicInfoPresenter(IPlayingMusicInfoView view, IEventAggregator eventAggregator)
            : base(view)
        {
            // The handler runs for each published event, including ones whose Music is null.
            eventAggregator.GetEvent<BaseEvent<PlayingMusicEventArgs>>().Subscribe(HandlePlayingMusicEvent);
        }

        private void HandlePlayingMusicEvent(PlayingMusicEventArgs obj)
        {
            if (obj.Music != null)
            {
                // Falls back to the file name when the title is null, empty or only spaces; for
                // example, a Title of " " shows FileName unchanged.
                PlayingMusicTitle = string.IsNullOrWhiteSpace(obj.Music.Title) ? obj.Music.FileName : obj.Music.Title;
                PlayingMusicArtist = obj.Music.Artist;
                TimelineVisibility = Visibility.Visible;
            }
            else
            {
                // A null track means nothing is playing: the text is cleared to empty strings
                // rather than null, and the timeline is hidden.
                PlayingMusicTitle = string.Empty;
                PlayingMusicArtist = string.Empty;
                TimelineVisibility = Visibility.Hidden;
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The import stores the composed LibraryDataSource in a dependency property so the view
        /// can bind to it.
        /// </summary>
        [Import]
        public LibraryDataSource DataSource
        {
            get { return (LibraryDataSource) GetValue(DataSourceProperty); }
            set { SetValue(DataSourceProperty, value); }
        }

        public Visibility TimelineVisibility
        {
            get { return (Visibility) GetValue(TimelineVisibilityProperty); }
            set { SetValue(TimelineVisibilityProperty, value); }
        }

        public String PlayingMusicArtist
        {
            get { return (String) GetValue(PlayingMusicArtistProperty); }
            set { SetValue(PlayingMusicArtistProperty, value); }
        }

        public String PlayingMusicTitle
        {
            get { return (String) GetValue(PlayingMusicTitleProperty); }
            set { SetValue(PlayingMusicTitleProperty, value); }
        }

        #endregion
    }
}
