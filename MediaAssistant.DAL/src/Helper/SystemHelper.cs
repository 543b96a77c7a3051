/*
 * Static helpers that wrap Windows shell and file-system calls. They open files or URLs through
 * Explorer or the shell, show a folder picker, and read the running assembly's version. They also
 * return per-user or machine-wide data folders named after ApplicationName, creating each folder
 * on first use.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using Microsoft.Win32;
using System.IO;
using Directory = System.IO.Directory;
using File = System.IO.File;
using System.Diagnostics;
using System.Windows.Forms;


namespace MediaAssistant.DAL.Helper
{
    public class SystemHelper
    {
        public const string ApplicationName = "Media Assistant";

        public static void LocateInWndowsExplorer(string fullPath)
        {
            // A missing file is ignored, so no Explorer window opens for a stale path.
            if (!File.Exists(fullPath)) return;

            // The /select switch highlights the file in its folder, and the quotes keep a path
            // with spaces as one argument.
            string args = string.Format("/select, \"{0}\"",fullPath);

            Process.Start("explorer.exe", args);
        }
        public static string GetVersion()
        {
            // This reads the assembly that contains this code, which is not necessarily the entry
            // executable.
            AssemblyName asmName = Assembly.GetExecutingAssembly().GetName();
            return asmName.Version.ToString();
        }

        public static string GetLocalApplicationData()
        {
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),ApplicationName);
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            return path;
        }

        public static string GetFolderPath(string initialFolder)
        {
            var dialog = new System.Windows.Forms.FolderBrowserDialog();
            if (!string.IsNullOrEmpty(initialFolder))
            {
               dialog.SelectedPath= initialFolder;
            }
            // The method returns the chosen folder, or null if the user cancels or closes the
            // dialog.
            DialogResult result = dialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                return dialog.SelectedPath;
            }
            else
            {
                return null;
            }

        }

        public static void PlayMovie(string fullPath)
        {
            if(!File.Exists(fullPath)) return;

            // Explorer opens the file with whatever program is associated with its type.
            Process.Start("explorer.exe", string.Format("\"{0}\"",fullPath));
        }

        public static void OpenUrl(string url)
        {
            Process.Start(url);
        }

        public static string GetAppDataLocation()
        {
            // This folder is shared by all users, unlike the per-user folder from
            // GetLocalApplicationData.
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), ApplicationName);
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }

            return folder;
        }
        public static void Start(string filename)
        {
            Process.Start(filename);
        }
        public static void StartAndWait(string filename)
        {
            Process process=Process.Start(filename);
            // Process.Start can return null when no new process is started, so the wait only
            // happens when a handle came back.
            if (process != null) process.WaitForExit();
        }

    }
}
