/*
 * Reads a list file line by line and adds each listed path to the main form as a file or a folder.
 * A line may also give an output directory after a separator. During the run the static SilentAdd
 * flag is set. Per-line problems are appended to SilentAddErr, and later lines are still
 * processed. The current directory is switched to the list file's folder so that relative entries
 * resolve against it, and it is restored afterwards.
 */
namespace BatchEditOfficeProperties {
    using System;
    using System.IO;
    
public class ImportListHelper {
    // Fields
    public static bool SilentAdd = false;
    /// <summary>
    /// Accumulates error text. ImportList only appends to it and never clears it, so a caller that
    /// wants one run's errors must reset it first.
    /// </summary>
    public static string SilentAddErr = "";
    // Methods
    public ImportListHelper () {
    }
    public static void ImportList (string listfilepath) {
        // Saved so the finally block can restore it. The list path is also resolved against it on
        // every line, even after the current directory has been changed.
        string startingFolder = Environment.CurrentDirectory;
        try {
            try {
                ImportListHelper.SilentAdd = true;
                // The final true lets a byte order mark in the list file override the system
                // default encoding.
                using (StreamReader reader = new StreamReader(listfilepath, System.Text.Encoding.Default, true)) {
                    string entry = null;
                    while ((entry = reader.ReadLine()) != null) {
                        // Skips lines that start with the marker from entry 22239, and lines that
                        // are blank or hold only whitespace.
                        if (entry.StartsWith(Core.StringTable.ReadString(22239)) || entry.Trim().Length == 0) {
                            continue;
                        }
                        string entryPath = entry;
                        string outputDir = "";
                        try {
                            // A line opening with one of two delimiters takes its path from the
                            // text between the first character and the next occurrence of that
                            // delimiter. If there is no closing delimiter, entryPath stays the
                            // whole line.
                            if (entry.StartsWith(Core.StringTable.ReadString(767))) {
                                int closingQuote = entry.IndexOf(Core.StringTable.ReadString(767), 1);
                                if ((closingQuote > 0)) {
                                    entryPath = entry.Substring(1, (closingQuote - 1));
                                }
                            }
                            else {
                                if (entry.StartsWith(Core.StringTable.ReadString(770))) {
                                    int closingQuote = entry.IndexOf(Core.StringTable.ReadString(770), 1);
                                    if ((closingQuote > 0)) {
                                        entryPath = entry.Substring(1, (closingQuote - 1));
                                    }
                                }
                            }
                            // Only a separator after the first character counts. Everything after
                            // it becomes the output directory. For a line without a leading
                            // delimiter, the path is the text before the separator, so 'a<sep>b'
                            // gives entryPath 'a' and outputDir 'b'.
                            int separatorIndex = entry.IndexOf(Core.StringTable.ReadString(22242));
                            if ((separatorIndex > 0)) {
                                outputDir = entry.Substring((separatorIndex + 1));
                                if (((entry.StartsWith(Core.StringTable.ReadString(767)) == false) && (entry.StartsWith(Core.StringTable.ReadString(770)) == false))) {
                                    entryPath = entry.Substring(0, separatorIndex);
                                }
                                // An output directory wrapped in the same delimiter at both ends
                                // is unwrapped. A value made of just the two delimiters becomes
                                // empty.
                                if (((outputDir.StartsWith(Core.StringTable.ReadString(767)) && outputDir.EndsWith(Core.StringTable.ReadString(767))) || (outputDir.StartsWith(Core.StringTable.ReadString(770)) && outputDir.EndsWith(Core.StringTable.ReadString(770))))) {
                                    if ((2 == outputDir.Length)) {
                                        outputDir = "";
                                    }
                                    else {
                                        outputDir = outputDir.Substring(1, (outputDir.Length - 2));
                                    }
                                }
                            }
                        }
                        catch (Exception ex) {
                            // The failure is recorded, but the line is still processed with
                            // whatever entryPath holds at this point.
                            ImportListHelper.SilentAddErr = (ImportListHelper.SilentAddErr + Core.StringDecoder.Decode(Core.StringTable.ReadString(22245)) + Core.StringTable.ReadString(13912) + entry + Core.StringTable.ReadString(13912) + ex.Message + Core.StringTable.ReadString(22304));
                        }
                        entry = entryPath;
                        // Set on every line so that GetFullPath below resolves relative entries
                        // against the list file's folder. A relative listfilepath is first
                        // combined with the starting folder.
                        Environment.CurrentDirectory = Path.GetDirectoryName(Path.Combine(startingFolder, listfilepath));
                        entry = Path.GetFullPath(entry);
                        // An existing file is added only if IsOfficeFile accepts it. Otherwise an
                        // existing directory is added as a folder, and anything else is recorded
                        // as an error.
                        if (File.Exists(entry)) {
                            if (Core.OfficeFileHelper.IsOfficeFile(entry)) {
                                frmMain.Instance.AddFile(entry, outputDir);
                            }
                            else {
                                ImportListHelper.SilentAddErr = (ImportListHelper.SilentAddErr + Core.StringDecoder.Decode(Core.StringTable.ReadString(22309)) + Core.StringTable.ReadString(13912) + entry + Core.StringTable.ReadString(22304));
                            }
                        }
                        else {
                            if (Directory.Exists(entry)) {
                                frmMain.Instance.AddFolder(entry, outputDir);
                            }
                            else {
                                ImportListHelper.SilentAddErr = (ImportListHelper.SilentAddErr + Core.StringDecoder.Decode(Core.StringTable.ReadString(22356)) + Core.StringTable.ReadString(13912) + entry + Core.StringTable.ReadString(22304));
                            }
                        }
                    }
                }
            }
            catch (Exception ex) {
                // Reached when the list file can't be opened or when a call outside the per-line
                // try throws, such as GetFullPath or AddFile. The remaining lines are then
                // skipped.
                ImportListHelper.SilentAddErr = (ImportListHelper.SilentAddErr + Core.StringDecoder.Decode(Core.StringTable.ReadString(22429)) + Core.StringTable.ReadString(13912) + ex.Message + Core.StringTable.ReadString(22304));
            }
        }
        finally {
            // Runs on every exit path, so the flag is cleared and the current directory restored
            // even after an error.
            ImportListHelper.SilentAdd = false;
            Environment.CurrentDirectory = startingFolder;
        }
    }
}
}
