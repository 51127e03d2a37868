/*
 * Main window that gathers documents into dt and lets the user edit the properties to write in
 * dtcustom. Documents arrive from the file and folder dialogs, the recent-item drop-downs,
 * imported lists and command-line arguments, and each one passes through AddDocument, which
 * filters and de-duplicates them. A run snapshots the output choice, resets the shared error text
 * and pause/stop flags, and hands dt plus three checkbox states to
 * DocumentPropertyWriter.ProcessDocuments on a BackgroundWorker. Progress reports step the bar,
 * and completion gathers the errors and shows them.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using Core;

namespace BatchEditOfficeProperties
{
    /// <summary>
    /// main window: the documents, the properties to set, the options and the run
    /// </summary>
    public class frmMain : Form
    {
        /// <summary>
        /// Set by the constructor, so static code can reach the last-created main window.
        /// </summary>
        public static frmMain Instance = null;

        /// <summary>
        /// One row per document: FilePath is the full path, SelectedPath the folder root it was
        /// added under, or empty for a single file.
        /// </summary>
        public DataTable dt = new DataTable();
        public DataTable dtcustom = new DataTable();
        /// <summary>
        /// Copied from the combo box on the UI thread each time a run starts.
        /// </summary>
        public string cmbOutputDirText = "";
        /// <summary>
        /// Messages are joined with "\n"; the text is cleared at run start and shown at completion
        /// if not empty.
        /// </summary>
        public string Err = "";
        public int DocumentsChanged = 0;
        /// <summary>
        /// When true at completion, the trial-limit message is shown; only read in this class.
        /// </summary>
        public bool ShowMaxDocumentsChanged = false;
        public bool OperationPaused = false;
        public bool OperationStopped = false;

        /// <summary>
        /// The first entry lists the Word, Excel and PowerPoint extensions; even with "All files",
        /// AddDocument still rejects anything IsOfficeFile refuses.
        /// </summary>
        private const string OfficeFilesFilter = "Office files|*.doc;*.docx;*.docm;*.dot;*.dotx;*.dotm;*.xls;*.xlsx;*.xlsm;*.xlt;*.xltx;*.xltm;*.ppt;*.pptx;*.pptm;*.pot;*.potx;*.potm;*.pps;*.ppsx;*.ppsm|All files|*.*";

        public frmMain()
        {
            InitializeComponent();
            Instance = this;

            dt.Columns.Add("FilePath", typeof(string));
            dt.Columns.Add("SelectedPath", typeof(string));
            dtcustom.Columns.Add("Name", typeof(string));
            dtcustom.Columns.Add("Value", typeof(string));
            // New property rows start with the string type code; the label beside the grid lists
            // the codes 1 to 5.
            dtcustom.Columns.Add("Type", typeof(int)).DefaultValue = DocumentPropertyWriter.PropertyTypeString;
            dtcustom.Columns.Add("Delete", typeof(bool)).DefaultValue = false;
            dtcustom.Columns.Add("Default", typeof(bool)).DefaultValue = false;
            dgFiles.DataSource = dt;
            dgProperties.DataSource = dtcustom;

            // The three fixed choices stay at indexes 0 to 2; folders picked with the browse
            // button are appended after them.
            cmbOutputDir.Items.AddRange(new object[] { "[Original Location]", "[Preserve Folder Structure]", "{Source}" });
            cmbOutputDir.SelectedIndex = 0;
            chkKeepFolderStructure.Checked = Properties.Settings.Default.KeepFolderStructure;
        }

        /// <summary>
        /// adds an Office document to the list
        /// </summary>
        /// <returns>false if it is no Office document or listed already</returns>
        public bool AddFile(string FilePath, string OutputDir)
        {
            // A single file has no folder root, so SelectedPath is empty.
            return AddDocument(FilePath, "");
        }

        /// <summary>
        /// adds the Office documents of a folder and its subfolders
        /// </summary>
        public void AddFolder(string FolderPath, string OutputDir)
        {
            // Trimming the trailing separator stores the root in one form, so "C:\Docs\" and
            // "C:\Docs" both become "C:\Docs".
            FolderPath = Path.GetFullPath(FolderPath).TrimEnd(Path.DirectorySeparatorChar);
            // The whole recursive listing is built before any row is added, so if GetFiles throws,
            // e.g. on an unreadable subfolder, nothing from this folder is added.
            foreach (string file in Directory.GetFiles(FolderPath, "*", SearchOption.AllDirectories))
            {
                AddDocument(file, FolderPath);
            }
        }

        private bool AddDocument(string FilePath, string SelectedPath)
        {
            // Normalizing first lets a relative path and its full form count as the same file in
            // the duplicate check.
            FilePath = Path.GetFullPath(FilePath);
            // The check is a linear scan with an ordinal, case-sensitive comparison, so
            // "C:\A.docx" and "c:\a.docx" become two rows.
            if (!OfficeFileHelper.IsOfficeFile(FilePath) || dt.Rows.Cast<DataRow>().Any(r => r["FilePath"].ToString() == FilePath))
                return false;
            dt.Rows.Add(FilePath, SelectedPath);
            return true;
        }

        private void frmMain_Load(object sender, EventArgs e)
        {
            RecentItemsMenu.LoadAddFilesMenu();
            RecentItemsMenu.LoadAddFolderMenu();
            RecentItemsMenu.LoadImportListMenu();
            // The properties grid cannot add rows itself, so the first blank row is created here;
            // dgProperties_CellEndEdit relies on at least one row existing.
            dtcustom.Rows.Add();

            if (CommandLineProcessor.HasInputFiles)
            {
                // An argument that is neither an existing file nor an existing folder is skipped
                // without a message.
                foreach (string arg in AppState.Args)
                {
                    if (File.Exists(arg))
                        AddFile(arg, "");
                    else if (Directory.Exists(arg))
                        AddFolder(arg, "");
                }
            }
        }

        /// <summary>
        /// keeps a blank row last for the next property (the grid's own new row can't be edited under Mono)
        /// </summary>
        private void dgProperties_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // Adds a row only when the last row's Name is filled, which keeps exactly one blank
            // row at the end; an untouched blank Name is DBNull, and its ToString is "".
            if (dtcustom.Rows[dtcustom.Rows.Count - 1]["Name"].ToString() != "")
                dtcustom.Rows.Add();
        }

        private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Persists the user-scoped settings, such as KeepFolderStructure, once when the window
            // closes.
            Properties.Settings.Default.Save();
        }

        private void tsdbAddFile_ButtonClick(object sender, EventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Multiselect = true;
                dlg.Filter = OfficeFilesFilter;
                if (dlg.ShowDialog(this) != DialogResult.OK)
                    return;
                foreach (string file in dlg.FileNames)
                {
                    // A file goes into the recent list only if it was actually added, so
                    // duplicates and non-Office files are not recorded.
                    if (AddFile(file, ""))
                        RecentItemsMenu.AddFileToRecent(file);
                }
            }
        }

        private void tsdbAddFile_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // The drop-down item's text is used as the file path.
            if (AddFile(e.ClickedItem.Text, ""))
                RecentItemsMenu.AddFileToRecent(e.ClickedItem.Text);
        }

        private void tsdbAddFolder_ButtonClick(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dlg = new FolderBrowserDialog())
            {
                if (dlg.ShowDialog(this) != DialogResult.OK)
                    return;
                AddFolder(dlg.SelectedPath, "");
                // The folder is recorded even when it held no Office documents.
                RecentItemsMenu.AddFolderToRecent(dlg.SelectedPath);
            }
        }

        private void tsdbAddFolder_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // A recent folder that no longer exists is ignored without a message and is not
            // recorded again.
            if (!Directory.Exists(e.ClickedItem.Text))
                return;
            AddFolder(e.ClickedItem.Text, "");
            RecentItemsMenu.AddFolderToRecent(e.ClickedItem.Text);
        }

        private void tsdbImportList_ButtonClick(object sender, EventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Filter = "List files|*.txt;*.lst|All files|*.*";
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    ImportList(dlg.FileName);
            }
        }

        private void tsdbImportList_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            ImportList(e.ClickedItem.Text);
        }

        private void ImportList(string listfilepath)
        {
            ImportListHelper.ImportList(listfilepath);
            RecentItemsMenu.AddImportListToRecent(listfilepath);
            // Errors gathered during the import are shown once and then cleared, so the next
            // import doesn't repeat them; the list is recorded as recent either way.
            if (ImportListHelper.SilentAddErr != "")
            {
                AppState.ShowError(ImportListHelper.SilentAddErr);
                ImportListHelper.SilentAddErr = "";
            }
        }

        private void tsbLanguage_Click(object sender, EventArgs e)
        {
            using (frmLanguage frm = new frmLanguage())
            {
                // The dialog only stores the choice; the current UI language stays as it is.
                frm.ShowDialog(this);
            }
        }

        private void btnBrowseOutput_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dlg = new FolderBrowserDialog())
            {
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    cmbOutputDir.SelectedIndex = cmbOutputDir.Items.Add(dlg.SelectedPath);
            }
        }

        private void chkKeepFolderStructure_CheckedChanged(object sender, EventArgs e)
        {
            // Written to the settings at once but saved to disk only when the window closes.
            Properties.Settings.Default.KeepFolderStructure = chkKeepFolderStructure.Checked;
        }

        public void btnSetMetadata_Click(object sender, EventArgs e)
        {
            // Commits a cell still being edited into dtcustom before the run reads it.
            dgProperties.EndEdit();
            Err = "";
            OperationStopped = false;
            OperationPaused = false;
            // Uses the combo box text, which also holds a path typed by hand, since the box is not
            // a fixed list.
            cmbOutputDirText = cmbOutputDir.Text;
            // One step per report: with 3 documents, the bar is full after the third progress
            // report.
            progressBar1.Maximum = dt.Rows.Count;
            progressBar1.Value = 0;
            // Blocks a second start while busy, since RunWorkerAsync throws on a busy worker;
            // RunWorkerCompleted enables it again.
            btnSetMetadata.Enabled = false;
            backgroundWorker1.RunWorkerAsync();

            // In batch mode the caller waits for the run; completion reaches the UI thread through
            // its message queue, so without DoEvents IsBusy would stay true and the loop would
            // never end.
            while (AppState.IsBatch && backgroundWorker1.IsBusy)
            {
                Application.DoEvents();
            }
        }

        private void btnPause_Click(object sender, EventArgs e)
        {
            // The label shows the action the next click will take.
            OperationPaused = !OperationPaused;
            btnPause.Text = OperationPaused ? "Resume" : "Pause";
        }

        private void btnStop_Click(object sender, EventArgs e)
        {
            OperationStopped = true;
            // Stopping also clears the pause flag and resets the button label.
            OperationPaused = false;
            btnPause.Text = "Pause";
        }

        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread and passes dt plus the states of the three clear/delete
            // checkboxes.
            DocumentPropertyWriter.ProcessDocuments(dt, chkClearProperties.Checked, chkClearAllCustomProperties.Checked, chkDeleteAllProperties.Checked);
        }

        private void backgroundWorker1_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Each report advances the bar by its Step of 1 and shows the report's text as the
            // status line.
            progressBar1.PerformStep();
            lbStatus.Text = e.UserState.ToString();
        }

        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            btnSetMetadata.Enabled = true;
            lbStatus.Text = "Done.";
            if (e.Error != null)
                Err = Err + e.Error.Message + "\n";
            if (Err != "")
                AppState.ShowError(Err);
            if (ShowMaxDocumentsChanged)
                AppState.ShowMessage("The trial version changes no more than 5 documents. Buy the full version to change them all.");
        }

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.tsdbAddFile = new System.Windows.Forms.ToolStripSplitButton();
            this.tsdbAddFolder = new System.Windows.Forms.ToolStripSplitButton();
            this.tsdbImportList = new System.Windows.Forms.ToolStripSplitButton();
            this.tsbLanguage = new System.Windows.Forms.ToolStripButton();
            this.lbFiles = new System.Windows.Forms.Label();
            this.dgFiles = new System.Windows.Forms.DataGridView();
            this.lbProperties = new System.Windows.Forms.Label();
            this.dgProperties = new System.Windows.Forms.DataGridView();
            this.chkClearProperties = new System.Windows.Forms.CheckBox();
            this.chkClearAllCustomProperties = new System.Windows.Forms.CheckBox();
            this.chkDeleteAllProperties = new System.Windows.Forms.CheckBox();
            this.chkKeepBackup = new System.Windows.Forms.CheckBox();
            this.lbOutputDir = new System.Windows.Forms.Label();
            this.cmbOutputDir = new System.Windows.Forms.ComboBox();
            this.btnBrowseOutput = new System.Windows.Forms.Button();
            this.chkKeepFolderStructure = new System.Windows.Forms.CheckBox();
            this.btnSetMetadata = new System.Windows.Forms.Button();
            this.btnPause = new System.Windows.Forms.Button();
            this.btnStop = new System.Windows.Forms.Button();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.lbStatus = new System.Windows.Forms.Label();
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsdbAddFile,
            this.tsdbAddFolder,
            this.tsdbImportList,
            this.tsbLanguage});
            this.toolStrip1.Name = "toolStrip1";
            // 
            // tsdbAddFile
            // 
            this.tsdbAddFile.Name = "tsdbAddFile";
            this.tsdbAddFile.Text = "Add files";
            this.tsdbAddFile.ButtonClick += new System.EventHandler(this.tsdbAddFile_ButtonClick);
            this.tsdbAddFile.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.tsdbAddFile_DropDownItemClicked);
            // 
            // tsdbAddFolder
            // 
            this.tsdbAddFolder.Name = "tsdbAddFolder";
            this.tsdbAddFolder.Text = "Add folder";
            this.tsdbAddFolder.ButtonClick += new System.EventHandler(this.tsdbAddFolder_ButtonClick);
            this.tsdbAddFolder.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.tsdbAddFolder_DropDownItemClicked);
            // 
            // tsdbImportList
            // 
            this.tsdbImportList.Name = "tsdbImportList";
            this.tsdbImportList.Text = "Import list";
            this.tsdbImportList.ButtonClick += new System.EventHandler(this.tsdbImportList_ButtonClick);
            this.tsdbImportList.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.tsdbImportList_DropDownItemClicked);
            // 
            // tsbLanguage
            // 
            this.tsbLanguage.Name = "tsbLanguage";
            this.tsbLanguage.Text = "Language";
            this.tsbLanguage.Click += new System.EventHandler(this.tsbLanguage_Click);
            // 
            // lbFiles
            // 
            this.lbFiles.AutoSize = true;
            this.lbFiles.Location = new System.Drawing.Point(12, 32);
            this.lbFiles.Name = "lbFiles";
            this.lbFiles.Text = "Documents:";
            // 
            // dgFiles
            // 
            this.dgFiles.AllowUserToAddRows = false;
            this.dgFiles.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.dgFiles.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgFiles.Location = new System.Drawing.Point(12, 50);
            this.dgFiles.Name = "dgFiles";
            this.dgFiles.ReadOnly = true;
            this.dgFiles.Size = new System.Drawing.Size(760, 150);
            this.dgFiles.TabIndex = 0;
            // 
            // lbProperties
            // 
            this.lbProperties.AutoSize = true;
            this.lbProperties.Location = new System.Drawing.Point(12, 210);
            this.lbProperties.Name = "lbProperties";
            this.lbProperties.Text = "Properties to set (Type: 1 number, 2 boolean, 3 date, 4 string, 5 float):";
            // 
            // dgProperties
            // 
            this.dgProperties.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.dgProperties.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgProperties.AllowUserToAddRows = false;
            this.dgProperties.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgProperties.Location = new System.Drawing.Point(12, 228);
            this.dgProperties.Name = "dgProperties";
            this.dgProperties.Size = new System.Drawing.Size(760, 170);
            this.dgProperties.TabIndex = 1;
            this.dgProperties.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgProperties_CellEndEdit);
            // 
            // chkClearProperties
            // 
            this.chkClearProperties.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.chkClearProperties.AutoSize = true;
            this.chkClearProperties.Location = new System.Drawing.Point(12, 410);
            this.chkClearProperties.Name = "chkClearProperties";
            this.chkClearProperties.TabIndex = 2;
            this.chkClearProperties.Text = "Clear properties";
            // 
            // chkClearAllCustomProperties
            // 
            this.chkClearAllCustomProperties.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.chkClearAllCustomProperties.AutoSize = true;
            this.chkClearAllCustomProperties.Location = new System.Drawing.Point(180, 410);
            this.chkClearAllCustomProperties.Name = "chkClearAllCustomProperties";
            this.chkClearAllCustomProperties.TabIndex = 3;
            this.chkClearAllCustomProperties.Text = "Clear all custom properties";
            // 
            // chkDeleteAllProperties
            // 
            this.chkDeleteAllProperties.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.chkDeleteAllProperties.AutoSize = true;
            this.chkDeleteAllProperties.Location = new System.Drawing.Point(400, 410);
            this.chkDeleteAllProperties.Name = "chkDeleteAllProperties";
            this.chkDeleteAllProperties.TabIndex = 4;
            this.chkDeleteAllProperties.Text = "Delete all custom properties";
            // 
            // chkKeepBackup
            // 
            this.chkKeepBackup.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.chkKeepBackup.AutoSize = true;
            this.chkKeepBackup.Location = new System.Drawing.Point(630, 410);
            this.chkKeepBackup.Name = "chkKeepBackup";
            this.chkKeepBackup.TabIndex = 5;
            this.chkKeepBackup.Text = "Keep backup";
            // 
            // lbOutputDir
            // 
            this.lbOutputDir.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.lbOutputDir.AutoSize = true;
            this.lbOutputDir.Location = new System.Drawing.Point(12, 445);
            this.lbOutputDir.Name = "lbOutputDir";
            this.lbOutputDir.Text = "Output location:";
            // 
            // cmbOutputDir
            // 
            this.cmbOutputDir.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.cmbOutputDir.Location = new System.Drawing.Point(120, 442);
            this.cmbOutputDir.Name = "cmbOutputDir";
            this.cmbOutputDir.Size = new System.Drawing.Size(610, 21);
            this.cmbOutputDir.TabIndex = 6;
            // 
            // btnBrowseOutput
            // 
            this.btnBrowseOutput.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnBrowseOutput.Location = new System.Drawing.Point(740, 440);
            this.btnBrowseOutput.Name = "btnBrowseOutput";
            this.btnBrowseOutput.Size = new System.Drawing.Size(32, 24);
            this.btnBrowseOutput.TabIndex = 7;
            this.btnBrowseOutput.Text = "...";
            this.btnBrowseOutput.Click += new System.EventHandler(this.btnBrowseOutput_Click);
            // 
            // chkKeepFolderStructure
            // 
            this.chkKeepFolderStructure.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.chkKeepFolderStructure.AutoSize = true;
            this.chkKeepFolderStructure.Location = new System.Drawing.Point(120, 470);
            this.chkKeepFolderStructure.Name = "chkKeepFolderStructure";
            this.chkKeepFolderStructure.TabIndex = 8;
            this.chkKeepFolderStructure.Text = "Keep folder structure";
            this.chkKeepFolderStructure.CheckedChanged += new System.EventHandler(this.chkKeepFolderStructure_CheckedChanged);
            // 
            // btnSetMetadata
            // 
            this.btnSetMetadata.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.btnSetMetadata.Location = new System.Drawing.Point(12, 505);
            this.btnSetMetadata.Name = "btnSetMetadata";
            this.btnSetMetadata.Size = new System.Drawing.Size(150, 30);
            this.btnSetMetadata.TabIndex = 9;
            this.btnSetMetadata.Text = "Set properties";
            this.btnSetMetadata.Click += new System.EventHandler(this.btnSetMetadata_Click);
            // 
            // btnPause
            // 
            this.btnPause.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.btnPause.Location = new System.Drawing.Point(170, 505);
            this.btnPause.Name = "btnPause";
            this.btnPause.Size = new System.Drawing.Size(80, 30);
            this.btnPause.TabIndex = 10;
            this.btnPause.Text = "Pause";
            this.btnPause.Click += new System.EventHandler(this.btnPause_Click);
            // 
            // btnStop
            // 
            this.btnStop.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.btnStop.Location = new System.Drawing.Point(255, 505);
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new System.Drawing.Size(80, 30);
            this.btnStop.TabIndex = 11;
            this.btnStop.Text = "Stop";
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            // 
            // progressBar1
            // 
            this.progressBar1.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.progressBar1.Location = new System.Drawing.Point(345, 510);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(427, 20);
            this.progressBar1.Step = 1;
            // 
            // lbStatus
            // 
            this.lbStatus.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.lbStatus.AutoSize = true;
            this.lbStatus.Location = new System.Drawing.Point(12, 545);
            this.lbStatus.Name = "lbStatus";
            this.lbStatus.Text = "";
            // 
            // backgroundWorker1
            // 
            this.backgroundWorker1.WorkerReportsProgress = true;
            this.backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker1_DoWork);
            this.backgroundWorker1.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorker1_ProgressChanged);
            this.backgroundWorker1.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker1_RunWorkerCompleted);
            // 
            // frmMain
            // 
            this.ClientSize = new System.Drawing.Size(784, 570);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.lbFiles);
            this.Controls.Add(this.dgFiles);
            this.Controls.Add(this.lbProperties);
            this.Controls.Add(this.dgProperties);
            this.Controls.Add(this.chkClearProperties);
            this.Controls.Add(this.chkClearAllCustomProperties);
            this.Controls.Add(this.chkDeleteAllProperties);
            this.Controls.Add(this.chkKeepBackup);
            this.Controls.Add(this.lbOutputDir);
            this.Controls.Add(this.cmbOutputDir);
            this.Controls.Add(this.btnBrowseOutput);
            this.Controls.Add(this.chkKeepFolderStructure);
            this.Controls.Add(this.btnSetMetadata);
            this.Controls.Add(this.btnPause);
            this.Controls.Add(this.btnStop);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.lbStatus);
            this.Name = "frmMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Batch Edit Office Properties";
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmMain_FormClosing);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ToolStrip toolStrip1;
        /// <summary>
        /// The public controls and the worker can be reached from code outside this form.
        /// </summary>
        public System.Windows.Forms.ToolStripSplitButton tsdbAddFile;
        public System.Windows.Forms.ToolStripSplitButton tsdbAddFolder;
        public System.Windows.Forms.ToolStripSplitButton tsdbImportList;
        private System.Windows.Forms.ToolStripButton tsbLanguage;
        private System.Windows.Forms.Label lbFiles;
        private System.Windows.Forms.DataGridView dgFiles;
        private System.Windows.Forms.Label lbProperties;
        private System.Windows.Forms.DataGridView dgProperties;
        public System.Windows.Forms.CheckBox chkClearProperties;
        public System.Windows.Forms.CheckBox chkClearAllCustomProperties;
        public System.Windows.Forms.CheckBox chkDeleteAllProperties;
        public System.Windows.Forms.CheckBox chkKeepBackup;
        private System.Windows.Forms.Label lbOutputDir;
        public System.Windows.Forms.ComboBox cmbOutputDir;
        private System.Windows.Forms.Button btnBrowseOutput;
        private System.Windows.Forms.CheckBox chkKeepFolderStructure;
        private System.Windows.Forms.Button btnSetMetadata;
        private System.Windows.Forms.Button btnPause;
        private System.Windows.Forms.Button btnStop;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Label lbStatus;
        public System.ComponentModel.BackgroundWorker backgroundWorker1;
    }
}
