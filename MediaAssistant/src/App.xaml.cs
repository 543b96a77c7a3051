/*
 * Runs the app's startup and shutdown through the MefApplication hooks it overrides. A named mutex
 * keeps a second copy from starting, the splash screen reports each stage, and the database is
 * updated before the bootstrapper runs. Before the main window shows, services are resolved from
 * the bootstrapper's container, the library is loaded, a profile must be chosen, and the
 * background scanner starts. Exit code 1 marks an early shutdown (a second copy, or no profile
 * chosen), and OnExit then skips saving player settings. Unhandled dispatcher exceptions are sent
 * through the feedback presenter, and the app then shuts down.
 */
using System;
using System.Windows;
using MediaAssistant.Data;
using MediaAssistant.DAL.Helper;
using MediaAssistant.Helper;
using System.ComponentModel;
using System.Threading;
using MediaAssistant.Controls;
using MefBasic;
using MediaAssistant.Controls.SplashScreen;
using MediaAssistant.Properties;
using System.IO;
using MediaAssistant.MusicDJ;
using MediaAssistant.DAL;
using MediaAssistant.Management;
using MediaAssistant.Controls.ProfileSelector;
using MediaAssistant.Controls.StatusMessageBar;
using MediaAssistant.Controls.TopPanel;
using MediaAssistant.Controls.SendFeedback;

namespace MediaAssistant
{
    public partial class App : MefApplication
    {
        /// <summary>
        /// Held in a static property so the mutex stays referenced while the app runs. It is named
        /// after the executable's file name, so copies started from the same file name share it.
        /// </summary>
        public static Mutex Mutex { get; private set; }

        protected override MefBasicBootstrapper CreateBootstrapper()
        {
            return new MediaAssistantBootstrapper();
        }

        private static bool IsAlreadyRunning()
        {
            var executablePath = System.Reflection.Assembly.GetExecutingAssembly().Location;
            // Asks for initial ownership. If another process already holds the named mutex, this
            // process is not granted it, and WaitOne with a zero timeout returns false at once,
            // which means a copy is running.
            Mutex = new Mutex(true, Path.GetFileName(executablePath));
            return !Mutex.WaitOne(0, false);
        }

        private static void HandleException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // Reports the exception, then marks it handled so WPF does not raise its default
            // crash, and shuts the app down.
            Bootstrapper.Container.GetExportedValue<SendFeedbackPresenter>().SendException(e.Exception);
            e.Handled = true;
            Current.Shutdown();
        }

        protected override void OnBeforeRunningBootstrapper()
        {
            if (IsAlreadyRunning())
            {
                Logger.Instance.Write("Media Assistant is already running");
                MessageBox.Show("Media Assistant is already running");
                // Exit code 1 makes OnExit return before it saves player settings.
                Current.Shutdown(1);
                return;
            }
            Splasher.Show();
            // The handler is attached only after the single-instance check passes.
            DispatcherUnhandledException += HandleException;
            Splasher.SetMessage("Updating database");
            MediaAssistantSqliteDbEntities.UpdateDatabase();
        }

        protected override void OnBeforeShowingMainWindow()
        {
            Splasher.SetMessage("Loading database");
            Logger.Instance.Write("Resolving MainWindowPresenter");
            var mainWindowPresenter = Bootstrapper.Container.GetExportedValue<MainWindowPresenter>();
            mainWindowPresenter.Title = "Media Assistant";
            Logger.Instance.Write("Resolving LibraryDataSource");
            var libraryDataSource = Bootstrapper.Container.GetExportedValue<LibraryDataSource>();
            Logger.Instance.Write("Resolving InitializeDatabase");
            // The library is loaded before the profile prompt. The must-watch list and the titles
            // are updated only after a profile is chosen.
            libraryDataSource.InitializeDatabase();

            Splasher.SetMessage("Selecting profile");
            var profileSelectorPresenter = Bootstrapper.Container.GetExportedValue<ProfileSelectorPresenter>();
            // If no profile is picked, the app shuts down with exit code 1, so no services start
            // and OnExit skips saving settings.
            if (!profileSelectorPresenter.SelectProfile())
            {
                Current.Shutdown(1);
                return;
            }

            Logger.Instance.Write("UpdateIMDBMustWatchList");
            DatabaseManager.Instance.UpdateIMDBMustWatchList();
            libraryDataSource.UpdateTitles();
            Logger.Instance.Write("UpdateTitles");

            Splasher.SetMessage("Starting services");
            Bootstrapper.Container.GetExportedValue<BackgroundScannerManager>().Start();
            Bootstrapper.Container.GetExportedValue<StatusMessageService>().SetStatusMessage("Ready");
            Bootstrapper.Container.GetExportedValue<WaitScreenService>().Hide();
        }

        protected override void OnAfterShowingMainWindow()
        {
            Logger.Instance.Write("Main Window Launched Successfully");
            Splasher.Close();
        }

        protected override void OnMainWindowClosing(CancelEventArgs e)
        {
            Bootstrapper.Container.GetExportedValue<StatusMessageBarPresenter>().SetMessage(StringTable.StopingRrunningServicesMessage);
            Bootstrapper.Container.GetExportedValue<BackgroundScannerManager>().Stop();
            Bootstrapper.Container.GetExportedValue<StatusMessageBarPresenter>().SetMessage("Unmounting Media Drive");

            var topPanelPresenter = Bootstrapper.Container.GetExportedValue<TopPanelPresenter>();
            if (topPanelPresenter.IsNightVision)
            {
                topPanelPresenter.NightVisionWindow.Close();
            }
        }

        protected override IMainWindow CreateMainWindow()
        {
            return new MainWindow();
        }
        
        protected override void OnExit(ExitEventArgs e)
        {
            Logger.Instance.Write("OnExit");
            if (e.ApplicationExitCode == 1)
            {
                return;
            }
            var libraryDataSource = Bootstrapper.Container.GetExportedValue<LibraryDataSource>();
            // Saves volume, mute state and the selected DJ's name through RegistryHelper for the
            // next start.
            RegistryHelper.Volume = libraryDataSource.MusicPlayer.Volume;
            RegistryHelper.SelectedMusicDJ = libraryDataSource.SelectedMusicDJ.Name;
            RegistryHelper.IsMuted = libraryDataSource.MusicPlayer.IsMuted;
            
            base.OnExit(e);
            Logger.Instance.Write("--------------------------Exit Application------------------------");

        }
    }
}
