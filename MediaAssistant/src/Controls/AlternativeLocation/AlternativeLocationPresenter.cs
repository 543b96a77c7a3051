/*
 * Holds the movie whose alternative locations the dialog lists, and the two commands its items
 * bind to. ShowAlternativeLocations sets Movie before opening the dialog, so the view's bindings
 * already have the movie when it appears. Each command gets the clicked AlternativeLocation as its
 * parameter and hands it straight to DatabaseManager.
 */
using System.ComponentModel.Composition;
using System.Windows;
using MediaAssistant.Controls.Dialog;
using MediaAssistant.DAL;
using MefBasic;
using MefBasic.Commans;

namespace MediaAssistant.Controls.AlternativeLocation
{
    /// <summary>
    /// Lists the selected movie's alternative locations in the dialog. Making one the default or
    /// deleting one is saved at once, so the dialog only closes.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class AlternativeLocationPresenter : APresenter<AlternativeLocationView>, IDialogContentPresenter
    {
        public static readonly DependencyProperty MovieProperty =
            DependencyProperty.Register("Movie", typeof(Movie), typeof(AlternativeLocationPresenter),
                                        new UIPropertyMetadata(null));

        [ImportingConstructor]
        public AlternativeLocationPresenter(AlternativeLocationView view)
            : base(view)
        {
            MakeDefaultLocationCommand = new DelegateCommand(ExecuteMakeDefaultLocation);
            DeleteCommand = new DelegateCommand(ExecuteDelete);
        }

        public Movie Movie
        {
            get { return (Movie)GetValue(MovieProperty); }
            set { SetValue(MovieProperty, value); }
        }

        public DelegateCommand MakeDefaultLocationCommand { get; set; }
        private void ExecuteMakeDefaultLocation(object obj)
        {
            // Casts the command parameter, so anything other than an AlternativeLocation throws
            // InvalidCastException. Only its Location is passed on, together with Movie.
            DatabaseManager.Instance.MakeDefaultLocation(Movie, ((MediaAssistant.DAL.AlternativeLocation)obj).Location);
        }

        public DelegateCommand DeleteCommand { get; set; }
        private void ExecuteDelete(object obj)
        {
            // The same cast applies here. The whole entity is passed, not just its location.
            DatabaseManager.Instance.Delete((MediaAssistant.DAL.AlternativeLocation)obj);
        }

        public void ShowAlternativeLocations(Movie movie)
        {
            Movie = movie;
            Resolve<IDialogPresenter>().ShowDialog("Alternative Locations", this, false);
        }

        public bool OnClosing(DialogResult dialogResult)
        {
            // There is nothing to check or save on close, so every result lets the dialog close.
            return true;
        }
    }
}
