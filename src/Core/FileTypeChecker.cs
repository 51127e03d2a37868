/*
 * Classifies a path as a Word, Excel or PowerPoint file by its extension alone, without opening
 * the file; OfficeFileHelper accepts a path whose extension is in any of the three lists.
 */
using System;
using System.IO;
using System.Linq;

namespace Core
{
    /// <summary>
    /// Tells Word, Excel and PowerPoint files apart by their extension
    /// </summary>
    internal class FileTypeChecker
    {
        private static readonly string[] WordExtensions = { ".doc", ".docx", ".docm", ".dot", ".dotx", ".dotm" };
        private static readonly string[] ExcelExtensions = { ".xls", ".xlsx", ".xlsm", ".xlt", ".xltx", ".xltm" };
        private static readonly string[] PowerPointExtensions = { ".ppt", ".pptx", ".pptm", ".pot", ".potx", ".potm", ".pps", ".ppsx", ".ppsm" };

        /// <summary>
        /// Path.GetExtension keeps the leading dot and the result is lower-cased invariantly, so
        /// Report.DOCX matches .docx; a name without an extension gives an empty string and matches
        /// no list.
        /// </summary>
        private static bool HasExtension(string path, string[] extensions)
        {
            return extensions.Contains(Path.GetExtension(path).ToLowerInvariant());
        }

        public static bool IsWordDocument(string path)
        {
            return HasExtension(path, WordExtensions);
        }

        public static bool IsExcelWorkbook(string path)
        {
            return HasExtension(path, ExcelExtensions);
        }

        public static bool IsPowerPointPresentation(string path)
        {
            return HasExtension(path, PowerPointExtensions);
        }
    }

    internal class OfficeFileHelper
    {
        /// <summary>
        /// Checks Word, then Excel, then PowerPoint, stopping at the first match.
        /// </summary>
        public static bool IsOfficeFile(string path)
        {
            return FileTypeChecker.IsWordDocument(path) || FileTypeChecker.IsExcelWorkbook(path) || FileTypeChecker.IsPowerPointPresentation(path);
        }
    }
}
