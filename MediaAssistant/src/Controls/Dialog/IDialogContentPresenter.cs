using MefBasic;

namespace MediaAssistant.Controls.Dialog {
    /// <summary>
    /// Content shown inside a dialog; its OnClosing result is the hook for vetoing a close.
    /// </summary>
    public interface IDialogContentPresenter : IPresenter<IView> {
        /// <summary>
        /// Called when the dialog is being closed
        /// </summary>
        /// <param name="dialogResult">The result of the dialog</param>
        bool OnClosing(DialogResult dialogResult);
    }
}
