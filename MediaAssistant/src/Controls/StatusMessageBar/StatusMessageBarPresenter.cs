/*
 * Holds the status bar's text as a dependency property that the view binds to. SetMessage is the
 * method callers use to change it.
 */
using System.ComponentModel.Composition;
using System.Windows;
using MefBasic;

namespace MediaAssistant.Controls.StatusMessageBar
{
    [Export]
    public class StatusMessageBarPresenter : APresenter<StatusMessageBarView>
    {
        public static readonly DependencyProperty MessageProperty =
            DependencyProperty.Register("Message", typeof(string), typeof(StatusMessageBarPresenter));

        [ImportingConstructor]
        public StatusMessageBarPresenter(StatusMessageBarView view)
            : base(view)
        {
        }

        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        /// <summary>
        /// Only assigns Message, so setting the property directly has the same effect.
        /// </summary>
        public void SetMessage(string message)
        {
            Message = message;
        }
    }
}
