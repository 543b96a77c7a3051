/*
 * View contract for a dialog window that can be shown, closed, or cancelled while closing.
 */
using System.ComponentModel;
using MefBasic;

namespace MediaAssistant.Controls.Dialog {
    public interface IDialogView : IView {
        event CancelEventHandler Closing;
        bool? ShowDialog();
        void Close();
        void ShowModal();
    }
}
