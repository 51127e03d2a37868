/*
 * Decides what each start of the program does. A first argument equal to one string-table entry
 * removes a stored registration and exits. One starting with another entry starts a process on a
 * string-table text followed by the chosen language. Any other start passes the arguments to
 * CommandLineProcessor and then either runs a console batch job or opens the main form, depending
 * on the stored licence. RecentItemsMenu keeps the recent-file, recent-folder and
 * recent-import-list drop-downs of the main form and their settings strings in step, newest first.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.IO;
using IOPath = System.IO.Path;
using System.Windows.Forms;
using System.Web;
using BatchEditOfficeProperties;
using Properties = BatchEditOfficeProperties.Properties;

namespace Core
{
    static class Program
    {
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool FreeConsole();
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool AttachConsole(int dwProcessId);

        /// <summary>
        /// Passing -1 to AttachConsole attaches to the parent process's console; 5 is the Win32
        /// access-denied error code checked after a failed attach.
        /// </summary>
        private const int ATTACH_PARENT_PROCESS = -1;
        private const int ERROR_ACCESS_DENIED = 5;
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool AllocConsole();

        /// <summary>
        /// Der Haupteinstiegspunkt für die Anwendung.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {           
            LicenseValidationDetails rDetails;

            // Both calls have to come before any window or control is created, including the
            // frmMain that ProcessArguments may construct.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            if (args != null && args.Length > 0 && args[0] == StringTable.ReadString(38665))
            {
                try
                {
                    // Reading the licence also stores a trial start if none exists yet.
                    LicenseValidationDetails pDetails = LicenseState.LoadSavedLicense();

                    if (pDetails.Registered)
                    {
                        try
                        {
                            // Unregister clears the three registration values; the two further
                            // deletes sit in separate try blocks, so one failure does not stop the
                            // other or the confirmation message.
                            bool prev = LicenseState.Handle.Unregister();

                            try
                            {
                                LicenseState.Handle.DeleteValue(StringTable.ReadString(32777));
                            }
                            catch (Exception)
                            { }

                            try
                            {
                                LicenseState.Handle.DeleteValue(StringTable.ReadString(32867));
                            }
                            catch (Exception)
                            { }

                            TextLinks.ShowMessage(StringTable.ReadString(38694));
                        }
                        catch (Exception ex)
                        {
                            // After logging, the finally block still exits with code 0, just as it
                            // does when nothing was registered.
                            TextLinks.Log(StringTable.ReadString(38729), ex);
                            return;
                        }
                    }
                }
                finally
                {
                    Environment.Exit(0);
                }

                return;
            }
            else
            {
                // The language is set up before the next branch, which reads
                // TextLinks.ChoosenLanguage.
                frmLanguage.SetLanguages();
                frmLanguage.SetLanguage();

                // Starts a process on the string-table text followed by the URL-encoded chosen
                // language, and returns without showing any form.
                if (args.Length > 0 && args[0].StartsWith(StringTable.ReadString(38794)))
                {
                    Process.Start(StringTable.ReadString(38815) + HttpUtility.UrlEncode(TextLinks.ChoosenLanguage));
                    return;
                }

                GlobalExceptionHandler.Register();

                // TextLinks keeps the arguments as given; ProcessArguments may later replace
                // AppState.Args with the contents of a response file.
                TextLinks.Args = args;

                // The returned success flag is not used; the mode comes from IsBatchMode below,
                // whose getter also sets AppState.IsBatch.
                CommandLineProcessor.ProcessArguments(args);

                if (CommandLineProcessor.IsBatchMode)
                {
                    // Output goes to the parent's console when attaching works; a new console is
                    // allocated only when the attach fails with access denied.
                    if (!AttachConsole(ATTACH_PARENT_PROCESS) && Marshal.GetLastWin32Error() == ERROR_ACCESS_DENIED)
                    {
                        AllocConsole();
                    }

                    CommandLineProcessor.RunBatch();
                    Environment.Exit(0);

                    return;
                }

                // Licence status is read only on the GUI path, after batch runs have exited above.
                rDetails = LicenseState.LoadSavedLicense();

                // Registered: an existing frmMain.Instance runs if it is not disposed, otherwise a
                // new frmMain runs; a disposed instance means no form runs and Main returns.
                if (rDetails.Registered)
                {                    
                    if (frmMain.Instance == null)
                    {
                        Application.Run(new frmMain());
                    }
                    else
                    {
                        if (!frmMain.Instance.IsDisposed)
                        {
                            Application.Run(frmMain.Instance);
                        }
                    }
                }
                else if (rDetails.RemainingDays >= 0) 
                {
                    // Trial still running (day 30 gives RemainingDays 0 and still counts): the
                    // purchase dialog is shown modally, its result is ignored, and the main form
                    // runs afterwards.
                    frmPurchase obj = (new frmPurchase(rDetails));
                    DialogResult result = obj.ShowDialog();

                    if (frmMain.Instance == null)
                    {
                        Application.Run(new frmMain());
                    }
                    else
                    {
                        if (!frmMain.Instance.IsDisposed)
                        {
                            Application.Run(frmMain.Instance);
                        }
                    }
                }
                else 
                {
                    // Trial over: only the purchase dialog is shown, and Main ends when it closes.
                    frmPurchase frmPurchase = (new frmPurchase(rDetails));
                    frmPurchase.ShowDialog();
                }
            }
        }
    }

    /// <summary>
    /// An exception type that carries only a message.
    /// </summary>
    internal class LicenseException : Exception
    {
        internal LicenseException(String message) : base(message) { }
    }

    internal class RecentItemsMenu
    {
        public RecentItemsMenu()
        { }

        /// <summary>
        /// Each Load method splits its settings string on the string-table separator, drops empty
        /// pieces and appends every entry to the drop-down without clearing it first, so a second
        /// call lists the entries twice.
        /// </summary>
        public static void LoadAddFilesMenu()
        {
            String[] liRecentFiles = Properties.Settings.Default.AddFilesRecent.Split(new string[] { StringTable.ReadString(21671) }, StringSplitOptions.RemoveEmptyEntries);

            for (Int32 i = 0; i < liRecentFiles.Length; i++)
            {
                frmMain.Instance.tsdbAddFile.DropDownItems.Add(liRecentFiles[i]);
            }
        }

        public static void LoadAddFolderMenu()
        {
            String[] liRecentFiles = Properties.Settings.Default.AddFolderRecent.Split(new string[] { StringTable.ReadString(21671) }, StringSplitOptions.RemoveEmptyEntries);

            for (Int32 i = 0; i < liRecentFiles.Length; i++)
            {
                frmMain.Instance.tsdbAddFolder.DropDownItems.Add(liRecentFiles[i]);
            }

        }

        public static void LoadImportListMenu()
        {
            String[] liRecentFiles = Properties.Settings.Default.ImportListRecent.Split(new string[] { StringTable.ReadString(21671) }, StringSplitOptions.RemoveEmptyEntries);

            for (Int32 i = 0; i < liRecentFiles.Length; i++)
            {
                frmMain.Instance.tsdbImportList.DropDownItems.Add(liRecentFiles[i]);
            }

        }

        /// <summary>
        /// Moves sMenuItem to the front: its first exact, case-sensitive match is removed, the item
        /// is inserted at index 0 and the drop-down is rebuilt. Only indices 0 to 12 are kept, so
        /// at most 13 entries; with 13 stored and a new item, the oldest drops off. Each kept entry
        /// is followed by the separator, and the trailing one becomes an empty piece that the next
        /// split discards. The setting is assigned but not saved here.
        /// </summary>
        public static void AddFileToRecent(String sMenuItem)
        {
            String[] liRecentFiles = Properties.Settings.Default.AddFilesRecent.Split(new string[] { StringTable.ReadString(21671) }, StringSplitOptions.RemoveEmptyEntries);

            List<String> liTreat = ToList(liRecentFiles);

            if (liTreat.IndexOf(sMenuItem) >= 0)
            {
                liTreat.RemoveAt(liTreat.IndexOf(sMenuItem));
            }

            liTreat.Insert(0, sMenuItem);

            frmMain.Instance.tsdbAddFile.DropDownItems.Clear();

            String sFilesRecent = "";

            for (Int32 i = 0; i < liTreat.Count; i++)
            {
                if (i > 12)
                    break;

                frmMain.Instance.tsdbAddFile.DropDownItems.Add(liTreat[i]);

                sFilesRecent = sFilesRecent + liTreat[i] + StringTable.ReadString(21671);
            }

            Properties.Settings.Default.AddFilesRecent = sFilesRecent;
        }


        /// <summary>
        /// Same steps as AddFileToRecent, applied to the import-list drop-down and setting.
        /// </summary>
        public static void AddImportListToRecent(String sMenuItem)
        {
            String[] liRecentFiles = Properties.Settings.Default.ImportListRecent.Split(new string[] { StringTable.ReadString(21671) }, StringSplitOptions.RemoveEmptyEntries);

            List<String> liTreat = ToList(liRecentFiles);

            if (liTreat.IndexOf(sMenuItem) >= 0)
            {
                liTreat.RemoveAt(liTreat.IndexOf(sMenuItem));
            }

            liTreat.Insert(0, sMenuItem);

            frmMain.Instance.tsdbImportList.DropDownItems.Clear();

            String sFilesRecent = "";

            for (Int32 i = 0; i < liTreat.Count; i++)
            {
                if (i > 12)
                    break;

                frmMain.Instance.tsdbImportList.DropDownItems.Add(liTreat[i]);

                sFilesRecent = sFilesRecent + liTreat[i] + StringTable.ReadString(21671);
            }

            Properties.Settings.Default.ImportListRecent = sFilesRecent;
        }

        /// <summary>
        /// Same steps as AddFileToRecent, applied to the folder drop-down and setting.
        /// </summary>
        public static void AddFolderToRecent(String sMenuItem)
        {
            String[] liRecentFiles = Properties.Settings.Default.AddFolderRecent.Split(new string[] { StringTable.ReadString(21671) }, StringSplitOptions.RemoveEmptyEntries);

            List<String> liTreat = ToList(liRecentFiles);

            if (liTreat.IndexOf(sMenuItem) >= 0)
            {
                liTreat.RemoveAt(liTreat.IndexOf(sMenuItem));
            }

            liTreat.Insert(0, sMenuItem);

            frmMain.Instance.tsdbAddFolder.DropDownItems.Clear();

            String sFilesRecent = "";

            for (Int32 i = 0; i < liTreat.Count; i++)
            {
                if (i > 12)
                    break;

                frmMain.Instance.tsdbAddFolder.DropDownItems.Add(liTreat[i]);

                sFilesRecent = sFilesRecent + liTreat[i] + StringTable.ReadString(21671);
            }

            Properties.Settings.Default.AddFolderRecent = sFilesRecent;

        }

        /// <summary>
        /// Copies the array into a new list in the same order, so items can be removed and
        /// inserted.
        /// </summary>
        public static List<String> ToList(String[] asList)
        {
            List<String> listResult = new List<String>();

            for (Int32 i = 0; i < asList.Length; i++)
            {
                listResult.Add(asList[i]);
            }

            return listResult;
        }

    }
}
