using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Core;
using Xunit;
using static BatchEditOfficeProperties.Tests.OfficeFiles;
using static BatchEditOfficeProperties.Tests.TestHelpers;

namespace BatchEditOfficeProperties.Tests
{
    /// <summary>
    /// runs from the main window on real files, through the Office stand-in
    /// </summary>
    public class RunTests
    {
        /// <summary>
        /// xUnit creates one instance per test, so each test writes into its own new folder.
        /// </summary>
        private readonly string folder = NewFolder();

        public RunTests()
        {
            AppState.IsBatch = true;
            LicenseState.LicensedVersion = false;
            Properties.Settings.Default.Reset();
        }

        private static frmMain NewMain(params string[] files)
        {
            frmMain main = new frmMain();
            foreach (string file in files)
                main.AddFile(file, "");
            main.dtcustom.Rows.Add("Title", "new title", 4);
            return main;
        }

        private static string Run(frmMain main, string output)
        {
            main.cmbOutputDir.Text = output;
            // The handler is called directly and, as the pause test relies on, returns only when
            // the run has ended.
            return CaptureConsole(() => main.btnSetMetadata_Click(null, null));
        }

        [Fact]
        public void SetsBuiltInAndCustomPropertiesOfEachTypeOnWordExcelAndPowerPoint()
        {
            // Only a.docx starts with a custom Project property; the other two files get every
            // custom property added fresh.
            string[] files = { Create(folder, "a.docx", "old", "Project", "old"), Create(folder, "b.xlsx"), Create(folder, "c.pptx") };
            frmMain main = NewMain(files);
            main.dtcustom.Rows.Add("Project", "new", 4);
            main.dtcustom.Rows.Add("Count", "42", 1);
            main.dtcustom.Rows.Add("Approved", "true", 2);
            // Type codes 1, 2, 3 and 5 ask for number, yes/no, date and float values, expected
            // back below as i4, bool, filetime and r8.
            main.dtcustom.Rows.Add("Due", "2026-05-01", 3);
            main.dtcustom.Rows.Add("Ratio", "1.5", 5);
            string output = NewFolder();

            Run(main, output);

            Assert.True(main.Err == "", main.Err);
            foreach (string file in files)
            {
                Dictionary<string, string> values = Read(Path.Combine(output, Path.GetFileName(file)));
                Assert.Equal("new title", values["Title"]);
                Assert.Equal("i4:42", values["Count"]);
                Assert.Equal("bool:true", values["Approved"]);
                // The filetime text is UTC with a Z suffix, so it is parsed back to local time and
                // must equal local midnight of the entered day.
                Assert.Equal(new DateTime(2026, 5, 1), DateTime.Parse(values["Due"].Substring("filetime:".Length), CultureInfo.InvariantCulture));
                Assert.Equal("r8:1.5", values["Ratio"]);
            }
            // Replacing an existing custom property keeps it a string, and the source file keeps
            // its old title.
            Assert.Equal("lpwstr:new", Read(Path.Combine(output, "a.docx"))["Project"]);
            Assert.Equal("old", Read(files[0])["Title"]);
        }

        [Fact]
        public void ClearPropertiesClearAllCustomAndDeleteAllCustomEachDoOnlyTheirPart()
        {
            string sheet = Create(folder, "a.xlsx", "old", "Project", "p", "Client", "c");
            frmMain main = NewMain(sheet);
            string[] outputs = { NewFolder(), NewFolder(), NewFolder() };
            CheckBox[] options = { main.chkClearProperties, main.chkClearAllCustomProperties, main.chkDeleteAllProperties };
            for (int i = 0; i < 3; i++)
            {
                options[i].Checked = true;
                Run(main, outputs[i]);
                options[i].Checked = false;
            }

            // Clearing properties empties only the built-in ones, clearing all custom empties only
            // the custom values, and deleting all removes the custom properties. In the last two
            // runs Title stays "old" although the table asks for "new title".
            Dictionary<string, string> cleared = Read(Path.Combine(outputs[0], "a.xlsx"));
            Assert.Equal("", cleared["Title"]);
            Assert.Equal("lpwstr:p", cleared["Project"]);
            Dictionary<string, string> customCleared = Read(Path.Combine(outputs[1], "a.xlsx"));
            Assert.Equal("old", customCleared["Title"]);
            Assert.Equal("lpwstr:", customCleared["Project"]);
            Assert.Equal("lpwstr:", customCleared["Client"]);
            Dictionary<string, string> deleted = Read(Path.Combine(outputs[2], "a.xlsx"));
            Assert.Equal("old", deleted["Title"]);
            Assert.False(deleted.ContainsKey("Project") || deleted.ContainsKey("Client"));
        }

        [Fact]
        public void OriginalLocationWritesAnEditedCopyBesideAndKeepBackupKeepsACopyOfTheSource()
        {
            string sheet = Create(folder, "a.xlsx");
            string edited = Path.Combine(folder, "a_edited.xlsx");
            string backup = Path.Combine(folder, "a.bak.xlsx");

            frmMain main = NewMain(sheet);
            // [Original Location] writes the edited copy beside the source with _edited before the
            // extension. No backup is made until chkKeepBackup is checked.
            Run(main, "[Original Location]");
            Assert.Equal("", main.Err);
            Assert.Equal("new title", Read(edited)["Title"]);
            Assert.Equal("old title", Read(sheet)["Title"]);
            Assert.False(File.Exists(backup));

            main.chkKeepBackup.Checked = true;
            main.dtcustom.Rows[0]["Value"] = "second";
            Run(main, "[Original Location]");
            Assert.Equal("", main.Err);
            Assert.Equal("second", Read(edited)["Title"]);
            Assert.Equal("old title", Read(backup)["Title"]);
        }

        [Fact]
        public void SourceSubfolderPreserveFolderStructureAndAnOutputFolderWithAndWithoutKeepFolderStructure()
        {
            string sheet = Create(folder, "a.xlsx");
            // {Source} followed by a name writes into that subfolder of the file's own folder,
            // while [Preserve Folder Structure] writes over the source itself.
            Run(NewMain(sheet), "{Source}sub");
            Assert.Equal("new title", Read(Path.Combine(folder, "sub", "a.xlsx"))["Title"]);

            Run(NewMain(sheet), "[Preserve Folder Structure]");
            Assert.Equal("new title", Read(sheet)["Title"]);

            string tree = NewFolder();
            Create(tree, Path.Combine("deep", "b.pptx"));
            foreach (bool keep in new[] { true, false })
            {
                frmMain main = NewMain();
                main.AddFolder(tree, "");
                Properties.Settings.Default.KeepFolderStructure = keep;
                string output = NewFolder();
                Run(main, output);
                Assert.Equal(keep, File.Exists(Path.Combine(output, "deep", "b.pptx")));
                Assert.Equal(!keep, File.Exists(Path.Combine(output, "b.pptx")));
            }
        }

        [Fact]
        public void ValueTemplatesTakeTheFileTheDateAndTheCurrentValueThroughTheRegexForms()
        {
            string sheet = Create(folder, "report.xlsx", "old", "Code", "a1b2c3", "Tag", "x1y2", "Note", "n");
            // Fixed file times make FileCreated-Year give 2001.
            File.SetCreationTime(sheet, new DateTime(2001, 2, 3));
            File.SetLastWriteTime(sheet, new DateTime(2001, 2, 3));
            frmMain main = NewMain(sheet);
            // This replaces the Title value added by NewMain with four file tokens, giving
            // report.xlsx|report|folder name|folder path.
            main.dtcustom.Rows[0]["Value"] = "{%Filename%}|{%FilenameWithoutExtension%}|{%ParentFolder%}|{%FilePathWithoutFilename%}";
            main.dtcustom.Rows.Add("Subject", "{%currentdatetime:yyyy}%!", 4);
            // The regex form replaces each digit of the current a1b2c3 with XY, giving aXYbXYcXY.
            // In the Tag row the pattern %5Cd is the %XX form of \d, so x1y2 becomes xNyN.
            main.dtcustom.Rows.Add("Code", @"{%regexstring:\d}%{%regex:XY}%", 4);
            main.dtcustom.Rows.Add("Tag", "{%customdata:%5Cd}%{%regex:N}%", 4);
            main.dtcustom.Rows.Add("Note", "{%CustomData%}-{%FileCreated-Year%}", 4);
            string output = NewFolder();

            Run(main, output);

            Dictionary<string, string> values = Read(Path.Combine(output, "report.xlsx"));
            Assert.Equal("report.xlsx|report|" + Path.GetFileName(folder) + "|" + folder, values["Title"]);
            Assert.Equal(DateTime.Now.Year + "!", values["Subject"]);
            Assert.Equal("lpwstr:aXYbXYcXY", values["Code"]);
            Assert.Equal("lpwstr:xNyN", values["Tag"]);
            Assert.Equal("lpwstr:n-2001", values["Note"]);
        }

        [Fact]
        public void RowsWithoutNameOrValueAreSkippedAndUnreadableFilesEndInErr()
        {
            string sheet = Create(folder, "a.xlsx");
            string legacy = Path.Combine(folder, "legacy.xls");
            File.WriteAllText(legacy, "not a package");
            frmMain main = NewMain(sheet, legacy);
            main.dt.Rows.Add(Path.Combine(folder, "notes.txt"), "");
            main.dtcustom.Rows.Add("", "no name", 4);
            // A row without a name and a row without a value are both skipped, so Empty never
            // reaches the file.
            main.dtcustom.Rows.Add("Empty", "", 4);
            string output = NewFolder();

            string shown = Run(main, output);

            Dictionary<string, string> values = Read(Path.Combine(output, "a.xlsx"));
            Assert.Equal("new title", values["Title"]);
            Assert.False(values.ContainsKey("Empty"));
            Assert.Contains("Error Saving To: \n" + legacy, main.Err);
            Assert.Contains("File Not Supported:\n" + Path.Combine(folder, "notes.txt"), main.Err);
            Assert.Contains(main.Err, shown);
        }

        [Fact]
        public void UnregisteredCopyChangesNoMoreThanFiveDocumentsAndSaysSo()
        {
            List<string> files = new List<string>();
            for (int i = 1; i <= 6; i++)
                files.Add(Create(folder, "s" + i + ".xlsx"));
            frmMain main = NewMain(files.ToArray());
            string output = NewFolder();

            string shown = Run(main, output);

            Assert.Equal(5, Directory.GetFiles(output).Length);
            Assert.False(File.Exists(Path.Combine(output, "s6.xlsx")));
            Assert.Contains("no more than 5 documents", shown);
        }

        [Fact]
        public void PauseHoldsTheRunAndStopEndsIt()
        {
            string[] files = { Create(folder, "a.docx"), Create(folder, "b.docx"), Create(folder, "c.docx") };
            frmMain main = NewMain(files);
            string output = NewFolder();
            // secondDone starts true, so the test fails if the user thread never gets to check it.
            bool firstDone = false, secondDone = true;
            Thread user = new Thread(() =>
            {
                // Waits for the run to start, pauses it, and allows up to 20 seconds for a.docx.
                // b.docx must still be absent four seconds later, before the stop.
                Thread.Sleep(1000);
                Click(main, "btnPause_Click");
                firstDone = SpinWait.SpinUntil(() => File.Exists(Path.Combine(output, "a.docx")), 20000);
                Thread.Sleep(4000);
                secondDone = File.Exists(Path.Combine(output, "b.docx"));
                Click(main, "btnStop_Click");
            });
            user.Start();

            Run(main, output);

            user.Join();
            Assert.True(firstDone);
            Assert.False(secondDone);
            Assert.False(File.Exists(Path.Combine(output, "c.docx")));
        }
    }
}
