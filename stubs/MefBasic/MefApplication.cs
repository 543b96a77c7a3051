// Stand-in for MefBasic's MefApplication (namespace MefBasic): the WPF application that runs the bootstrapper and
// shows the main window, with hooks for the steps in between.
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using MefBasic.Helper;

namespace MefBasic
{
    public interface IMainWindow
    {
    }

    public class MefApplication : Application
    {
        /// <summary>
        /// The bootstrapper that has run.
        /// </summary>
        public static MefBasicBootstrapper Bootstrapper
        {
            get { return MefBasicBootstrapper.Current; }
        }

        /// <summary>
        /// Each step runs only if the hooks before it did not shut the application down.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            SynchronizationContextHelper.Instance.Dispatcher = Dispatcher;
            OnBeforeRunningBootstrapper();
            if (IsShuttingDown())
            {
                return;
            }
            CreateBootstrapper().Run();
            OnBeforeShowingMainWindow();
            if (IsShuttingDown())
            {
                return;
            }
            var window = (Window) CreateMainWindow();
            MainWindow = window;
            window.Closing += (s, args) => OnMainWindowClosing(args);
            window.Show();
            OnAfterShowingMainWindow();
        }

        /// <summary>
        /// Shutdown only queues the shutdown; WPF keeps the request in its internal Application.IsShuttingDown.
        /// </summary>
        private static bool IsShuttingDown()
        {
            var property = typeof (Application).GetProperty("IsShuttingDown", BindingFlags.Static | BindingFlags.NonPublic);
            return (bool) property.GetValue(null, null);
        }

        protected virtual MefBasicBootstrapper CreateBootstrapper()
        {
            return new MefBasicBootstrapper();
        }

        protected virtual IMainWindow CreateMainWindow()
        {
            return Bootstrapper.Container.GetExportedValue<IMainWindow>();
        }

        protected virtual void OnBeforeRunningBootstrapper()
        {
        }

        protected virtual void OnBeforeShowingMainWindow()
        {
        }

        protected virtual void OnAfterShowingMainWindow()
        {
        }

        protected virtual void OnMainWindowClosing(CancelEventArgs e)
        {
        }
    }
}
