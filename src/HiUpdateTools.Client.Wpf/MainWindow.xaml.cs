/*
 * Runs the updater window. On initialization it takes the single-instance mutex, reads the client
 * and server configs through UpdateChecker and shows the program's name and version, starting the
 * update at once when AutoUpdate is set. The update runs on a pool thread and downloads each
 * listed file, one at a time, as a ".deploy" archive into a folder named after the new version
 * beside the updater. Copy then moves that folder's content over the updater's folder. Success or
 * failure, the finally step releases the mutex, starts the program and shuts down, and every UI
 * change from the worker goes through RunOnUiThread.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows;
using Ionic.Zip;

namespace HiUpdateTools.Client.Wpf
{
    public partial class MainWindow
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        public UpdateChecker Checker { get; set; }

        public void RunOnUiThread(Action action)
        {
            // Dispatcher.Invoke is synchronous, so the worker thread waits until the action has
            // run on the UI thread.
            Dispatcher.Invoke(action);
        }

        private static bool IsInsideDirectory(string baseDir, string path)
        {
            // The appended separator keeps a sibling such as "C:\app2" from passing as inside
            // "C:\app", and the comparison ignores case; "C:\app\1.2\..\x" resolves to "C:\app\x"
            // and fails for base "C:\app\1.2".
            var root = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Recursively mirrors sourceDir into targetDir. Files whose path contains ".deploy" are
        /// extracted as zip archives into targetDir, other files are copied with overwrite, and
        /// each subdirectory recurses into the target subdirectory of the same name.
        /// </summary>
        private void Copy(string sourceDir, string targetDir)
        {
            if (!Directory.Exists(targetDir))
            {
                Directory.CreateDirectory(targetDir);
            }


            // Leftover "*.tmp" and "*.PendingOverwrite" files in the target are deleted first, and
            // any error in this cleanup is ignored.
            try
            {
                // Clean tmp Files in target dir
                Directory.GetFiles(targetDir, "*.tmp").ToList().ForEach(file => File.Delete(file));
                Directory.GetFiles(targetDir, "*.PendingOverwrite").ToList().ForEach(file => File.Delete(file));
            }
            catch (Exception)
            {}


            foreach (string file in Directory.GetFiles(sourceDir))
            {

                if (file.IndexOf(".deploy") > -1)
                {
                    using (ZipFile zip = ZipFile.Read(file))
                    {
                        // Every entry is checked before any is extracted, so an archive with an
                        // entry resolving outside targetDir throws before anything is written.
                        foreach (ZipEntry entry in zip)
                        {
                            if (!IsInsideDirectory(targetDir, Path.Combine(targetDir, entry.FileName)))
                            {
                                throw new InvalidDataException(string.Format("Invalid entry {0} in {1}", entry.FileName, Path.GetFileName(file)));
                            }
                        }

                        foreach (ZipEntry entry in zip)
                        {
                            entry.Extract(targetDir, ExtractExistingFileAction.OverwriteSilently);
                        }
                    }
                }
                else
                {
                    File.Copy(file, Path.Combine(targetDir, Path.GetFileName(file)), true);
                }
            }

            foreach (string directory in Directory.GetDirectories(sourceDir))
            {
                Copy(directory, Path.Combine(targetDir, Path.GetFileName(directory)));
            }
        }

        private void Window_Initialized(object sender, EventArgs e)
        {
            // WaitOne(0) tests the mutex without waiting; when another updater holds it, this one
            // exits at once.
            if (!App.AppMutex.WaitOne(0, false))
            {
                Application.Current.Shutdown();
                return;
            }

            // Args[0] is the client config path and Args[1] the running version, so both must be
            // present.
            Checker = new UpdateChecker(App.Args[0], new Version(App.Args[1]));
            Checker.Check();

            lbAplicationName.Content = Checker.ServerConfg.Name;
            lbVersion.Content        = Checker.ServerConfg.Version;

            if (Checker != null && Checker.ClientConfg.AutoUpdate)
            {
                biUpdate_Click(sender, null);
            }
        }

        private void biUpdate_Click(object sender, RoutedEventArgs e)
        {
            // When a process with the program's name is running, no update happens and the tail of
            // this method only starts the program.
            if (!Checker.IsProcessOpen(Checker.ServerConfg.Name))
            {
                biUpdate.Visibility   = Visibility.Hidden;
                btSkip.Visibility     = Visibility.Hidden;
                lbStatus.Visibility   = Visibility.Visible;
                pbStatus.Visibility   = Visibility.Visible;
                pbTotal.Visibility    = Visibility.Visible;

                var RootPath        = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
                var VersionPath     = RootPath + "\\" + Checker.ServerConfg.Version + "\\";

                if (Directory.Exists(VersionPath))
                {
                    Directory.Delete(VersionPath, true);
                }

                Directory.CreateDirectory(VersionPath);

                Checker.Downloader.DownloadProgressChanged += Downloader_DownloadProgressChanged;
                Checker.Downloader.DownloadFileCompleted   += Downloader_DownloadFileCompleted;

                // The total bar counts every listed file, because it advances before the skip and
                // unchanged-file checks.
                pbTotal.Maximum = Checker.ServerConfg.Files.Count;

                ThreadPool.QueueUserWorkItem(state =>
                {
                    Thread.Sleep(2000);
                    try
                    {

                        foreach (ServerConfigFile file in Checker.ServerConfg.Files)
                        {
                            RunOnUiThread(() =>
                            {
                                lbStatus.Content  = string.Format("Downloading {0} - {1}Kb", file.Name, file.Size / 1000);
                                pbTotal.Value    += 1;
                            });

                            if (file.Name == "\\ObvaNix.exe" || file.Name == "\\Ionic.Zip.Reduced.dll" || file.Name == "\\edtFTPnet.dll")
                                continue;

                            var uri = new Uri(string.Format("{0}://{1}/{2}{3}.deploy",
                                                            Checker.ClientConfg.ClientPathType,
                                                            Checker.ClientConfg.ClientPath.TrimEnd('/'),
                                                            Checker.ServerConfg.Version,
                                                            file.Name.Replace("\\", "/")
                                                           ));

                            // Rejects a name whose download target would resolve outside
                            // VersionPath, such as "\..\x".
                            if (!IsInsideDirectory(VersionPath, VersionPath + file.Name + ".deploy"))
                            {
                                throw new InvalidDataException(string.Format("Invalid file name {0}", file.Name));
                            }

                            var filePath = RootPath + file.Name;

                            // A file already in place with the same size and UTC last write time
                            // is not downloaded again.
                            if (File.Exists(filePath))
                            {
                                var info = new FileInfo(filePath);

                                if (info.Length == file.Size && info.LastWriteTimeUtc == file.Date)
                                    continue;
                            }

                            // A top-level name has its only backslash at index 0; "\lib\a.dll"
                            // gets "lib\" created under VersionPath first.
                            if (file.Name.LastIndexOf("\\") != 0)
                            {
                                Directory.CreateDirectory(VersionPath + file.Name.Substring(0, file.Name.LastIndexOf("\\") + 1));
                            }

                            // IsBusy is cleared by DownloadFileCompleted, and polling it every 25
                            // ms makes the downloads run one after another; an error recorded by
                            // that handler is rethrown to stop the loop.
                            IsBusy = true;
                            Checker.Downloader.DownloadFileAsync(uri, VersionPath + file.Name + ".deploy");

                            while (IsBusy)
                            {
                                Thread.Sleep(25);
                            }

                            if (DownloadError != null)
                            {
                                throw DownloadError;
                            }
                        }

                        RunOnUiThread(() =>
                        {
                            lbStatus.Content  = "Prepare run application...";
                            pbTotal.Visibility = Visibility.Hidden;
                        });

                        // Copy runs only after every download has finished, and the version folder
                        // is removed afterwards.
                        Copy(VersionPath, RootPath);
                        Directory.Delete(VersionPath, true);

                        RunOnUiThread(() =>
                        {
                            lbStatus.Content = "Runnnig application...";
                        });
                    }
                    catch (Exception ex)
                    {
                        // The dialog is modal and invoked synchronously, so the finally block
                        // waits until the user closes it.
                        RunOnUiThread(() => new ErrorWindow { Error = ex }.ShowDialog());
                    }
                    finally
                    {
                        RunOnUiThread(() =>
                        {
                            // A mutex must be released by the thread that acquired it, which was
                            // the UI thread in Window_Initialized.
                            App.AppMutex.ReleaseMutex();
                            Checker.RunApplication();
                            Application.Current.Shutdown();
                        });
                    }
                });

                return;
            }

            App.AppMutex.ReleaseMutex();
            Checker.RunApplication();
            Application.Current.Shutdown();
        }

        public bool IsBusy { get; set; }
        public Exception DownloadError { get; set; }
        /// <summary>
        /// Runs when a download ends, whether it succeeded or not, and the worker loop reads both
        /// values it sets.
        /// </summary>
        void Downloader_DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            DownloadError = e.Error;
            IsBusy = false;
        }

        void Downloader_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // ProgressPercentage covers only the current file, from 0 to 100.
            RunOnUiThread(()=>pbStatus.Value = e.ProgressPercentage);
        }

        private void btSkip_Click(object sender, RoutedEventArgs e)
        {
            Checker.RunApplication();
            Application.Current.Shutdown();
        }
    }
}
