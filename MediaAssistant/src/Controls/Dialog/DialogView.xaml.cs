using System.ComponentModel.Composition;
using System.Windows;
using MefBasic;

namespace MediaAssistant.Controls.Dialog
{
    /// <summary>
    /// The window DialogPresenter shows its content presenter in; non-shared like the presenter.
    /// </summary>
    [Export(typeof(IDialogView))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class DialogView : Window, IDialogView
    {
        public DialogView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Owned by the main window once it exists; dialogs shown during the start have no owner.
        /// </summary>
        public void ShowModal()
        {
            if (Application.Current.MainWindow is IMainWindow)
            {
                Owner = Application.Current.MainWindow;
            }
            ShowDialog();
        }
    }
}
