/*
 * Sets the status bar text from any caller by running the assignment through
 * SynchronizationContextHelper.Instance.Send, with the message passed as state.
 */
using System;
using System.ComponentModel.Composition;
using MediaAssistant.Controls.StatusMessageBar;
using MefBasic.Helper;

namespace MediaAssistant.Management
{
    [Export]
    public class StatusMessageService
    {
        /// <summary>
        /// Lazy defers creating the status bar presenter until the first message is set.
        /// </summary>
        [Import]
        private Lazy<StatusMessageBarPresenter> StatusMessageBar { get; set; }

        public void SetStatusMessage(string message)
        {
            SynchronizationContextHelper.Instance.Send(d => { StatusMessageBar.Value.Message = (string) d; }, message);
        }
    }
}
