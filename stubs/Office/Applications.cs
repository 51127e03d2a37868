// Stand-in for Office: Word, Excel and PowerPoint as the program reaches them by late binding (CreateObject),
// offering only the members it calls. The documents' properties are read and written by DocumentProperties.
using Office;
using System.Runtime.InteropServices;

namespace Word
{
    [ComVisible(true), ProgId("Word.Application")]
    public class Application
    {
        public Document ActiveDocument { get { return new Document(); } }

        public void Quit() { }
    }

    public class Document : OpenDocument
    {
        public DocumentProperties BuiltInDocumentProperties(string path) { return Properties = DocumentProperties.Read(path); }
    }
}

namespace Excel
{
    [ComVisible(true), ProgId("Excel.Application")]
    public class Application
    {
        public Workbook ActiveWorkbook { get { return new Workbook(); } }

        public void Quit() { }
    }

    public class Workbook : OpenDocument
    {
        public DocumentProperties BuiltinDocumentProperties(string path) { return Properties = DocumentProperties.Read(path); }
    }
}

namespace PowerPoint
{
    [ComVisible(true), ProgId("PowerPoint.Application")]
    public class Application
    {
        public Presentation ActivePresentation { get { return new Presentation(); } }

        public void Quit() { }
    }

    public class Presentation : OpenDocument
    {
        public DocumentProperties BuiltInDocumentProperties(string path) { return Properties = DocumentProperties.Read(path); }
    }
}

namespace Office
{
    /// <summary>
    /// a document that an application has open: the file whose properties were read
    /// </summary>
    public class OpenDocument
    {
        protected DocumentProperties Properties;

        public void SaveAs(string path) { Properties.SaveAs(path); }
    }
}
