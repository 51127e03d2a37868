/*
 * Edits the document properties of a batch of Office files through late-bound COM calls and saves
 * each edited copy to the output location chosen on the form. ProcessDocuments walks the rows of a
 * DataTable and honours the stop flag, the pause flag and the unlicensed document limit held on
 * frmMain.Instance. It works out a target path from cmbOutputDirText and hands each file to
 * UpdateDocumentProperties. That method opens the file in Word, Excel or PowerPoint through
 * OfficeApplicationHost, then resets or deletes properties or writes the rows of dtcustom, whose
 * values ResolveValue expands from placeholder and regex templates first. Failures are appended as
 * text to the form's Err string instead of being thrown, so the form instance carries both the
 * settings and the results.
 */
namespace Core
{
    /// <summary>
    /// All members are static and read their settings straight from frmMain.Instance, so every call
    /// assumes that form instance already exists.
    /// </summary>
    class DocumentPropertyWriter
    {
        /// <summary>
        /// Integer codes compared with each Office property's Type value and passed as the type
        /// argument when a custom property is added. Every switch below handles only these five
        /// codes; a property with any other code is left untouched.
        /// </summary>
        internal const int PropertyTypeNumber = 1;
        internal const int PropertyTypeBoolean = 2;
        internal const int PropertyTypeDate = 3;
        internal const int PropertyTypeString = 4;
        internal const int PropertyTypeFloat = 5;

        public static bool SkipPrompts = false;
        public static bool HasErrors = false;
        public static string PendingMessage = "";

        /// <summary>
        /// Each row must have "FilePath" and "SelectedPath" columns. Documents are handled one at a
        /// time on the calling thread, and progress goes out through the form's backgroundWorker1.
        /// </summary>
        public static string ProcessDocuments(System.Data.DataTable documents, bool resetBuiltIn, bool resetCustom, bool deleteCustom)
        {
            string result = "";
            // HasErrors is cleared at the start of each batch.
            HasErrors = false;
            for (int index = 0; index < documents.Rows.Count; index++)
            {
                // The counter lives on the form and is not reset here, so it counts documents
                // across batches. It is raised before the license check. Starting from 0,
                // documents one to five raise it to 1..5 and are processed; the sixth raises it to
                // 6, sets ShowMaxDocumentsChanged and leaves the loop before its progress report.
                BatchEditOfficeProperties.frmMain.Instance.DocumentsChanged++;
                if (!LicenseState.IsLicensed)
                {
                    if (BatchEditOfficeProperties.frmMain.Instance.DocumentsChanged > 5)
                    {
                        BatchEditOfficeProperties.frmMain.Instance.ShowMaxDocumentsChanged = true;
                        break;
                    }
                }
                // A stop request returns at once, before this document's target path is computed
                // and without sending a progress report.
                if (BatchEditOfficeProperties.frmMain.Instance.OperationStopped)
                {
                    return result;
                }
                // While paused, the loop keeps pumping the message queue so the form can clear
                // OperationPaused. A pause therefore takes effect only between documents, never
                // partway through one.
                while (BatchEditOfficeProperties.frmMain.Instance.OperationPaused)
                {
                    System.Windows.Forms.Application.DoEvents();
                }
                string targetPath = "";
                string sourcePath = documents.Rows[index]["FilePath"].ToString();
                string selectedPath = documents.Rows[index]["SelectedPath"].ToString();
                // The combo text selects the output mode. "[Original Location]" builds a sibling
                // named with an "_edited" suffix, so C:\Docs\a.docx gives C:\Docs\a_edited.docx.
                // UpdateDocumentProperties then saves through a temp file and moves it onto that
                // name.
                if (BatchEditOfficeProperties.frmMain.Instance.cmbOutputDirText.Trim() == "[Original Location]")
                {
                    string directory = System.IO.Path.GetDirectoryName(sourcePath);
                    targetPath = System.IO.Path.Combine(directory, System.IO.Path.GetFileNameWithoutExtension(sourcePath) + "_edited" + System.IO.Path.GetExtension(sourcePath));
                }
                else if (BatchEditOfficeProperties.frmMain.Instance.cmbOutputDirText.StartsWith("{Source}"))
                {
                    // Everything after the "{Source}" prefix is taken as a subfolder under the
                    // source's own folder. For C:\Docs\a.docx and the text "{Source}Out", the
                    // target is C:\Docs\Out\a.docx. UpdateDocumentProperties creates the folder if
                    // it is missing.
                    int prefixLength = "{Source}".Length;
                    string subFolder = BatchEditOfficeProperties.frmMain.Instance.cmbOutputDirText.Substring(prefixLength);
                    targetPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(sourcePath) + "\\" + subFolder, System.IO.Path.GetFileName(sourcePath));
                }
                else if (BatchEditOfficeProperties.frmMain.Instance.cmbOutputDirText.Trim() == "[Preserve Folder Structure]")
                {
                    // In this mode the target is the source path itself, so the save step deletes
                    // the existing file at that path and writes the edited document there.
                    targetPath = sourcePath;
                }
                else
                {
                    // Any other text is treated as an output folder. When a SelectedPath is
                    // present and KeepFolderStructure is on, the part of the source folder below
                    // SelectedPath is kept. For SelectedPath C:\In, source C:\In\x\y\a.docx and
                    // output D:\Out, the result is D:\Out\x\y\a.docx.
                    if (selectedPath != string.Empty && BatchEditOfficeProperties.Properties.Settings.Default.KeepFolderStructure)
                    {
                        // Substring requires the source folder to be at least as long as
                        // SelectedPath; otherwise it throws. This runs outside the try below, so
                        // such an exception leaves ProcessDocuments.
                        string relativeFolder = System.IO.Path.GetDirectoryName(sourcePath).Substring(selectedPath.Length);
                        // This is plain concatenation, so relativeFolder keeps its leading
                        // separator, which joins it to the output folder.
                        string targetFolder = BatchEditOfficeProperties.frmMain.Instance.cmbOutputDirText + relativeFolder;
                        targetPath = System.IO.Path.Combine(targetFolder, System.IO.Path.GetFileName(sourcePath));
                        if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(targetPath)))
                        {
                            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(targetPath));
                        }
                    }
                    else
                    {
                        targetPath = System.IO.Path.Combine(BatchEditOfficeProperties.frmMain.Instance.cmbOutputDirText, System.IO.Path.GetFileName(sourcePath));
                    }
                }
                // A failure on one document is appended to Err and the loop continues with the
                // next row.
                try
                {
                    UpdateDocumentProperties(sourcePath, targetPath, resetBuiltIn, resetCustom, deleteCustom);
                }
                catch (System.Exception ex)
                {
                    BatchEditOfficeProperties.frmMain form = BatchEditOfficeProperties.frmMain.Instance;
                    form.Err = form.Err + ex.Message + "\n";
                }

                // Progress is reported with percentage -1 and the name of the next file, or an
                // empty string after the last one, so the form can show which file comes next.
                if (index == documents.Rows.Count - 1)
                {
                    BatchEditOfficeProperties.frmMain.Instance.backgroundWorker1.ReportProgress(-1, "");
                }
                else
                {
                    BatchEditOfficeProperties.frmMain.Instance.backgroundWorker1.ReportProgress(-1, System.IO.Path.GetFileName(documents.Rows[(index + 1)]["FilePath"].ToString()));
                }
            }
            return result;
        }

        /// <summary>
        /// The three flags act independently and can be combined; only when all three are false are
        /// the dtcustom rows written. Errors are logged to Err, and any failure before SaveAs means
        /// nothing is written to targetPath.
        /// </summary>
        public static void UpdateDocumentProperties(string sourcePath, string targetPath, bool resetBuiltIn, bool resetCustom, bool deleteCustom)
        {
            // The target folder is created first. If that fails, the error is logged and the
            // method returns before any Office application is touched.
            if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(targetPath)))
            {
                try
                {
                    System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(targetPath));
                }
                catch (System.Exception ex)
                {
                    BatchEditOfficeProperties.frmMain form = BatchEditOfficeProperties.frmMain.Instance;
                    form.Err = form.Err + "Error Saving To: " + "\n" + sourcePath + "\n" + ex.Message + "\n";
                    return;
                }
            }
            // This runs before the Start call for the file type below, so every file begins from
            // the host's closed state.
            OfficeApplicationHost.CloseApplications();
            // Both maps are keyed by property name. Dictionary.Add throws on a repeated name, the
            // per-row catch logs it, and so the first row with a given name wins.
            System.Collections.Generic.Dictionary<string, string> values = new System.Collections.Generic.Dictionary<string, string>();
            System.Collections.Generic.Dictionary<string, int> types = new System.Collections.Generic.Dictionary<string, int>();
            string originalPath = "";
            // In original-location mode the real destination is kept in originalPath and SaveAs
            // writes to a new temp file instead. After Office is closed, that temp file is moved
            // onto originalPath.
            if (BatchEditOfficeProperties.frmMain.Instance.cmbOutputDirText == "[Original Location]")
            {
                originalPath = targetPath;
                targetPath = System.IO.Path.GetTempFileName();
            }
            if (originalPath != string.Empty)
            {
                // The backup sits beside the source as name.bak.ext, so a.docx becomes a.bak.docx.
                // A backup left by an earlier run is overwritten.
                if (BatchEditOfficeProperties.frmMain.Instance.chkKeepBackup.Checked)
                {
                    string backupPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(sourcePath), System.IO.Path.GetFileNameWithoutExtension(sourcePath) + ".bak" + System.IO.Path.GetExtension(sourcePath));
                    System.IO.File.Copy(sourcePath, backupPath, true);
                }
            }
            try
            {
                object officeObject = null;
                object document = null;
                // In the Word path the source is copied to a temp name with the same extension,
                // and that copy's path is the argument of the BuiltInDocumentProperties call. The
                // Excel and PowerPoint paths pass sourcePath itself.
                if (FileTypeChecker.IsWordDocument(sourcePath))
                {
                    string tempCopy = System.IO.Path.GetTempFileName() + System.IO.Path.GetExtension(sourcePath);
                    System.IO.File.Copy(sourcePath, tempCopy, true);
                    OfficeApplicationHost.StartWord();
                    // Fixed 1500 ms pauses surround the ActiveDocument read; this path has no
                    // other readiness check.
                    System.Threading.Thread.Sleep(1500);
                    object activeDocument = OfficeApplicationHost.WordApplication.GetType().InvokeMember("ActiveDocument", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, OfficeApplicationHost.WordApplication, null);
                    System.Threading.Thread.Sleep(1500);
                    officeObject = activeDocument.GetType().InvokeMember("BuiltInDocumentProperties", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, activeDocument, new object[] {
					tempCopy
				});
                    // document keeps the Document, Workbook or Presentation object for the later
                    // SaveAs, while officeObject holds its built-in property collection.
                    document = activeDocument;
                }
                else if (FileTypeChecker.IsExcelWorkbook(sourcePath))
                {
                    OfficeApplicationHost.StartExcel();
                    object activeWorkbook = OfficeApplicationHost.ExcelApplication.GetType().InvokeMember("ActiveWorkbook", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, OfficeApplicationHost.ExcelApplication, null);
                    officeObject = activeWorkbook.GetType().InvokeMember("BuiltinDocumentProperties", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, activeWorkbook, new object[] {
					sourcePath
				});
                    document = activeWorkbook;
                }
                else if (FileTypeChecker.IsPowerPointPresentation(sourcePath))
                {
                    OfficeApplicationHost.StartPowerPoint();
                    object activePresentation = OfficeApplicationHost.PowerPointApplication.GetType().InvokeMember("ActivePresentation", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, OfficeApplicationHost.PowerPointApplication, null);
                    officeObject = activePresentation.GetType().InvokeMember("BuiltInDocumentProperties", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, activePresentation, new object[] {
					sourcePath
				});
                    document = activePresentation;
                }
                else
                {
                    // A file that no checker accepts is logged and skipped, and nothing is saved
                    // for it.
                    BatchEditOfficeProperties.frmMain form = BatchEditOfficeProperties.frmMain.Instance;
                    form.Err = form.Err + "File Not Supported:" + "\n" + sourcePath + "\n";
                    return;
                }

                // Office collections are indexed from 1, so the loop runs from 1 to Count
                // inclusive. Each value is set to a neutral value for its type: false, the current
                // time, an empty string, 0f or 0.
                if (resetBuiltIn)
                {
                    object countValue = officeObject.GetType().InvokeMember("Count", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, officeObject, null);
                    for (int count = (int)countValue, i = 1; i <= count; i++)
                    {
                        object property = officeObject.GetType().InvokeMember("Item", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, officeObject, new object[] {
						i
					});
                        // A property whose Type read or Value write fails is skipped silently, and
                        // the loop goes on to the next index.
                        try
                        {
                            object typeValue = property.GetType().InvokeMember("Type", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, property, null);
                            int propertyType = (int)typeValue;
                            switch (propertyType)
                            {
                                case PropertyTypeBoolean:
                                    property.GetType().InvokeMember("Value", System.Reflection.BindingFlags.SetProperty, null, property, new object[] {
									false
								});
                                    break;
                                case PropertyTypeDate:
                                    property.GetType().InvokeMember("Value", System.Reflection.BindingFlags.SetProperty, null, property, new object[] {
									System.DateTime.Now
								});
                                    break;
                                case PropertyTypeString:
                                    property.GetType().InvokeMember("Value", System.Reflection.BindingFlags.SetProperty, null, property, new object[] {
									string.Empty
								});
                                    break;
                                case PropertyTypeFloat:
                                    property.GetType().InvokeMember("Value", System.Reflection.BindingFlags.SetProperty, null, property, new object[] {
									0f
								});
                                    break;
                                case PropertyTypeNumber:
                                    property.GetType().InvokeMember("Value", System.Reflection.BindingFlags.SetProperty, null, property, new object[] {
									0
								});
                                    break;
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                // Custom values are reset with the same neutral values as the built-in ones, but
                // there is no per-item try. One failing property sends control to the outer catch,
                // and the document is then not saved.
                if (resetCustom)
                {
                    object collection = officeObject.GetType().InvokeMember("CustomDocumentProperties", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, officeObject, null);
                    object countValue = collection.GetType().InvokeMember("Count", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, collection, null);
                    for (int count = (int)countValue, i = 1; i <= count; i++)
                    {
                        object property = collection.GetType().InvokeMember("Item", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, collection, new object[] {
						i
					});
                        object typeValue = property.GetType().InvokeMember("Type", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, property, null);
                        int propertyType = (int)typeValue;
                        switch (propertyType)
                        {
                            case PropertyTypeBoolean:
                                property.GetType().InvokeMember("Value", System.Reflection.BindingFlags.SetProperty, null, property, new object[] {
								false
							});
                                break;
                            case PropertyTypeDate:
                                property.GetType().InvokeMember("Value", System.Reflection.BindingFlags.SetProperty, null, property, new object[] {
								System.DateTime.Now
							});
                                break;
                            case PropertyTypeString:
                                property.GetType().InvokeMember("Value", System.Reflection.BindingFlags.SetProperty, null, property, new object[] {
								string.Empty
							});
                                break;
                            case PropertyTypeFloat:
                                property.GetType().InvokeMember("Value", System.Reflection.BindingFlags.SetProperty, null, property, new object[] {
								0f
							});
                                break;
                            case PropertyTypeNumber:
                                property.GetType().InvokeMember("Value", System.Reflection.BindingFlags.SetProperty, null, property, new object[] {
								0
							});
                                break;
                        }
                    }
                }
                if (deleteCustom)
                {
                    object collection = officeObject.GetType().InvokeMember("CustomDocumentProperties", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, officeObject, null);
                    object countValue = collection.GetType().InvokeMember("Count", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, collection, null);
                    // Items are deleted from Count down to 1 so that removing item i does not
                    // shift the indices still to be visited. With three items, the loop deletes 3,
                    // 2 and then 1.
                    for (int count = (int)countValue, i = count; i >= 1; i--)
                    {
                        object property = collection.GetType().InvokeMember("Item", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, collection, new object[] {
						i
					});
                        property.GetType().InvokeMember("Delete", System.Reflection.BindingFlags.InvokeMethod, null, property, null);
                    }
                }
                // Values are written only when no reset or delete was requested, so choosing any
                // flag skips the dtcustom rows entirely.
                if (!resetCustom && !resetBuiltIn && !deleteCustom)
                {
                    for (int row = 0; row < BatchEditOfficeProperties.frmMain.Instance.dtcustom.Rows.Count; row++)
                    {
                        // A row counts only if its Name and Value are non-blank after trimming and
                        // neither its Delete nor its Default cell reads "True".
                        if (BatchEditOfficeProperties.frmMain.Instance.dtcustom.Rows[row]["Name"].ToString().Trim() != string.Empty && BatchEditOfficeProperties.frmMain.Instance.dtcustom.Rows[row]["Value"].ToString().Trim() != string.Empty && BatchEditOfficeProperties.frmMain.Instance.dtcustom.Rows[row]["Delete"].ToString() != bool.TrueString && BatchEditOfficeProperties.frmMain.Instance.dtcustom.Rows[row]["Default"].ToString() != bool.TrueString)
                        {
                            try
                            {
                                // The Value cell is a template, expanded against this file's
                                // current property value. A Type cell that is not an integer makes
                                // int.Parse throw, and only that row is logged.
                                string resolved = ResolveValue(BatchEditOfficeProperties.frmMain.Instance.dtcustom.Rows[row]["Name"].ToString(), officeObject, sourcePath, BatchEditOfficeProperties.frmMain.Instance.dtcustom.Rows[row]["Value"].ToString());
                                int typeNumber = int.Parse(BatchEditOfficeProperties.frmMain.Instance.dtcustom.Rows[row]["Type"].ToString());
                                values.Add(BatchEditOfficeProperties.frmMain.Instance.dtcustom.Rows[row]["Name"].ToString(), resolved);
                                types.Add(BatchEditOfficeProperties.frmMain.Instance.dtcustom.Rows[row]["Name"].ToString(), typeNumber);
                            }
                            catch (System.Exception ex)
                            {
                                BatchEditOfficeProperties.frmMain form = BatchEditOfficeProperties.frmMain.Instance;
                                form.Err = form.Err + sourcePath + "\n" + form.dtcustom.Rows[row]["Name"].ToString() + ": " + ex.Message + "\n";
                            }
                        }
                    }
                    // Both counts are read once before the loop, so custom properties added later
                    // in this loop are not searched for the names that follow.
                    object builtInCountValue = officeObject.GetType().InvokeMember("Count", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, officeObject, null);
                    int builtInCount = (int)builtInCountValue;
                    object customProperties = officeObject.GetType().InvokeMember("CustomDocumentProperties", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, officeObject, null);
                    object customCountValue = customProperties.GetType().InvokeMember("Count", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, customProperties, null);
                    int customCount = (int)customCountValue;
                    // For each name, the built-in properties are tried first, then the custom
                    // ones. If neither has the name, a new custom property is added. The text is
                    // always parsed by the row's type code, not by the existing property's own
                    // type.
                    foreach (System.Collections.Generic.KeyValuePair<string, string> pair in values)
                    {
                        string name = pair.Key;
                        string value = pair.Value;
                        int propertyType = types[name];
                        bool found = false;
                        // The scan does not stop at a match, so every built-in item whose name
                        // matches is set.
                        for (int index = 1; index <= builtInCount; index++)
                        {
                            object property = officeObject.GetType().InvokeMember("Item", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, officeObject, new object[] {
							index
						});
                            object propertyName = property.GetType().InvokeMember("Name", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, property, null);
                            // Names are compared case-insensitively and untrimmed, so "title"
                            // matches a property named "Title".
                            if (name.ToLower() == propertyName.ToString().ToLower())
                            {
                                try
                                {
                                    // found is set before the value is parsed, so a parse or write
                                    // failure still counts as a match. The error is logged and no
                                    // custom property of that name is added.
                                    found = true;
                                    switch (propertyType)
                                    {
                                        case PropertyTypeBoolean:
                                            property.GetType().InvokeMember("Value", System.Reflection.BindingFlags.SetProperty, null, property, new object[] {
										bool.Parse(value)
									});
                                            break;
                                        case PropertyTypeDate:
                                            property.GetType().InvokeMember("Value", System.Reflection.BindingFlags.SetProperty, null, property, new object[] {
										System.DateTime.Parse(value)
									});
                                            break;
                                        case PropertyTypeString:
                                            property.GetType().InvokeMember("Value", System.Reflection.BindingFlags.SetProperty, null, property, new object[] {
										value
									});
                                            break;
                                        case PropertyTypeFloat:
                                            property.GetType().InvokeMember("Value", System.Reflection.BindingFlags.SetProperty, null, property, new object[] {
										float.Parse(value)
									});
                                            break;
                                        case PropertyTypeNumber:
                                            property.GetType().InvokeMember("Value", System.Reflection.BindingFlags.SetProperty, null, property, new object[] {
										int.Parse(value)
									});
                                            break;
                                    }
                                }
                                catch (System.Exception ex)
                                {
                                    BatchEditOfficeProperties.frmMain form = BatchEditOfficeProperties.frmMain.Instance;
                                    form.Err = form.Err + sourcePath + "\n" + name + ": " + ex.Message + "\n";
                                }
                            }
                        }
                        if (!found)
                        {
                            for (int index = 1; index <= customCount; index++)
                            {
                                object property = customProperties.GetType().InvokeMember("Item", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, customProperties, new object[] {
								index
							});
                                object propertyName = property.GetType().InvokeMember("Name", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, property, null);
                                if (name.ToLower() == propertyName.ToString().ToLower())
                                {
                                    try
                                    {
                                        found = true;
                                        switch (propertyType)
                                        {
                                            case PropertyTypeBoolean:
                                                property.GetType().InvokeMember("Value", System.Reflection.BindingFlags.SetProperty, null, property, new object[] {
											bool.Parse(value)
										});
                                                break;
                                            case PropertyTypeDate:
                                                property.GetType().InvokeMember("Value", System.Reflection.BindingFlags.SetProperty, null, property, new object[] {
											System.DateTime.Parse(value)
										});
                                                break;
                                            case PropertyTypeString:
                                                property.GetType().InvokeMember("Value", System.Reflection.BindingFlags.SetProperty, null, property, new object[] {
											value
										});
                                                break;
                                            case PropertyTypeFloat:
                                                property.GetType().InvokeMember("Value", System.Reflection.BindingFlags.SetProperty, null, property, new object[] {
											float.Parse(value)
										});
                                                break;
                                            case PropertyTypeNumber:
                                                property.GetType().InvokeMember("Value", System.Reflection.BindingFlags.SetProperty, null, property, new object[] {
											int.Parse(value)
										});
                                                break;
                                        }
                                    }
                                    catch (System.Exception ex)
                                    {
                                        BatchEditOfficeProperties.frmMain form = BatchEditOfficeProperties.frmMain.Instance;
                                        form.Err = form.Err + sourcePath + "\n" + name + ": " + ex.Message + "\n";
                                    }
                                }
                            }
                        }
                        if (!found)
                        {
                            // The four Add arguments are the name, false for LinkToContent, the
                            // type code and the parsed value. A parse failure or a rejected Add is
                            // logged for this name only.
                            try
                            {
                                switch (propertyType)
                                {
                                    case PropertyTypeBoolean:
                                        customProperties.GetType().InvokeMember("Add", System.Reflection.BindingFlags.InvokeMethod, null, customProperties, new object[] {
									name,
									false,
									propertyType,
									bool.Parse(value)
								});
                                        break;
                                    case PropertyTypeDate:
                                        customProperties.GetType().InvokeMember("Add", System.Reflection.BindingFlags.InvokeMethod, null, customProperties, new object[] {
									name,
									false,
									propertyType,
									System.DateTime.Parse(value)
								});
                                        break;
                                    case PropertyTypeString:
                                        customProperties.GetType().InvokeMember("Add", System.Reflection.BindingFlags.InvokeMethod, null, customProperties, new object[] {
									name,
									false,
									propertyType,
									value
								});
                                        break;
                                    case PropertyTypeFloat:
                                        customProperties.GetType().InvokeMember("Add", System.Reflection.BindingFlags.InvokeMethod, null, customProperties, new object[] {
									name,
									false,
									propertyType,
									float.Parse(value)
								});
                                        break;
                                    case PropertyTypeNumber:
                                        customProperties.GetType().InvokeMember("Add", System.Reflection.BindingFlags.InvokeMethod, null, customProperties, new object[] {
									name,
									false,
									propertyType,
									int.Parse(value)
								});
                                        break;
                                }
                            }
                            catch (System.Exception ex)
                            {
                                BatchEditOfficeProperties.frmMain form = BatchEditOfficeProperties.frmMain.Instance;
                                form.Err = form.Err + sourcePath + "\n" + name + ": " + ex.Message + "\n";
                            }
                        }
                    }
                }
                // Any file already at the target is deleted after its attributes are reset to
                // Normal, so a read-only flag does not block the delete. In original-location mode
                // this is the empty file that GetTempFileName created.
                if (System.IO.File.Exists(targetPath))
                {
                    System.IO.FileInfo targetFile = new System.IO.FileInfo(targetPath);
                    targetFile.Attributes = System.IO.FileAttributes.Normal;
                    targetFile.Delete();
                }

                // SaveAs is given only the path, so the file format is left to the application.
                document.GetType().InvokeMember("SaveAs", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.IgnoreReturn, null, document, new object[] {
				targetPath
			});

                // Office is closed before the move, then any existing file at originalPath is
                // cleared and deleted and the temp file is moved onto its name.
                if (BatchEditOfficeProperties.frmMain.Instance.cmbOutputDirText == "[Original Location]")
                {
                    OfficeApplicationHost.CloseApplications();
                    if (System.IO.File.Exists(originalPath))
                    {
                        System.IO.FileInfo originalFile = new System.IO.FileInfo(originalPath);
                        originalFile.Attributes = System.IO.FileAttributes.Normal;
                        originalFile.Delete();
                    }
                    System.IO.File.Move(targetPath, originalPath);
                }
            }
            catch (System.Exception ex)
            {
                // Any other failure while opening, editing or saving is logged under an "Error
                // Saving To" header with the source path.
                BatchEditOfficeProperties.frmMain form = BatchEditOfficeProperties.frmMain.Instance;
                form.Err = form.Err + "Error Saving To: " + "\n" + sourcePath + "\n" + ex.Message + "\n";
            }
        }

        /// <summary>
        /// Returns template with its placeholders expanded, using this file's current value for
        /// propertyName as the input to every regex token. That value is looked up among the
        /// built-in properties first and then among the custom ones; names are compared
        /// case-insensitively after trimming.
        /// </summary>
        private static string ResolveValue(string propertyName, object officeObject, string filePath, string template)
        {
            string currentValue = "";

            object countValue = officeObject.GetType().InvokeMember("Count", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, officeObject, null);
            int builtInCount = (int)countValue;
            bool found = false;
            int index = 1;

            // The scan does not stop at a match, so if several items share the name, the last one
            // wins. A value that cannot be read becomes an empty string.
            for (;;)
            {
                if (index > builtInCount)
                    break;
                object property = officeObject.GetType().InvokeMember("Item", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, officeObject, new object[] {
				index
			});
                object nameValue = property.GetType().InvokeMember("Name", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, property, null);
                if (propertyName.ToLower().Trim() == nameValue.ToString().ToLower().Trim())
                {
                    found = true;
                    try
                    {
                        object propertyValue = property.GetType().InvokeMember("Value", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, property, new object[] {
						
					});
                        currentValue = propertyValue.ToString();
                    }
                    catch
                    {
                        currentValue = "";
                    }
                }
                index++;
            }

            object customObject = officeObject.GetType().InvokeMember("CustomDocumentProperties", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, officeObject, null);
            object customCountValue = customObject.GetType().InvokeMember("Count", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, customObject, null);
            int customCount = (int)customCountValue;
            int customIndex;
            // Custom properties are searched only when no built-in property has the name. If
            // neither has it, currentValue stays empty.
            if (!found)
            {
                customIndex = 1;
                for (;;)
                {
                    if (customIndex > customCount)
                        break;
                    object property = customObject.GetType().InvokeMember("Item", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, customObject, new object[] {
					customIndex
				});
                    object nameValue = property.GetType().InvokeMember("Name", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, property, null);
                    if (propertyName.ToLower().Trim() == nameValue.ToString().ToLower().Trim())
                    {
                        found = true;
                        try
                        {
                            object propertyValue = property.GetType().InvokeMember("Value", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.GetProperty, null, property, new object[] {
							
						});
                            currentValue = propertyValue.ToString();
                        }
                        catch
                        {
                            currentValue = "";
                        }
                    }
                    customIndex++;
                }
            }
            // The time is taken once, so every currentdatetime token in a single template shows
            // the same instant.
            System.DateTime now = System.DateTime.Now;
            string fileName = System.IO.Path.GetFileName(filePath);
            string fileNameWithoutExtension = System.IO.Path.GetFileNameWithoutExtension(filePath);
            string parentFolder = System.IO.Path.GetFileName(System.IO.Path.GetDirectoryName(filePath));
            string fullPath = filePath;
            string directory = System.IO.Path.GetDirectoryName(filePath);
            // All file tokens come from the source file on disk, not from the document's
            // properties.
            System.IO.FileInfo fileInfo = new System.IO.FileInfo(filePath);
            string result = template;
            // The simple tokens close with "%}". For C:\Docs\Q1\report.docx,
            // "{%ParentFolder%}/{%Filename%}" becomes "Q1/report.docx". {%CustomData%} is replaced
            // last, so token text inside the property value is not expanded by these Replace
            // calls.
            result = result.Replace("{%FileCreated-Seconds%}", fileInfo.CreationTime.ToString("ss")).Replace("{%FileCreated-Minutes%}", fileInfo.CreationTime.ToString("mm")).Replace("{%FileCreated-Hours%}", fileInfo.CreationTime.ToString("HH")).Replace("{%FileCreated-Year%}", fileInfo.CreationTime.ToString("yyyy")).Replace("{%FileCreated-Month%}", fileInfo.CreationTime.ToString("MM")).Replace("{%FileCreated-Day%}", fileInfo.CreationTime.ToString("dd")).Replace("{%FileCreated-DateTime%}", fileInfo.CreationTime.ToString()).Replace("{%FileCreated-Time%}", fileInfo.CreationTime.ToShortTimeString()).Replace("{%FileCreated-Date%}", fileInfo.CreationTime.ToShortDateString()).Replace("{%FileAccessed-DateTime%}", fileInfo.LastAccessTime.ToString()).Replace("{%FileCreated-DateTime%}", fileInfo.CreationTime.ToString()).Replace("{%FileChanged-DateTime%}", fileInfo.LastWriteTime.ToString()).Replace("{%FilePathWithoutFilename%}", directory).Replace("{%ParentFolder%}", parentFolder).Replace("{%FilePath%}", fullPath).Replace("{%FilenameWithoutExtension%}", fileNameWithoutExtension).Replace("{%Filename%}", fileName).Replace("{%CustomData%}", currentValue);
            // Regex tokens take the form "{%random:PATTERN}%...{%regex:TEMPLATE}%", closing with
            // "}%". The span from the token start to the end of the regex part is replaced by
            // ReplaceMatches' result, which also drops any text between the two parts. Each token
            // needs its closing "}%"; without it Substring throws and the caller logs the row.
            int position = 0;
            for (;;)
            {
                position = result.IndexOf("{%random:", position);
                if (position >= 0)
                {
                    int start = position;
                    position += ("{%random:").Length;
                    int closeIndex = result.IndexOf("}%", position + 1);
                    string pattern = result.Substring(position, closeIndex - position);
                    int regexStart = result.IndexOf("{%regex:", closeIndex);
                    int regexEnd = result.IndexOf("}%", regexStart + 1);
                    // When no "{%regex:" follows, the token stays in place and the search resumes
                    // after its prefix.
                    if (regexStart >= 0)
                    {
                        regexStart += ("{%regex:").Length;
                        string replacementTemplate = result.Substring(regexStart, regexEnd - regexStart);
                        string decodedPattern = TextLinks.Unescape(pattern);
                        string replaced = ReplaceMatches(currentValue, decodedPattern, replacementTemplate);
                        regexEnd += ("}%").Length;
                        if (regexEnd < result.Length)
                        {
                            result = result.Substring(0, start) + replaced + result.Substring(regexEnd);
                        }
                        else
                        {
                            result = result.Substring(0, start) + replaced;
                        }
                        // The search resumes after the inserted text, so tokens inside the
                        // replacement are not expanded by this loop.
                        position = start + replaced.Length;
                    }
                    continue;
                }
                break;
            }
            // This form differs from random only in turning "\{" and "\}" back into braces after
            // unescaping, so a pattern can contain braces. It too matches against currentValue.
            position = 0;
            for (;;)
            {
                position = result.IndexOf("{%customdata:", position);
                if (position >= 0)
                {
                    int start = position;
                    position += ("{%customdata:").Length;
                    int closeIndex = result.IndexOf("}%", position + 1);
                    string pattern = result.Substring(position, closeIndex - position);
                    int regexStart = result.IndexOf("{%regex:", closeIndex);
                    int regexEnd = result.IndexOf("}%", regexStart + 1);
                    if (regexStart >= 0)
                    {
                        regexStart += ("{%regex:").Length;
                        string replacementTemplate = result.Substring(regexStart, regexEnd - regexStart);
                        string decodedPattern = TextLinks.Unescape(pattern);
                        decodedPattern = decodedPattern.Replace("\\{", "{").Replace("\\}", "}");
                        string replaced = ReplaceMatches(currentValue, decodedPattern, replacementTemplate);
                        regexEnd += ("}%").Length;
                        if (regexEnd < result.Length)
                        {
                            result = result.Substring(0, start) + replaced + result.Substring(regexEnd);
                        }
                        else
                        {
                            result = result.Substring(0, start) + replaced;
                        }
                        position = start + replaced.Length;
                    }
                    continue;
                }
                break;
            }
            // Here the pattern is used exactly as written, with no unescaping. With currentValue
            // "INV-0042", the template "{%regexstring:\d+}%{%regex:#{%groupvalue:0%}}%" gives
            // pattern "\d+" and replacement template "#{%groupvalue:0%}". The result is
            // "INV-#0042".
            position = 0;
            for (;;)
            {
                position = result.IndexOf("{%regexstring:", position);
                if (position >= 0)
                {
                    int start = position;
                    position += ("{%regexstring:").Length;
                    int closeIndex = result.IndexOf("}%", position + 1);
                    string pattern = result.Substring(position, closeIndex - position);
                    int regexStart = result.IndexOf("{%regex:", closeIndex);
                    int regexEnd = result.IndexOf("}%", regexStart + 1);
                    if (regexStart >= 0)
                    {
                        regexStart += ("{%regex:").Length;
                        string replacementTemplate = result.Substring(regexStart, regexEnd - regexStart);
                        string replaced = ReplaceMatches(currentValue, pattern, replacementTemplate);
                        regexEnd += ("}%").Length;
                        if (regexEnd < result.Length)
                        {
                            result = result.Substring(0, start) + replaced + result.Substring(regexEnd);
                        }
                        else
                        {
                            result = result.Substring(0, start) + replaced;
                        }
                        position = start + replaced.Length;
                    }
                    continue;
                }
                break;
            }
            // "{%currentdatetime:FORMAT}%" becomes now formatted with FORMAT, so
            // "{%currentdatetime:yyyy}%" yields the four-digit year. The search always restarts at
            // index 0, so this step also expands tokens that earlier steps inserted.
            for (;;)
            {
                int start = result.IndexOf("{%currentdatetime:");
                if (start >= 0)
                {
                    int formatStart = start + ("{%currentdatetime:").Length;
                    int formatEnd = result.IndexOf("}%", formatStart);
                    string format = result.Substring(formatStart, formatEnd - formatStart);
                    string rest = "";
                    // The remainder is kept only when the token does not end the string; otherwise
                    // nothing follows the formatted date.
                    if (formatEnd < result.Length - 1)
                    {
                        rest = result.Substring(formatEnd + ("}%").Length);
                    }
                    result = result.Substring(0, start) + now.ToString(format) + rest;
                    continue;
                }
                break;
            }
            return result;
        }

        /// <summary>
        /// All matches are found on the original input, then each one is replaced in order with
        /// template, after its group placeholders are filled. The regex has no options, so matching
        /// is case-sensitive, and an invalid pattern throws, which the caller logs.
        /// </summary>
        private static string ReplaceMatches(string input, string pattern, string template)
        {
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(pattern);
            System.Text.RegularExpressions.MatchCollection matches = regex.Matches(input);
            string result = input;
            int offset = 0;
            for (int i = 0; i < matches.Count; i++)
            {
                string replacement = template;
                int position = 0;
                for (;;)
                {
                    // Group placeholders take the form "{%groupvalue:NAME%}", closing with "%}"
                    // rather than the "}%" used outside. NAME may be a number such as 0 for the
                    // whole match, or a named group. An unknown group name gives an empty string.
                    position = replacement.IndexOf("{%groupvalue:", position);
                    if (position >= 0)
                    {
                        int end = replacement.IndexOf("%}", position + 1);
                        string groupName = replacement.Substring(position + "{%groupvalue:".Length, end - position - "{%groupvalue:".Length);
                        // When "%}" ends the template, nothing follows it; otherwise the text
                        // after it is kept. For "#{%groupvalue:0%}", end is 15 and the length is
                        // 17, so only "#" plus the group value remains.
                        if (end + 1 < replacement.Length - 1)
                        {
                            replacement = replacement.Substring(0, position) + matches[i].Groups[groupName].Value + replacement.Substring(end + ("%}").Length);
                        }
                        else
                        {
                            replacement = replacement.Substring(0, position) + matches[i].Groups[groupName].Value;
                        }
                        // Moving past the inserted value keeps group text that itself contains
                        // "{%groupvalue:" from being expanded again.
                        position += matches[i].Groups[groupName].Value.Length;
                        continue;
                    }
                    break;
                }
                // Match indices refer to the original input, so offset adds the length change of
                // the earlier replacements. Replacing "0042" at index 4 with "#0042" adds 1, and
                // the next match is shifted by 1.
                result = result.Substring(0, matches[i].Index + offset) + replacement + result.Substring(matches[i].Index + matches[i].Value.Length + offset);
                offset += replacement.Length - matches[i].Value.Length;
            }
            return result;
        }
    }
}
