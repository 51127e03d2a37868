namespace BatchEditOfficeProperties {
    using System;
    using System.IO;
    using System.Text;
    using System.Resources;
    using System.Runtime.CompilerServices;
    using System.Runtime.Versioning;
    using System.Runtime.Remoting;
    using System.Security;
    using System.Security.Cryptography;
    using System.Security.Permissions;
    using System.Security.Principal;
    using System.Windows.Forms;
    using Microsoft.Win32;
    
public class ImportListHelper {
    // Fields
    public static bool SilentAdd = false;
    public static string SilentAddErr = "";
    // Methods
    public ImportListHelper () {
    }
    public static void ImportList (string listfilepath) {
        string text1 = Environment.CurrentDirectory;
        try {
            try {
                ImportListHelper.SilentAdd = true;
                using (StreamReader reader1 = new StreamReader(listfilepath, System.Text.Encoding.Default, true)) {
                    string text2 = null;
                    while ((text2 = reader1.ReadLine()) != null) {
                        if (text2.StartsWith(Core.StringTable.ReadString(22239)) || text2.Trim().Length == 0) {
                            continue;
                        }
                        string text3 = text2;
                        string text4 = "";
                        try {
                            if (text2.StartsWith(Core.StringTable.ReadString(767))) {
                                int num1 = text2.IndexOf(Core.StringTable.ReadString(767), 1);
                                if ((num1 > 0)) {
                                    text3 = text2.Substring(1, (num1 - 1));
                                }
                            }
                            else {
                                if (text2.StartsWith(Core.StringTable.ReadString(770))) {
                                    int num2 = text2.IndexOf(Core.StringTable.ReadString(770), 1);
                                    if ((num2 > 0)) {
                                        text3 = text2.Substring(1, (num2 - 1));
                                    }
                                }
                            }
                            int num3 = text2.IndexOf(Core.StringTable.ReadString(22242));
                            if ((num3 > 0)) {
                                text4 = text2.Substring((num3 + 1));
                                if (((text2.StartsWith(Core.StringTable.ReadString(767)) == false) && (text2.StartsWith(Core.StringTable.ReadString(770)) == false))) {
                                    text3 = text2.Substring(0, num3);
                                }
                                if (((text4.StartsWith(Core.StringTable.ReadString(767)) && text4.EndsWith(Core.StringTable.ReadString(767))) || (text4.StartsWith(Core.StringTable.ReadString(770)) && text4.EndsWith(Core.StringTable.ReadString(770))))) {
                                    if ((2 == text4.Length)) {
                                        text4 = "";
                                    }
                                    else {
                                        text4 = text4.Substring(1, (text4.Length - 2));
                                    }
                                }
                            }
                        }
                        catch (Exception exception1) {
                            ImportListHelper.SilentAddErr = (ImportListHelper.SilentAddErr + Core.StringDecoder.Decode(Core.StringTable.ReadString(22245)) + Core.StringTable.ReadString(13912) + text2 + Core.StringTable.ReadString(13912) + exception1.Message + Core.StringTable.ReadString(22304));
                        }
                        text2 = text3;
                        Environment.CurrentDirectory = Path.GetDirectoryName(Path.Combine(text1, listfilepath));
                        text2 = Path.GetFullPath(text2);
                        if (File.Exists(text2)) {
                            if (Core.OfficeFileHelper.IsOfficeFile(text2)) {
                                frmMain.Instance.AddFile(text2, text4);
                            }
                            else {
                                ImportListHelper.SilentAddErr = (ImportListHelper.SilentAddErr + Core.StringDecoder.Decode(Core.StringTable.ReadString(22309)) + Core.StringTable.ReadString(13912) + text2 + Core.StringTable.ReadString(22304));
                            }
                        }
                        else {
                            if (Directory.Exists(text2)) {
                                frmMain.Instance.AddFolder(text2, text4);
                            }
                            else {
                                ImportListHelper.SilentAddErr = (ImportListHelper.SilentAddErr + Core.StringDecoder.Decode(Core.StringTable.ReadString(22356)) + Core.StringTable.ReadString(13912) + text2 + Core.StringTable.ReadString(22304));
                            }
                        }
                    }
                }
            }
            catch (Exception exception2) {
                ImportListHelper.SilentAddErr = (ImportListHelper.SilentAddErr + Core.StringDecoder.Decode(Core.StringTable.ReadString(22429)) + Core.StringTable.ReadString(13912) + exception2.Message + Core.StringTable.ReadString(22304));
            }
        }
        finally {
            ImportListHelper.SilentAdd = false;
            Environment.CurrentDirectory = text1;
        }
    }
}
}
