/*
 * Contract for a presenter that shows a titled dialog hosting a content presenter, with settable
 * Ok and Cancel captions.
 */
using MefBasic;

namespace MediaAssistant.Controls.Dialog {
    public interface IDialogPresenter : IPresenter<IDialogView> {
        DialogResult ShowDialog(string title, IDialogContentPresenter contentPresenter);
        string OkButtonCaption { get; set; }
        string CancelButtonCaption { get; set; }
        /// <summary>
        /// This overload returns no result; the flag says whether dialog buttons are shown.
        /// </summary>
        void ShowDialog(string title, IDialogContentPresenter contentPresenter, bool showDialogButtons);
    }
}
