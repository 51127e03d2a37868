/*
 * Turns the command line into either a GUI start or a filled-in batch job. ProcessArguments stores
 * the arguments in AppState. It expands a response file into a new argument list and leaves a lone
 * existing file or folder for the GUI. Otherwise it copies files, folders, option flags, output
 * folders and custom properties onto the controls and tables of frmMain.Instance. IsBatchMode then
 * reads the same AppState values to pick the mode, and RunBatch checks the first argument and the
 * file table before invoking the main form's set-metadata handler. All keywords and separators
 * come from StringTable entries.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Data;
using BatchEditOfficeProperties;

namespace Core
{
    internal class CommandLineProcessor
    {
        /// <summary>
        /// filter for COM-arguments
        /// </summary>
        /// <param name="args">input arguments</param>
        /// <returns>ressult</returns>
        public static bool ProcessArguments(string[] args)
        {
            // With no arguments AppState keeps its empty defaults, and IsBatchMode later chooses
            // the GUI.
            if (args.Length == 0) return true;

            AppState.Args = args;

            try
            {
                #region handle .rsp response-file

                // Response file: its name follows the first separator in the first argument, and
                // the file is read as UTF-16 text and split by SplitCommandLine into the new
                // AppState.Args. These arguments do not go through the option loop here; setting
                // HasInputFiles makes IsBatchMode choose the GUI.
                if (args[0].ToLower().Trim().StartsWith(StringTable.ReadString(1)))
                {
                    string file = CommandLineProcessor.GetArgumentValue(args[0]);
                    using (StreamReader sr = new StreamReader(file, Encoding.Unicode))
                    {
                        string data = sr.ReadToEnd();
                        args = CommandLineProcessor.SplitCommandLine(data);
                        AppState.Args = args;
                    }
                    AppState.HasInputFiles = true;
                }
                else if ((args.Length != 0 && 
                    (AppState.Args.Length == 1 && 
                    (File.Exists(AppState.Args[0]) || 
                    Directory.Exists(AppState.Args[0]))))) { } // run gui
                else
                {
                #endregion
                    #region COM complex input
                    
                    // Any other argument list is a batch job; IsBatch is set before the loop so
                    // that errors reported from here go to standard error.
                    AppState.IsBatch = true; //batch not ui

                    // The loop below works on frmMain.Instance, not on the local frm.
                    BatchEditOfficeProperties.frmMain frm = new BatchEditOfficeProperties.frmMain();

                    string OutputDir = "";

                    // The file table and the three checkboxes are reset, but dtcustom and the
                    // output-folder list are not, so custom properties given here are merged into
                    // rows already present.
                    frmMain.Instance.dt.Rows.Clear();
                    frmMain.Instance.chkClearAllCustomProperties.Checked = false;
                    frmMain.Instance.chkClearProperties.Checked = false;
                    frmMain.Instance.chkDeleteAllProperties.Checked = false;

                    // Each argument is tested in a fixed order: existing file, existing folder,
                    // then option keywords. A path that exists is never read as an option, and an
                    // argument that matches nothing is skipped without an error.
                    for (int i = 0; i < AppState.Args.Length; i++)
                    {
                        // hint: Windows starts the EXE with the extended shell argument "%1" whether or not the user included it
                        if (File.Exists(AppState.Args[i]))
                        {
                            frmMain.Instance.AddFile(AppState.Args[i], OutputDir);
                            OutputDir = "";
                        }
                        else if (Directory.Exists(AppState.Args[i]))
                        {
                            frmMain.Instance.AddFolder(AppState.Args[i], OutputDir);
                            OutputDir = "";
                        }
                        else if (AppState.Args[i].ToLower().Trim() == StringTable.ReadString(22) ||
                            AppState.Args[i].ToLower().Trim() == StringTable.ReadString(49))
                        {
                            // Each flag accepts two spellings, compared after lower-casing and
                            // trimming; giving a flag twice just sets the box again.
                            frmMain.Instance.chkClearProperties.Checked = true;
                        }
                        else if (AppState.Args[i].ToLower().Trim() == StringTable.ReadString(76) ||
                            AppState.Args[i].ToLower().Trim() == StringTable.ReadString(101))
                        {
                            frmMain.Instance.chkClearAllCustomProperties.Checked = true;
                        }
                        else if (AppState.Args[i].ToLower().Trim() == StringTable.ReadString(126) ||
                            AppState.Args[i].ToLower().Trim() == StringTable.ReadString(153))
                        {
                            frmMain.Instance.chkDeleteAllProperties.Checked = true;
                        }
                        else if (AppState.Args[i].ToLower().StartsWith(StringTable.ReadString(180)) ||
                            AppState.Args[i].ToLower().StartsWith(StringTable.ReadString(203)) )
                        {
                            // The value after the first separator, with surrounding quotes
                            // removed, is appended to the combo box and selected, so when several
                            // output folders are given the last one stays selected.
                            string DIR = CommandLineProcessor.GetArgumentValue(AppState.Args[i]);
                            frmMain.Instance.cmbOutputDir.Items.Add(DIR);
                            frmMain.Instance.cmbOutputDir.SelectedIndex = frmMain.Instance.cmbOutputDir.Items.Count - 1;
                        }
                        else if (AppState.Args[i].ToLower().StartsWith(StringTable.ReadString(226)) ||
                            AppState.Args[i].ToLower().StartsWith(StringTable.ReadString(255)) )
                        {

                            // A second pair of keywords is handled exactly like the output-folder
                            // option above.
                            string DIR = CommandLineProcessor.GetArgumentValue(AppState.Args[i]);
                            frmMain.Instance.cmbOutputDir.Items.Add(DIR);
                            frmMain.Instance.cmbOutputDir.SelectedIndex = frmMain.Instance.cmbOutputDir.Items.Count - 1;
                        }
                        else if (AppState.Args[i].ToLower().StartsWith(StringTable.ReadString(284)) ||
                            AppState.Args[i].ToLower().StartsWith(StringTable.ReadString(311)))
                        {
                            #region custom properties
                            try
                            {
                                // A custom property must split into exactly four parts on the same
                                // separator GetArgumentValue uses: keyword, name, value, type. An
                                // argument with three separators gives pc.Length 4 and passes; a
                                // value that itself contains the separator gives five parts and is
                                // rejected.
                                string[] pc = AppState.Args[i].Split(new string[] { StringTable.ReadString(338) }, StringSplitOptions.None);
                                if (pc.Length != 4){
                                    AppState.ShowError(StringTable.ReadString(341));
                                    return false;
                                }
                                string CustomPropertyName = pc[1];
                                string CustomPropertyValue = pc[2];
                                string CustomPropertyTyp = pc[3];
                                // The type, lower-cased, must equal one of five string-table
                                // entries; anything else stops processing with an error and a
                                // false result.
                                if (CustomPropertyTyp.ToLower() != StringTable.ReadString(452) && CustomPropertyTyp.ToLower() != StringTable.ReadString(465) && CustomPropertyTyp.ToLower() != StringTable.ReadString(472) && CustomPropertyTyp.ToLower() != StringTable.ReadString(483) && CustomPropertyTyp.ToLower() != StringTable.ReadString(492))
                                {
                                    AppState.ShowError(StringTable.ReadString(507));
                                    return false;
                                }

                                bool Found = false;

                                // Names are matched case-insensitively against dtcustom, so
                                // repeating a name overwrites the value and type of the first
                                // matching row instead of adding a second row.
                                for (int y = 0; y < frmMain.Instance.dtcustom.Rows.Count; y++)
                                {
                                    try
                                    {
                                        if (frmMain.Instance.dtcustom.Rows[y][StringTable.ReadString(639)].ToString().ToLower() == CustomPropertyName.ToLower())
                                        {
                                            Found = true;
                                            frmMain.Instance.dtcustom.Rows[y][StringTable.ReadString(660)] = CustomPropertyValue;
                                            // Since the type was validated above, one of the five
                                            // comparisons matches and picks the
                                            // DocumentPropertyWriter constant for it.
                                            frmMain.Instance.dtcustom.Rows[y][StringTable.ReadString(683)] = CustomPropertyTyp.ToLower() == StringTable.ReadString(492) ? DocumentPropertyWriter.PropertyTypeBoolean : CustomPropertyTyp.ToLower() == StringTable.ReadString(483) ? DocumentPropertyWriter.PropertyTypeDate : CustomPropertyTyp.ToLower() == StringTable.ReadString(472) ? DocumentPropertyWriter.PropertyTypeFloat : CustomPropertyTyp.ToLower() == StringTable.ReadString(465) ? DocumentPropertyWriter.PropertyTypeNumber : CustomPropertyTyp.ToLower() == StringTable.ReadString(452) ? DocumentPropertyWriter.PropertyTypeString : DocumentPropertyWriter.PropertyTypeString;
                                            break;
                                        }
                                    }
                                    catch (Exception)
                                    {
                                        throw;
                                    }
                                }
                                // No row had this name, so a new row is appended with the same
                                // three columns.
                                if (Found == false)
                                {
                                    DataRow nr = frmMain.Instance.dtcustom.NewRow();
                                    nr[StringTable.ReadString(639)] = CustomPropertyName;
                                    nr[StringTable.ReadString(660)] = CustomPropertyValue;
                                    nr[StringTable.ReadString(683)] = CustomPropertyTyp.ToLower() == StringTable.ReadString(492) ? DocumentPropertyWriter.PropertyTypeBoolean : CustomPropertyTyp.ToLower() == StringTable.ReadString(483) ? DocumentPropertyWriter.PropertyTypeDate : CustomPropertyTyp.ToLower() == StringTable.ReadString(472) ? DocumentPropertyWriter.PropertyTypeFloat : CustomPropertyTyp.ToLower() == StringTable.ReadString(465) ? DocumentPropertyWriter.PropertyTypeNumber : CustomPropertyTyp.ToLower() == StringTable.ReadString(452) ? DocumentPropertyWriter.PropertyTypeString : DocumentPropertyWriter.PropertyTypeString;
                                    frmMain.Instance.dtcustom.Rows.Add(nr);
                                }
                            }
                           

                            catch
                            {                               
                                // Any exception while splitting or writing the row, such as a
                                // missing column, is reported with the same message as a malformed
                                // argument.
                                AppState.ShowError(StringTable.ReadString(341));
                                return false;
                            }
                            #endregion
                        }
                    }

                    #endregion
                }
            }
            catch (Exception ex)
            {
                // Any other failure, such as an unreadable response file, is shown together with
                // the full exception text.
                AppState.ShowError(StringTable.ReadString(700), ex.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Removes one matching pair of quote characters (either of two string-table entries) from
        /// both ends; a matching value of length two or less becomes empty. Only the ends are
        /// checked, so inner quotes stay.
        /// </summary>
        private static string StripQuotes(string value)
        {
            if (value.StartsWith(StringTable.ReadString(767)) && value.EndsWith(StringTable.ReadString(767)) || value.StartsWith(StringTable.ReadString(770)) && value.EndsWith(StringTable.ReadString(770)))
            {
                if (value.Length > 2)
                {
                    value = value.Substring(1, value.Length - 2);
                }
                else
                {
                    value = "";
                }
            }
            return value;
        }

        /// <summary>
        /// get value from key=value pair
        /// </summary>
        /// <param name="baseArg"></param>
        /// <returns></returns>
        private static string GetArgumentValue(string baseArg)
        {
            // Takes everything after the first separator, so later separators stay in the value. A
            // separator in last position gives an empty result; with no separator IndexOf gives -1
            // and the whole argument is returned.
            int pos = baseArg.IndexOf(StringTable.ReadString(338));
            if (pos == baseArg.Length - 1) return "";
            string value = baseArg.Substring(pos + 1);
            if (value.StartsWith(StringTable.ReadString(767)) && value.EndsWith(StringTable.ReadString(767)) || value.StartsWith(StringTable.ReadString(770)) && value.EndsWith(StringTable.ReadString(770)))
            {
                if (value.Length > 2)
                {
                    value = value.Substring(1, value.Length - 2);
                }
                else
                {
                    value = "";
                }
            }
            return value;
        }

        /// <summary>
        /// Overwrites each quote character and each space outside quotes with a line feed, then
        /// splits on line feeds and drops empty pieces. A double quote inside single quotes, or a
        /// single quote inside double quotes, stays as text. Example: a "b c" 'd' gives a, b c and
        /// d. Line feeds already in the text also split, even inside quotes; tabs and carriage
        /// returns do not. An unclosed quote keeps the rest of the text together.
        /// </summary>
        public static string[] SplitCommandLine(string commandLine)
        {
            char[] parmChars = commandLine.ToCharArray();
            bool inSingleQuote = false;
            bool inDoubleQuote = false;
            for (int i = 0; i < parmChars.Length; i++)
            {
                if (parmChars[i] == '"' && !inSingleQuote)
                {
                    inDoubleQuote = !inDoubleQuote;
                    parmChars[i] = '\n';
                }
                if (parmChars[i] == '\'' && !inDoubleQuote)
                {
                    inSingleQuote = !inSingleQuote;
                    parmChars[i] = '\n';
                }
                if (!inSingleQuote && !inDoubleQuote && parmChars[i] == ' ')
                    parmChars[i] = '\n';
            }
            return (new string(parmChars)).Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// True only when the first argument, lower-cased and trimmed, equals entry 773; later
        /// arguments are not examined.
        /// </summary>
        public static bool IsHelpRequested
        {
            get
            {
                if (AppState.Args.Length != 0 && 
                    AppState.Args[0].ToLower().Trim() == StringTable.ReadString(773))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Once AppState.HasInputFiles is set the getter returns true without looking at Args,
        /// which keeps the answer after a response file has replaced them. Otherwise it returns
        /// true and sets the flag when the first argument contains the response-file keyword
        /// anywhere (ProcessArguments requires it at the start) or is the only argument and names
        /// an existing file or folder.
        /// </summary>
        public static bool HasInputFiles
        {
            get
            {
                if (AppState.HasInputFiles) return true; else 

                if (AppState.Args.Length != 0 && 
                    (AppState.Args[0].ToLower().Trim().Contains(StringTable.ReadString(1)) || 
                    AppState.Args.Length == 1 &&
                    (File.Exists(AppState.Args[0]) || 
                    Directory.Exists(AppState.Args[0]))))
                {
                    AppState.HasInputFiles = true;
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// 
        /// decides between starting the gui and processing the COM parameters, sets batch accordingly
        /// </summary>
        public static bool IsBatchMode  
        {
            
            // Reading this has a side effect: for any non-empty argument list it writes
            // AppState.IsBatch, replacing the value ProcessArguments set, so it must be read after
            // ProcessArguments. Input files mean GUI; any other non-empty list means batch.
            get
            {
                if (AppState.Args == null || AppState.Args.Length == 0)
                {
                    return false;
                }
                else

                if (HasInputFiles)
                {
                    AppState.IsBatch = false;
                    return false;  // -> start gui
                }
                else

                if (AppState.Args.Length != 0 &&
                    (AppState.Args.Length == 1 &&
                    (File.Exists(AppState.Args[0]) ||
                    Directory.Exists(AppState.Args[0]))))
                {
                    AppState.IsBatch = false;
                    return false;  // -> start gui
                }
                else
                {
                    AppState.IsBatch = true;
                    return true;   // -> COM-ARG-PROCESS 
                }
            }
        }

        /// <summary>
        /// Runs the job that ProcessArguments placed in frmMain.Instance and ends the process with
        /// Environment.Exit on every path that returns normally.
        /// </summary>
        public static void RunBatch()
        {
            try
            {
                // The first argument must equal one of four string-table entries, lower-cased but,
                // unlike the option comparisons, not trimmed; anything else prints the usage text
                // and exits with code 1.
                if (AppState.Args[0].ToLower() != StringTable.ReadString(786) && AppState.Args[0].ToLower() != StringTable.ReadString(791) && AppState.Args[0].ToLower() != StringTable.ReadString(796) && AppState.Args[0].ToLower() != StringTable.ReadString(801))
                {
                    CommandLineProcessor.ShowUsageAndExit(1);
                    System.Environment.Exit(1);
                    return;
                }
                #region Batchverarbeitung
                // With an empty file table there is nothing to edit, so a message and the usage
                // text are shown and the process exits with code 0.
                if (frmMain.Instance.dt.Rows.Count == 0)
                {
                    AppState.ShowMessage(StringTable.ReadString(806));
                    CommandLineProcessor.ShowUsageAndExit();
                    System.Environment.Exit(0);
                    return;
                }
                // Calls the main form's set-metadata button handler directly with null sender and
                // arguments; it uses the checkbox, output-folder and custom-property values set
                // during ProcessArguments.
                frmMain.Instance.btnSetMetadata_Click(null, null);
                #endregion
            }
            finally
            {
            }
            System.Environment.Exit(0);
        }

        /// <summary>
        /// The usage text goes through AppState.ShowMessage, so it reaches the console in batch
        /// mode and a message box otherwise; the exit code defaults to 0.
        /// </summary>
        public static void ShowUsageAndExit(int exitCode = 0)
        {
            string message = StringTable.ReadString(883);
            AppState.ShowMessage(message);
            System.Environment.Exit(exitCode);
        }
    }
    /// <summary>
    /// An assembly-level attribute whose constructor keeps nothing of its string argument.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    class AssemblyInfoAttribute : Attribute
    {
        public AssemblyInfoAttribute(string str) { }
    }
}
