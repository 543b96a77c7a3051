using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.ComponentModel.Composition;

using MediaAssistant.DAL;
using MediaAssistant.Helper;

using MefBasic;

namespace MediaAssistant.Management {
	[Export]
	public class MediaFileScanner : BackgroundScanner {
		List<string> ExistingFiles { get; set; }
		readonly object _existingFilesLock = new object();
		Queue<string> ScanFolderQueue { get; set; }

		public Dictionary<string, FileSystemWatcher> FileSystemWatchers { get; set; }

		public MediaFileScanner() {
			ExistingFiles = new List<string>();
			Name = "Media File Scanner";

			ScanFolderQueue = new Queue<string>();
			FileSystemWatchers = new Dictionary<string,FileSystemWatcher>();
		}

		/// <summary>
		/// Resets IsScanStarted so the next TryToScan runs again, and drops every watcher so a
		/// later scan can watch the same roots afresh.
		/// </summary>
		public override void Stop() {
			base.Stop();
			IsScanStarted = false;

			foreach(KeyValuePair<string, FileSystemWatcher> kv in FileSystemWatchers) {
				UnsubscribeEvents(kv.Value);
			}

			FileSystemWatchers.Clear();
		}

		/// <summary>
		/// The handler is detached before events are disabled and the watcher disposed, so no
		/// further HandleFileCreated calls come from it.
		/// </summary>
		void UnsubscribeEvents(FileSystemWatcher fileSystemWatcher) {
			fileSystemWatcher.Created -= HandleFileCreated;
			fileSystemWatcher.Changed -= HandleFileCreated;
			fileSystemWatcher.EnableRaisingEvents = false;
			fileSystemWatcher.Dispose();
		}

		public bool IsScanStarted { get; set; }

		/// <summary>
		/// IsScanStarted is set before anything else, so repeat calls do nothing until Stop. With
		/// "None" the method returns with the flag still set.
		/// </summary>
		protected override void TryToScan() {
			if(IsScanStarted) {
				return;
			}

			IsScanStarted = true;
			switch(RegistryHelper.ScanOption) {
				case "MyComputer":
					foreach(DriveInfo driveInfo in DriveInfo.GetDrives().Where(driveInfo => driveInfo.IsReady)) {
						Enqueue(driveInfo.RootDirectory.FullName);
					}
					break;
				case "MyDocument":
					Enqueue(Environment.GetFolderPath(Environment.SpecialFolder.Personal));
					Enqueue(Environment.GetFolderPath(Environment.SpecialFolder.MyMusic));
					Enqueue(Environment.GetFolderPath(Environment.SpecialFolder.MyVideos));
					break;
				case "SpecificFolder":
					QueueSpecificFolders();
					break;
				case "None":
					return;
			}

			// Imported names must be loaded before scanning so AddFile skips files already in the
			// library.
			GetExistingFiles();
			ScanQueuedFolder();

			SetStatusMessage("Ready");
		}

		/// <summary>
		/// Watching starts before the folder is queued, so files created while it is scanned are
		/// still reported. Watch ignores repeated paths and missing folders, but the queue does not.
		/// </summary>
		void Enqueue(string fullName) {
			Watch(fullName);
			ScanFolderQueue.Enqueue(fullName);
		}

		void Watch(string fullName) {
			if(FileSystemWatchers.ContainsKey(fullName) || !Directory.Exists(fullName)) {
				return;
			}

			FileSystemWatcher fileSystemWatcher = new FileSystemWatcher(fullName);
			SubscribeEvents(fileSystemWatcher);
			fileSystemWatcher.IncludeSubdirectories = true;
			fileSystemWatcher.EnableRaisingEvents = true;

			FileSystemWatchers.Add(fullName, fileSystemWatcher);
		}

		void SubscribeEvents(FileSystemWatcher watcher) {
			watcher.Created += HandleFileCreated;
			watcher.Changed += HandleFileCreated;
		}

		/// <summary>
		/// FileSystemWatcher raises this on a thread pool thread. A new or growing file is added
		/// directly, and a new folder is scanned with all its subfolders.
		/// </summary>
		void HandleFileCreated(object sender, FileSystemEventArgs e) {
			if(e.ChangeType != WatcherChangeTypes.Created && e.ChangeType != WatcherChangeTypes.Changed) {
				return;
			}

			if(File.Exists(e.FullPath)) {
				AddFile(e.FullPath);
			} else if(e.ChangeType == WatcherChangeTypes.Created && Directory.Exists(e.FullPath)) {
				Scan(e.FullPath);
			}
		}

		/// <summary>
		/// Folders not kept under watch are queued only until their first completed scan. Folders
		/// that no longer exist are skipped.
		/// </summary>
		private void QueueSpecificFolders() {
			foreach(ScannedDirectory scanDirectory in DatabaseManager.Instance.GetScanDirectories()) {
				if(!scanDirectory.KeepEye) {
					if(scanDirectory.LastScanned.HasValue) {
						continue;
					}
				}

				if(!Directory.Exists(scanDirectory.FullPath)) {
					continue;
				}

				Enqueue(scanDirectory.FullPath);
			}
		}

		void ScanQueuedFolder() {
			while(ScanFolderQueue.Count > 0) {
				string folderPath = ScanFolderQueue.Dequeue();
				if(!Directory.Exists(folderPath)) {
					continue;
				}

				// Only a scan that finished the whole tree without stopping or failing marks the
				// folder as scanned.
				if(Scan(folderPath)) {
					ScannedDirectory scanDirectory = DatabaseManager.Instance.GetScanDirectories().FirstOrDefault(d => d.FullPath == folderPath);
					if(scanDirectory != null) {
						DatabaseManager.Instance.MarkAsScanned(scanDirectory);
					}
				}

				if(ShallReturn()) {
					return;
				}

				PauseIfRequested();
			}
		}

		void GetExistingFiles() {
			// AddRange inserts items one by one, so the Contains check sees earlier items and
			// duplicate names from the database are dropped. The watchers' threads add to the same list.
			lock(_existingFilesLock) {
				ExistingFiles = new List<string>();
				ExistingFiles.AddRange(DatabaseManager.Instance.GetImportedFileNames().Where(f=>!ExistingFiles.Contains(f)));
			}
		}

		/// <summary>
		/// Depth-first. Any exception, such as a denied folder, returns false. A false from a
		/// subfolder skips its remaining siblings.
		/// </summary>
		bool Scan(string folderPath) {
			try {
				if(!Directory.Exists(folderPath)) {
					return false;
				}

				if(ShallReturn()) {
					return false;
				}
				PauseIfRequested();

				// With a three-letter extension, GetFiles also matches longer extensions that
				// start with it, for example ".mp3x".
				AddFiles(Directory.GetFiles(folderPath, "*.mp3"));
				if(ShallReturn()) {
					return false;
				}
				PauseIfRequested();

				AddFiles(Directory.GetFiles(folderPath, "*.wma"));

				foreach(string fileExtension in Utility.SupportedMovieFileExtension) {
					if(ShallReturn()) {
						return false;
					}
					PauseIfRequested();
					AddFiles(Directory.GetFiles(folderPath, "*" + fileExtension));
				}

				foreach(string subFolderPath in Directory.GetDirectories(folderPath)) {
					if(!Scan(subFolderPath)) {
						return false;
					}

					if(ShallReturn()) {
						return false;
					}

					PauseIfRequested();
				}
				return true;
			} catch(Exception) {
				return false;
			}
		}

		private void AddFiles(IEnumerable<string> files) {
			foreach(string fileName in files) {
				AddFile(fileName);

				if(ShallReturn()) {
					return;
				}
				PauseIfRequested();
			}
		}

		
		private void AddFile(string fileName) {
			// The path is recorded before any checks, so a file reported by both the scan and the
			// watcher is only examined once. The comparison is case-sensitive. The scanner and the
			// watchers' threads call this at the same time.
			lock(_existingFilesLock) {
				if(ExistingFiles.Contains(fileName)) {
					return;
				}

				ExistingFiles.Add(fileName);
			}

			if(Utility.IsMusicFile(fileName)) {
				if(!DatabaseManager.Instance.IsMusicFileAdded(fileName)) {
					SetStatusMessage(string.Format("Adding music file {0}", fileName));
					DatabaseManager.Instance.AddMusicFile(fileName);
				}
			} else if(Utility.IsMovieFile(fileName)) {
				FileInfo fileInfo = new FileInfo(fileName);
				// Movies smaller than 100 MB are not added; one still being copied is looked at again as
				// it grows.
				if(fileInfo.Length < Utility.MinMovieFileSize) {
					lock(_existingFilesLock) {
						ExistingFiles.Remove(fileName);
					}
					return;
				}
				if(!DatabaseManager.Instance.IsMovieFileAdded(fileName)) {
					SetStatusMessage(string.Format("Adding movie file {0}", fileName));
					DatabaseManager.Instance.AddMovieFile(fileName);

					// Titles are refreshed with the current drive filter and profile right after
					// each new movie.
					DatabaseManager.Instance.UpdateNewMovieTitle(
						DataSource.Value.ShowDrivesMoviesOnly, 
						DataSource.Value.SelectedProfile);

					DatabaseManager.Instance.UpdateProcessingTitle(
						DataSource.Value.ShowDrivesMoviesOnly);
				}
			}
		}
	}
}
