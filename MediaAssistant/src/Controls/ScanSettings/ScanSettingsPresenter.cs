/*
 * Backs the scan settings dialog with working copies of the settings. ShowScanSettings loads the
 * scan option from the registry and the folder list from the database, and the dialog's commands
 * change only these copies. On Ok the copies are written back and the scanner is stopped and
 * started again. Any other result discards the edits, because nothing is saved before the dialog
 * returns.
 */
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using MediaAssistant.Controls.Dialog;
using MediaAssistant.DAL;
using MediaAssistant.DAL.Helper;
using MediaAssistant.Helper;
using MediaAssistant.Management;
using MefBasic;
using MefBasic.Commans;
using Microsoft.Practices.Composite;

namespace MediaAssistant.Controls.ScanSettings
{
    /// <summary>
    /// Edits RegistryHelper.ScanOption and the specific folders; saving restarts the media file
    /// scanner so it scans with the new settings.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ScanSettingsPresenter : APresenter<ScanSettingsView>, IDialogContentPresenter
    {
        public static readonly DependencyProperty ScanOptionProperty =
            DependencyProperty.Register("ScanOption", typeof (string), typeof (ScanSettingsPresenter), new UIPropertyMetadata(null));

        [ImportingConstructor]
        public ScanSettingsPresenter(ScanSettingsView view)
            : base(view)
        {
            ScannedDirectories = new ObservableCollection<ScannedDirectory>();
            // The parameter is the option as a string, exactly as the view passes it.
            SelectScanOptionCommand = new DelegateCommand(o => ScanOption = (string) o);
            AddFolderCommand = new DelegateCommand(ExecuteAddFolder);
            // Removes the folder from the working list only; the database changes when the dialog
            // is saved with Ok.
            RemoveFolderCommand = new DelegateCommand(o => ScannedDirectories.Remove((ScannedDirectory) o));
        }

        [Import]
        private MediaFileScanner MediaFileScanner { get; set; }

        public string ScanOption
        {
            get { return (string) GetValue(ScanOptionProperty); }
            set { SetValue(ScanOptionProperty, value); }
        }

        public ObservableCollection<ScannedDirectory> ScannedDirectories { get; private set; }

        public DelegateCommand SelectScanOptionCommand { get; set; }
        public DelegateCommand AddFolderCommand { get; set; }
        public DelegateCommand RemoveFolderCommand { get; set; }

        private void ExecuteAddFolder(object obj)
        {
            // A null path adds nothing.
            var folderPath = SystemHelper.GetFolderPath(null);
            // Paths are compared as exact strings, so the same folder written in another case or
            // with a trailing slash is added again.
            if (folderPath != null && !ScannedDirectories.Any(d => d.FullPath == folderPath))
            {
                ScannedDirectories.Add(ScannedDirectory.CreateScannedDirectory(folderPath, true, false, true, false));
            }
        }

        public void ShowScanSettings()
        {
            ScanOption = RegistryHelper.ScanOption;
            // Cleared and reloaded so each showing starts from the saved list, not from earlier
            // edits that were never saved.
            ScannedDirectories.Clear();
            ScannedDirectories.AddRange(DatabaseManager.Instance.GetScanDirectories());
            if (Resolve<IDialogPresenter>().ShowDialog("Scan Settings", this) == DialogResult.Ok)
            {
                RegistryHelper.ScanOption = ScanOption;
                DatabaseManager.Instance.SaveScannedFolders(ScannedDirectories);
                // Stop comes first, then Start, so the scanner runs again with the option and
                // folders just saved.
                MediaFileScanner.Stop();
                MediaFileScanner.Start();
            }
        }

        #region IDialogContentPresenter Members

        public bool OnClosing(DialogResult dialogResult)
        {
            // Nothing to validate, so every result closes the dialog.
            return true;
        }

        #endregion
    }
}
