using System.Windows;

namespace MediaAssistant.Controls.SplashScreen
{
    /// <summary>
    /// What the splash screen shows; Splasher sends its messages here.
    /// </summary>
    public class MessageListener : DependencyObject
    {
        public static readonly DependencyProperty MessageProperty =
            DependencyProperty.Register("Message", typeof(string), typeof(MessageListener));

        public static readonly DependencyProperty BusyIconVisibilityProperty =
            DependencyProperty.Register("BusyIconVisibility", typeof(Visibility), typeof(MessageListener),
                                        new UIPropertyMetadata(Visibility.Visible));

        private static MessageListener _instance;

        public static MessageListener Instance
        {
            get { return _instance ?? (_instance = new MessageListener()); }
        }

        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        public Visibility BusyIconVisibility
        {
            get { return (Visibility)GetValue(BusyIconVisibilityProperty); }
            set { SetValue(BusyIconVisibilityProperty, value); }
        }

        /// <summary>
        /// The start runs on the UI thread, so the splash screen shows the message only once the
        /// pending dispatcher work has run.
        /// </summary>
        public void ReceiveMessage(string message)
        {
            Message = message;
            DispatcherHelper.DoEvents();
        }
    }
}
