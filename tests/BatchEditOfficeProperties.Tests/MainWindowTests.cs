/*
 * xUnit tests for how the main window fills its file table from a folder with subfolders, from
 * single files, from the recent-files menu and from an import list that cannot be read. xUnit
 * builds a new instance per test, so the constructor runs before each one. It turns on batch mode,
 * so messages can be captured from the console, and resets saved settings to their defaults.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Core;
using Xunit;
using static BatchEditOfficeProperties.Tests.TestHelpers;

namespace BatchEditOfficeProperties.Tests
{
    public class MainWindowTests
    {
        public MainWindowTests()
        {
            AppState.IsBatch = true;
            Properties.Settings.Default.Reset();
        }

        [Fact]
        public void AddFolderAddsItsOfficeFilesWithSubfoldersAndAddFileOnlyOfficeFilesOnce()
        {
            string folder = NewFolder();
            string doc = Touch(folder, "a.docx");
            string sheet = Touch(folder, Path.Combine("sub", "b.xlsx"));
            Touch(folder, "notes.txt");
            string slides = Touch(NewFolder(), "c.pptx");
            frmMain main = new frmMain();

            // A file under a subfolder keeps the added folder as its SelectedPath, while a file
            // added on its own gets the empty path passed. notes.txt is left out, so three rows
            // are expected.
            main.AddFolder(folder, "");
            Assert.True(main.AddFile(slides, ""));
            // A second add of the same path returns false, and so does an add of a non-Office
            // file.
            Assert.False(main.AddFile(slides, ""));
            Assert.False(main.AddFile(Path.Combine(folder, "notes.txt"), ""));

            var rows = main.dt.Rows.Cast<System.Data.DataRow>().ToDictionary(r => (string)r["FilePath"], r => (string)r["SelectedPath"]);
            Assert.Equal(3, rows.Count);
            Assert.Equal(folder, rows[doc]);
            Assert.Equal(folder, rows[sheet]);
            Assert.Equal("", rows[slides]);
        }

        [Fact]
        public void RecentFileIsRememberedAndAddedAgainWhenChosen()
        {
            string doc = Touch(NewFolder(), "a.docx");
            frmMain main = new frmMain();
            RecentItemsMenu.AddFileToRecent(doc);

            Assert.Equal(doc, main.tsdbAddFile.DropDownItems[0].Text);
            Assert.StartsWith(doc, Properties.Settings.Default.AddFilesRecent);

            Click(main, "tsdbAddFile_DropDownItemClicked", new ToolStripItemClickedEventArgs(main.tsdbAddFile.DropDownItems[0]));
            Assert.Equal(doc, main.dt.Rows[0]["FilePath"]);
        }

        [Fact]
        public void ImportListShowsWhatItCouldNotRead()
        {
            frmMain main = new frmMain();
            string missing = Path.Combine(NewFolder(), "missing.txt");

            string shown = CaptureConsole(() => Click(main, "tsdbImportList_DropDownItemClicked", new ToolStripItemClickedEventArgs(new ToolStripMenuItem(missing))));

            Assert.Contains("missing.txt", shown);
            // The read failure is shown on the console rather than kept in SilentAddErr, and the
            // path still becomes the first entry of the import menu.
            Assert.Equal("", ImportListHelper.SilentAddErr);
            Assert.Equal(missing, main.tsdbImportList.DropDownItems[0].Text);
        }
    }
}
