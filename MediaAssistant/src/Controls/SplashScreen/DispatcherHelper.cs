/*
 * Lets the UI thread work through its pending dispatcher queue and then return, by running a
 * nested dispatcher frame that ends itself once Background-priority work is reached.
 */
using System;
using System.Security.Permissions;
using System.Windows.Threading;

namespace MediaAssistant.Controls.SplashScreen
{
    public static class DispatcherHelper
    {
        [SecurityPermissionAttribute(SecurityAction.Demand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        public static void DoEvents()
        {
            var frame = new DispatcherFrame();
            // ExitFrames is queued at Background priority, so queued work of higher priority, such
            // as input and rendering, runs before the frame stops.
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background,
                                                     new DispatcherOperationCallback(ExitFrames), frame);
            // PushFrame throws InvalidOperationException, for example while the dispatcher is
            // shutting down; the call then returns without pumping.
            try
            {
                Dispatcher.PushFrame(frame);
            }
            catch (InvalidOperationException)
            {
            }
        }

        private static object ExitFrames(object frame)
        {
            ((DispatcherFrame) frame).Continue = false;

            return null;
        }
    }
}
