/*
 * Test helpers that build minimal Office Open XML packages and read their properties back with the
 * Open XML SDK, independently of the program's own reader. Create picks the package kind from the
 * name's extension, writes a core Title and optional text custom properties, and returns the path.
 * Read gives six core properties, plus each custom property as its variant element name and text,
 * such as "lpwstr:new" or "i4:42", which lets tests check the stored type as well as the value.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.CustomProperties;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.VariantTypes;
using W = DocumentFormat.OpenXml.Wordprocessing;
using S = DocumentFormat.OpenXml.Spreadsheet;
using P = DocumentFormat.OpenXml.Presentation;

namespace BatchEditOfficeProperties.Tests
{
    /// <summary>
    /// makes small .docx, .xlsx and .pptx files and reads their properties back
    /// </summary>
    internal static class OfficeFiles
    {
        /// <summary>
        /// customTexts holds name and value pairs in turn, so its length must be even, or the last
        /// name's missing value throws. Property ids start at 2 and rise by one per pair, so the
        /// third pair (i = 4) gets id 4.
        /// </summary>
        public static string Create(string folder, string name, string title = "old title", params string[] customTexts)
        {
            string path = Path.Combine(folder, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            OpenXmlPackage package;
            // Any name not ending in .docx or .xlsx is made a presentation, and Read chooses the
            // kind by the same rule.
            if (name.EndsWith(".docx"))
            {
                WordprocessingDocument doc = WordprocessingDocument.Create(path, WordprocessingDocumentType.Document);
                doc.AddMainDocumentPart().Document = new W.Document(new W.Body());
                package = doc;
            }
            else if (name.EndsWith(".xlsx"))
            {
                SpreadsheetDocument doc = SpreadsheetDocument.Create(path, SpreadsheetDocumentType.Workbook);
                doc.AddWorkbookPart().Workbook = new S.Workbook(new S.Sheets());
                package = doc;
            }
            else
            {
                PresentationDocument doc = PresentationDocument.Create(path, PresentationDocumentType.Presentation);
                doc.AddPresentationPart().Presentation = new P.Presentation();
                package = doc;
            }
            // Disposing the package saves and closes the file, so Read or the program can open it
            // afterwards.
            using (package)
            {
                package.PackageProperties.Title = title;
                if (customTexts.Length > 0)
                {
                    var properties = new DocumentFormat.OpenXml.CustomProperties.Properties();
                    for (int i = 0; i < customTexts.Length; i += 2)
                    {
                        CustomDocumentProperty property = new CustomDocumentProperty { FormatId = "{D5CDD505-2E9C-101B-9397-08002B2CF9AE}", PropertyId = i / 2 + 2, Name = customTexts[i] };
                        property.AppendChild(new VTLPWSTR(customTexts[i + 1]));
                        properties.AppendChild(property);
                    }
                    package.AddNewPart<CustomFilePropertiesPart>().Properties = properties;
                }
            }
            return path;
        }

        /// <summary>
        /// the file's core properties by their Office names, and its custom ones as "type:value"
        /// </summary>
        public static Dictionary<string, string> Read(string path)
        {
            using (OpenXmlPackage package = path.EndsWith(".docx") ? (OpenXmlPackage)WordprocessingDocument.Open(path, false)
                : path.EndsWith(".xlsx") ? (OpenXmlPackage)SpreadsheetDocument.Open(path, false) : PresentationDocument.Open(path, false))
            {
                var p = package.PackageProperties;
                Dictionary<string, string> values = new Dictionary<string, string>
                {
                    { "Title", p.Title }, { "Subject", p.Subject }, { "Author", p.Creator }, { "Keywords", p.Keywords },
                    { "Comments", p.Description }, { "Category", p.Category },
                };
                CustomFilePropertiesPart part = package.GetPartsOfType<CustomFilePropertiesPart>().FirstOrDefault();
                // A file without custom properties yields only the six core keys, so a test can
                // check a custom property's absence with ContainsKey.
                if (part != null)
                {
                    foreach (CustomDocumentProperty property in part.Properties.Elements<CustomDocumentProperty>())
                        values[property.Name] = property.FirstChild.LocalName + ":" + property.FirstChild.InnerText;
                }
                return values;
            }
        }
    }
}
