/*
 * Runs the start-up profile dialog. SelectProfile fills in the name and shows the dialog; on Ok it
 * creates the profile if needed, selects it in LibraryDataSource and writes the name back to the
 * registry. OnClosing keeps the dialog open while Ok is pressed with a blank name.
 */
using System.ComponentModel.Composition;
using System.Windows;
using MediaAssistant.Controls.Dialog;
using MediaAssistant.Controls.MessageBox;
using MediaAssistant.DAL;
using MediaAssistant.Data;
using MediaAssistant.Helper;
using MefBasic;

namespace MediaAssistant.Controls.ProfileSelector
{
    /// <summary>
    /// Asks at start for the profile to use: an existing one by its name, or a new one.
    /// </summary>
    [Export]
    public class ProfileSelectorPresenter : APresenter<ProfileSelectorView>, IDialogContentPresenter
    {
        public static readonly DependencyProperty ProfileNameProperty =
            DependencyProperty.Register("ProfileName", typeof(string), typeof(ProfileSelectorPresenter));

        [ImportingConstructor]
        public ProfileSelectorPresenter(ProfileSelectorView view)
            : base(view)
        {
        }

        [Import]
        private LibraryDataSource DataSource { get; set; }

        public string ProfileName
        {
            get { return (string)GetValue(ProfileNameProperty); }
            set { SetValue(ProfileNameProperty, value); }
        }

        /// <summary>
        /// Offers the last used name. Returns false when the user cancels.
        /// </summary>
        public bool SelectProfile()
        {
            ProfileName = RegistryHelper.ProfileName;
            if (Resolve<IDialogPresenter>().ShowDialog("Select Profile", this) != DialogResult.Ok)
                return false;

            // A name that has no profile yet becomes a new profile here, before the data source
            // selects it.
            if (!DatabaseManager.Instance.IsProfileExists(ProfileName))
                DatabaseManager.Instance.CreateProfile(ProfileName);
            DataSource.SelectProfile(ProfileName);
            // Saved only after the selection has been made, so a cancelled dialog leaves the
            // stored name unchanged.
            RegistryHelper.ProfileName = ProfileName;
            return true;
        }

        public bool OnClosing(DialogResult dialogResult)
        {
            // Only Ok is checked; Cancel closes even when the name is empty.
            if (dialogResult == DialogResult.Ok && string.IsNullOrWhiteSpace(ProfileName))
            {
                Resolve<MessageBoxPresenter>().Show("Profile name cannot be empty", "Error");
                // Returning false keeps the dialog open, so the user can enter a name.
                return false;
            }
            return true;
        }
    }
}
