/*
 * Shows a small borderless wait window over the main window and hides it after a short delay, with
 * optional progress text and an initiator that can claim the screen. Show(string, bool) queues
 * ShowWaitScreenHandler on the application dispatcher and pumps events until the view has loaded;
 * Hide starts a 300 ms timer whose handler marshals HideWaitScreenHandler back to the dispatcher,
 * so a Show arriving within that time cancels the hide. _isShown, set and cleared only by those
 * two handlers, decides whether a Show updates text or opens the window. When DisableParent is
 * set, showing and hiding publish ShellDisabledChangedEventArgs through the event aggregator.
 */
using System;
using System.ComponentModel.Composition;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using MefBasic;
using MefBasic.Commans;
using Microsoft.Practices.Composite.Events;
using Timer = System.Timers.Timer;

// ReSharper disable CheckNamespace

namespace MediaAssistant.Controls.WaitScreen
{
    using MefBasic.Extensions;

    [Export]
    public class WaitScreenPresenter : APresenter<SmallWaitScreenView>
    {
        public static readonly DependencyProperty MessageProperty = DependencyProperty.Register("Message", typeof(string), typeof(WaitScreenPresenter));

        public static readonly DependencyProperty ProgressBarVisibilityProperty =
            DependencyProperty.Register("ProgressBarVisibility", typeof(Visibility), typeof(WaitScreenPresenter), new UIPropertyMetadata(Visibility.Collapsed));

        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register("Maximum", typeof(int), typeof(WaitScreenPresenter), new UIPropertyMetadata(0));
        public static readonly DependencyProperty MinimumProperty = 
            DependencyProperty.Register("Minimum", typeof(int), typeof(WaitScreenPresenter), new UIPropertyMetadata(0));
        public static readonly DependencyProperty ValueProperty = 
            DependencyProperty.Register("Value", typeof(int), typeof(WaitScreenPresenter), new UIPropertyMetadata(0));

        /// <summary>
        /// Null when there is no WPF application; then Show and the hide timer queue nothing, so no
        /// window appears.
        /// </summary>
        private readonly Dispatcher _dispatcher;
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, hence the hop to _dispatcher
        /// in HideTimerElapsed.
        /// </summary>
        private readonly Timer _hideTimer;
        /// <summary>
        /// Set on the view's first Loaded event and never cleared; Block spins until it is true.
        /// </summary>
        private bool _isLoaded;
        private bool _isShown;
        private Window _waitScreenWindow;

        [ImportingConstructor]
        public WaitScreenPresenter(SmallWaitScreenView view) : base(view)
        {
            if (Application.Current != null)
            {
                _dispatcher = Application.Current.Dispatcher;
            }

            _hideTimer = new Timer();
            _hideTimer.Elapsed += HideTimerElapsed;
            _hideTimer.Interval = 300;
            _hideTimer.Enabled = false;
            Enabled = true;

            view.Loaded += WaitScreenPresenterLoaded;
        }

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        public Visibility ProgressBarVisibility
        {
            get { return (Visibility)GetValue(ProgressBarVisibilityProperty); }
            set { SetValue(ProgressBarVisibilityProperty, value); }
        }

        public int Maximum
        {
            get { return (int)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public int Minimum
        {
            get { return (int)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public int Value
        {
            get { return (int)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        protected Window WaitScreenWindow
        {
            get
            {
                // The view is first detached from any earlier window, since WPF lets an element be
                // the content of only one parent at a time.
                if (_waitScreenWindow == null)
                {
                    // if view has a parent
                    // remove view from parent
                    if (View.Parent != null)
                    {
                        ((Window)View.Parent).Content = null;
                    }

                    _waitScreenWindow = new Window
                    {
                        AllowsTransparency = true,
                        Content = View,
                        WindowStyle = WindowStyle.None,
                        ShowInTaskbar = false,
                        Background = new SolidColorBrush(Colors.Transparent),
                        Padding = new Thickness(0),
                        Margin = new Thickness(0),
                        WindowState = WindowState.Normal,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner,
                        SizeToContent = SizeToContent.WidthAndHeight
                    };
                }
                return _waitScreenWindow;
            }
        }

        public bool Enabled { get; set; }
        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }
        public bool DisableParent { get; set; }
        public object Initiator { get; set; }

        private void WaitScreenPresenterLoaded(object sender, RoutedEventArgs e)
        {
            _isLoaded = true;
        }

        public void HideNow()
        {
            HideWaitScreenHandler();
        }

        private void HideTimerElapsed(object sender, ElapsedEventArgs e)
        {
            _hideTimer.Stop();
            if (_dispatcher != null)
            {
                _dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(HideWaitScreenHandler));
            }
        }

        private void HideWaitScreenHandler()
        {
            // if view has a parent
            // remove view from parent
            if (View.Parent != null)
            {
                ((Window)View.Parent).Content = null;
            }
            _isShown = false;
            WaitScreenWindow.Close();
            // DisableParent still holds the value from the Show that opened the window unless
            // changed in between, so the shell is re-enabled only if that show disabled it.
            if (DisableParent && Application.Current != null && Application.Current.MainWindow != null)
            {
                PublishShellDisabledChanged(false);
                Application.Current.MainWindow.Focus();
            }
            // Cleared so the next show builds a new window, because a closed Window cannot be
            // shown again.
            _waitScreenWindow = null;
        }

        public bool Show()
        {
            ProgressBarVisibility = Visibility.Collapsed;
            return Show("Please Wait...", true);
        }

        public bool Show(string message)
        {
            ProgressBarVisibility = Visibility.Collapsed;
            return Show(message, true);
        }

        public bool Show(int minimum, int maximum, int value)
        {
            Minimum = minimum;
            Maximum = maximum;
            Value = value;
            ProgressBarVisibility = Visibility.Visible;
            // The message reads as value of range size; e.g. minimum 10, maximum 50, value 15
            // gives "15 of 40".
            return Show(GetProgressMessage(), true);
        }

        public bool Show(int value)
        {
            // Keeps the range of the last three-argument call and only moves the value.
            Value = value;
            ProgressBarVisibility = Visibility.Visible;
            return Show(GetProgressMessage(), true);
        }

        private string GetProgressMessage()
        {
            return string.Format("{0} of {1}", Value, Maximum - Minimum);
        }

        private void ShowWaitScreenHandler()
        {
            // A second queued show, or one made while the screen is up, only cancels any pending
            // hide.
            if (_isShown)
            {
                _hideTimer.Stop();
                return;
            }
            _isShown = true;

            // The window gets the main window as owner only when that implements IMainWindow;
            // otherwise it stays unowned.
            if (Application.Current.MainWindow is IMainWindow)
            {
                WaitScreenWindow.Owner = Application.Current.MainWindow;
            }
            WaitScreenWindow.Show();
            if (DisableParent)
            {
                PublishShellDisabledChanged(true);
            }
        }

        private void PublishShellDisabledChanged(bool disabled)
        {
            EventAggregator.GetEvent<BaseEvent<ShellDisabledChangedEventArgs>>()
                .Publish(new ShellDisabledChangedEventArgs { Sender = this, Disabled = disabled });
        }

        public bool Hide()
        {
            if (!_isShown)
            {
                return false;
            }
            // A screen claimed through Show(object) ignores plain Hide calls; Hide(object) clears
            // Initiator before calling this.
            if (Initiator != null)
            {
                return false;
            }

            // The delay lets a Show arriving within 300 ms keep the window up instead of closing
            // and reopening it.
            _hideTimer.Start();
            return true;
        }

        public bool Show(string message, bool disableParent)
        {
            // The message is updated even when the screen is already shown, so visible text can
            // change. DisableParent keeps its earlier value, and a hide still pending is called off.
            Message = message;
            if (_isShown)
            {
                _hideTimer.Stop();
                return false;
            }
            DisableParent = disableParent;
            // When disabled or without a dispatcher nothing is queued, yet the call still returns
            // true after storing the message.
            if (Enabled && _dispatcher != null)
            {
                _dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(ShowWaitScreenHandler));
                Block(true);
            }
            return true;
        }

        private void Block(bool loaded)
        {
            if (Application.Current == null)
            {
                return;
            }
            // The do-while makes at least one DoEvents call and 5 ms sleep even when _isLoaded
            // already matches, which after the first load is every call.
            do
            {
                Application.Current.DoEvents();
                Thread.Sleep(5);
            } while (_isLoaded != loaded);
        }

        /// <summary>
        /// A string argument binds to Show(string) at compile time, so only non-string initiators
        /// reach this overload; a second initiator is refused while the first holds the screen.
        /// </summary>
        public bool Show(object initiator)
        {
            if (_isShown)
            {
                return false;
            }

            // if this is the first initiation, start showing the wait screen
            if (Initiator == null)
            {
                Initiator = initiator;
                return Show();
            }
            return false;
        }

        public bool Hide(object initiator)
        {
            // Equals, not reference identity, decides ownership, so an equal but distinct object
            // can release the screen.
            if (Initiator != null && Initiator.Equals(initiator))
            {
                Initiator = null;
                return Hide();
            }
            return false;
        }
    }
}
