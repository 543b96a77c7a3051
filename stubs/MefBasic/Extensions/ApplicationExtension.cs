// Stand-in for MefBasic's ApplicationExtension (MefBasic.Extensions): DoEvents runs the dispatcher's pending work.
using System;
using System.Windows;
using System.Windows.Threading;

namespace MefBasic.Extensions
{
    public static class ApplicationExtension
    {
        public static void DoEvents(this Application application)
        {
            if (application != null)
            {
                DoDispatcherEvents(application.Dispatcher);
            }
        }

        /// <summary>
        /// Runs everything queued above Background priority; does nothing off the dispatcher's thread or while its
        /// processing is disabled.
        /// </summary>
        internal static void DoDispatcherEvents(Dispatcher dispatcher)
        {
            if (!dispatcher.CheckAccess())
            {
                return;
            }
            var frame = new DispatcherFrame();
            dispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(f =>
                {
                    ((DispatcherFrame) f).Continue = false;
                    return null;
                }), frame);
            try
            {
                Dispatcher.PushFrame(frame);
            }
            catch (InvalidOperationException)
            {
            }
        }
    }
}
