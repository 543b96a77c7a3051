using System.ComponentModel.Composition;
using System.Windows;
using MediaAssistant.Helper;
using MefBasic.Commans;
using MefBasic.Data;

namespace MediaAssistant.Management
{
    /// <summary>
    /// Shows the music or the movie results in the middle panel. The choice is kept in RegistryHelper.LastResultType,
    /// which also gives the view shown at start.
    /// </summary>
    [Export]
    public class LibraryManager : DependencyNotifyObject
    {
        private Visibility _musicViewVisibility;
        private Visibility _movieViewVisibility;

        public LibraryManager()
        {
            ChangeViewCommand = new DelegateCommand(ExecuteChangeView);
            ExecuteChangeView(RegistryHelper.LastResultType);
        }

        #region ChangeViewCommand Property

        public DelegateCommand ChangeViewCommand { get; set; }

        /// <summary>
        /// "Music" shows the music view; "Movie" shows the movie view.
        /// </summary>
        private void ExecuteChangeView(object obj)
        {
            var resultType = (string)obj;
            RegistryHelper.LastResultType = resultType;
            MusicViewVisibility = resultType == "Music" ? Visibility.Visible : Visibility.Collapsed;
            MovieViewVisibility = resultType == "Music" ? Visibility.Collapsed : Visibility.Visible;
        }

        #endregion

        public Visibility MusicViewVisibility
        {
            get { return _musicViewVisibility; }
            set { _musicViewVisibility = value; OnPropertyChanged("MusicViewVisibility"); }
        }

        public Visibility MovieViewVisibility
        {
            get { return _movieViewVisibility; }
            set { _movieViewVisibility = value; OnPropertyChanged("MovieViewVisibility"); }
        }

        public void RaiseCanExecuteChanged()
        {
            ChangeViewCommand.RaiseCanExecuteChanged();
        }
    }
}
