/*
 * Builds the player bar's commands in the constructor. Each command reads DataSource only when it
 * runs, so it acts on whichever DJ is selected at that moment. The preferences command opens the
 * Smart DJ presenter in the shared dialog.
 */
using System.ComponentModel.Composition;
using System.Windows;
using MediaAssistant.Controls.Dialog;
using MediaAssistant.Controls.SmartDJPreferance;
using MediaAssistant.Data;
using MefBasic;
using MefBasic.Commans;

namespace MediaAssistant.Controls.PlayerControl
{
    /// <summary>
    /// Play and pause, volume and mute bind straight to DataSource; next, previous and the DJ
    /// choice go through the selected DJ.
    /// </summary>
    [Export]
    public class PlayerControlPresenter : APresenter<IPlayerControlView>
    {
        public static readonly DependencyProperty DataSourceProperty =
            DependencyProperty.Register("DataSource", typeof(LibraryDataSource), typeof(PlayerControlPresenter),
                                        new UIPropertyMetadata(null));

        [ImportingConstructor]
        public PlayerControlPresenter(IPlayerControlView view)
            : base(view)
        {
            // DataSource is a property import that is set after the constructor has run, which is
            // why these lambdas read it when they run rather than capturing it here.
            NextCommand = new DelegateCommand(o => DataSource.SelectedMusicDJ.Next());
            PreviousCommand = new DelegateCommand(o => DataSource.SelectedMusicDJ.Previous());
            // The parameter is the DJ's name as a string; a value of any other type throws on the
            // cast.
            SelectMusicDJCommand = new DelegateCommand(o => DataSource.SelectMusicDJ((string)o));
            ShowSmartDJPreferanceCommand = new DelegateCommand(ExecuteShowSmartDJPreferance);
        }

        [Import]
        public LibraryDataSource DataSource
        {
            get { return (LibraryDataSource)GetValue(DataSourceProperty); }
            set { SetValue(DataSourceProperty, value); }
        }

        public DelegateCommand NextCommand { get; set; }

        public DelegateCommand PreviousCommand { get; set; }

        public DelegateCommand SelectMusicDJCommand { get; set; }

        public DelegateCommand ShowSmartDJPreferanceCommand { get; set; }
        private void ExecuteShowSmartDJPreferance(object obj)
        {
            // The dialog's result is ignored here, and a preferences presenter is resolved on each
            // click.
            Resolve<IDialogPresenter>().ShowDialog("Smart DJ Preferences", Resolve<SmartDJPreferancePresenter>());
        }
    }
}
