/*
 * Gathers the shell's panels, as MEF property imports, into the one object the main window binds
 * to, together with a Title dependency property for the caption.
 */
using System.ComponentModel.Composition;
using System.Windows;
using MediaAssistant.Controls.BottomPanel;
using MediaAssistant.Controls.LeftPanel;
using MediaAssistant.Controls.MovieActionToolBar;
using MediaAssistant.Controls.MovieMiddlePanel;
using MediaAssistant.Controls.MusicMiddlePanel;
using MediaAssistant.Controls.PlayerControl;
using MediaAssistant.Controls.PlayingMusicInfo;
using MediaAssistant.Controls.StatusMessageBar;
using MediaAssistant.Controls.TopPanel;
using MediaAssistant.Data;
using MediaAssistant.Management;
using MefBasic.Data;

namespace MediaAssistant.Controls
{
    /// <summary>
    /// The main window's DataContext: its title and the panels it hosts.
    /// </summary>
    [Export]
    public class MainWindowPresenter : DependencyNotifyObject
    {
        /// <summary>
        /// Registered without metadata, so Title is null until something sets it.
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(MainWindowPresenter));

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        /// <summary>
        /// Each import is filled in by the container when it composes this presenter, so the panels
        /// are null before composition.
        /// </summary>
        [Import]
        public TopPanelPresenter TopPanel { get; set; }

        [Import]
        public LeftPanelPresenter LeftPanel { get; set; }

        [Import]
        public MusicMiddlePanelPresenter MusicMiddlePanel { get; set; }

        [Import]
        public MovieMiddlePanelPresenter MovieMiddlePanel { get; set; }

        /// <summary>
        /// This import is the view itself rather than a presenter, as is BottomPanel below.
        /// </summary>
        [Import]
        public MovieActionToolBarView MovieActionToolBar { get; set; }

        [Import]
        public PlayingMusicInfoPresenter PlayingMusicInfo { get; set; }

        [Import]
        public PlayerControlPresenter PlayerControl { get; set; }

        [Import]
        public StatusMessageBarPresenter StatusMessageBar { get; set; }

        [Import]
        public IBottomPanelView BottomPanel { get; set; }

        /// <summary>
        /// LibraryManager and DataSource are imported here as well, so the window's bindings can
        /// reach them through this object.
        /// </summary>
        [Import]
        public LibraryManager LibraryManager { get; set; }

        [Import]
        public LibraryDataSource DataSource { get; set; }
    }
}
