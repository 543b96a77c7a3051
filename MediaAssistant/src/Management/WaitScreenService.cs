/*
 * Lets callers drive the wait screen by handing show, hide and progress requests to
 * SynchronizationContextHelper.SendInBackground, which invokes the imported WaitScreenPresenter.
 * The service is exported both as IWaitScreenService and as itself, so either contract resolves
 * it.
 */
using System;
using System.ComponentModel.Composition;
using MefBasic.Helper;
using MediaAssistant.Controls.WaitScreen;
using MediaAssistant.DAL;

namespace MediaAssistant.Management
{
    [Export(typeof(IWaitScreenService))]
    [Export]
    public class WaitScreenService : IWaitScreenService
    {
        [Import]
        private WaitScreenPresenter WaitScreenPresenter { get; set; }
        
        public void Show()
        {
            SynchronizationContextHelper.Instance.SendInBackground(d => WaitScreenPresenter.Show());
        }

        public void Show(string message)
        {
            // The message travels as the state argument and is cast back inside the delegate.
            SynchronizationContextHelper.Instance.SendInBackground(d => WaitScreenPresenter.Show((string)d), message);
        }

        public void Show(int max, int value)
        {
            // The minimum is fixed at 0, so Show(10, 3) shows 3 on a 0 to 10 scale.
            SynchronizationContextHelper.Instance.SendInBackground(d => WaitScreenPresenter.Show(0, max, value));
        }

        public void Show(int value)
        {
            SynchronizationContextHelper.Instance.SendInBackground(d => WaitScreenPresenter.Show(value));
        }

        public void Hide()
        {
            SynchronizationContextHelper.Instance.SendInBackground(d => WaitScreenPresenter.Hide());
        }

        public void AdvanceProgress()
        {
            SynchronizationContextHelper.Instance.SendInBackground(AdvanceProgressAction);
        }

        public void Show(int minValue, int maxValue, int currentValue)
        {
            throw new NotImplementedException();
        }

        private void AdvanceProgressAction(object obj)
        {
            // Reads the presenter's current Maximum and Value and shows Value plus one, so 4 of 10
            // becomes 5 of 10.
            WaitScreenPresenter.Show(0, WaitScreenPresenter.Maximum, WaitScreenPresenter.Value+1);
        }
    }
}
