/*
 * Keeps one splash window in a static field: Show creates a SplashScreen window only when none is
 * held, and Close closes it, disposes it if possible and forgets it, so a later Show builds a
 * fresh one. Messages and the busy icon go to MessageListener.Instance, whether or not a window is
 * open.
 */
using System;
using System.Windows;
using MediaAssistant.Properties;

namespace MediaAssistant.Controls.SplashScreen
{
    /// <summary>
    /// This class manages the splash screen.
    /// </summary>
    public static class Splasher
    {
        private static Window mSplash;

        /// <summary>
        /// Assigning a window beforehand makes Show display that one instead of creating a
        /// SplashScreen.
        /// </summary>
        public static Window Splash
        {
            get
            {
                return mSplash;
            }
            set
            {
                mSplash = value;
            }
        }

        public static void Show()
        {
            if (Splash == null)
            {
                Splash = new SplashScreen();
            }

            // Show the splash screen
            if (mSplash != null)
            {
                mSplash.Show();
            }
        }

        public static void Close()
        {
            // Close the splash screen
            if (mSplash != null)
            {
                mSplash.Close();
                if (mSplash is IDisposable)
                {
                    (mSplash as IDisposable).Dispose();
                }
                mSplash = null;
            }
        }

        /// <summary>
        /// Sends the text message to the splash screen.
        /// </summary>
        /// <param name="message"></param>
        public static void SetMessage(string message)
        {
            MessageListener.Instance.ReceiveMessage(message);
        }

        public static void ShowBusy(bool show)
        {
            // false gives Hidden, not Collapsed, so the icon keeps its layout space.
            MessageListener.Instance.BusyIconVisibility = show ? Visibility.Visible : Visibility.Hidden;
        }
    }
}
