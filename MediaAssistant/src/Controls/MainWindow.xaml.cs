/*
 * The shell window. It takes MainWindowPresenter from the MEF container as its DataContext and
 * enables or disables itself on each shell-disabled event.
 */
using System.Windows;
using MefBasic;
using MefBasic.Commans;
using Microsoft.Practices.Composite.Events;

namespace MediaAssistant.Controls
{
    public partial class MainWindow : Window, IMainWindow
    {
        public MainWindow()
        {
            InitializeComponent();
            DataContext = MefApplication.Bootstrapper.Container.GetExportedValue<MainWindowPresenter>();
            // Subscribed in the constructor, so the window follows every change that comes after
            // it is created.
            MefApplication.Bootstrapper.Container.GetExportedValue<IEventAggregator>()
                .GetEvent<BaseEvent<ShellDisabledChangedEventArgs>>().Subscribe(ShellDisabledChanged);
        }

        /// <summary>
        /// Dialogs and the wait screen disable the shell while they are shown.
        /// </summary>
        private void ShellDisabledChanged(ShellDisabledChangedEventArgs e)
        {
            IsEnabled = !e.Disabled;
        }
    }
}
