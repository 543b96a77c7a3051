// Stand-in for MefBasic's SynchronizationContextHelper (MefBasic.Helper): runs callbacks on the UI thread.
using System.Threading;
using System.Windows.Threading;

namespace MefBasic.Helper
{
    public class SynchronizationContextHelper
    {
        public static readonly SynchronizationContextHelper Instance = new SynchronizationContextHelper();

        /// <summary>
        /// The UI thread's dispatcher, set by MefApplication at startup; without it callbacks run inline.
        /// </summary>
        internal Dispatcher Dispatcher { get; set; }

        /// <summary>
        /// Runs the callback on the UI thread and waits for it.
        /// </summary>
        public void Send(SendOrPostCallback callback, object state = null)
        {
            if (Dispatcher == null || Dispatcher.CheckAccess())
            {
                callback(state);
                return;
            }
            Dispatcher.Invoke(callback, state);
        }

        /// <summary>
        /// Queues the callback on the UI thread and returns at once.
        /// </summary>
        public void SendInBackground(SendOrPostCallback callback, object state = null)
        {
            if (Dispatcher == null)
            {
                callback(state);
                return;
            }
            Dispatcher.BeginInvoke(callback, state);
        }
    }
}
