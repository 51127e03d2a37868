// Stand-in for Office: the built-in and custom document properties of an Office Open XML file,
// read into memory with DocumentFormat.OpenXml and written, changed, by the document's SaveAs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.CustomProperties;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.VariantTypes;

namespace Office
{
    public class DocumentProperties
    {
        private const string CustomFormatId = "{D5CDD505-2E9C-101B-9397-08002B2CF9AE}";
        private readonly byte[] content;
        private readonly string extension;
        private readonly List<DocumentProperty> builtIn = new List<DocumentProperty>();

        /// <summary>
        /// Only ten built-in properties are read here, in this fixed order. Office's
        /// BuiltInDocumentProperties holds many more, such as Company and Manager, so Count and
        /// index positions differ from Office.
        /// </summary>
        private DocumentProperties(byte[] content, string extension)
        {
            this.content = content;
            this.extension = extension;
            CustomDocumentProperties = new CustomProperties();
            using (OpenXmlPackage package = OpenPackage(new MemoryStream(content), false))
            {
                IPackageProperties p = package.PackageProperties;
                builtIn.Add(new DocumentProperty("Title", 4, p.Title ?? ""));
                builtIn.Add(new DocumentProperty("Subject", 4, p.Subject ?? ""));
                builtIn.Add(new DocumentProperty("Author", 4, p.Creator ?? ""));
                builtIn.Add(new DocumentProperty("Keywords", 4, p.Keywords ?? ""));
                builtIn.Add(new DocumentProperty("Comments", 4, p.Description ?? ""));
                builtIn.Add(new DocumentProperty("Category", 4, p.Category ?? ""));
                builtIn.Add(new DocumentProperty("Last Author", 4, p.LastModifiedBy ?? ""));
                builtIn.Add(new DocumentProperty("Revision Number", 4, p.Revision ?? ""));
                builtIn.Add(new DocumentProperty("Creation Date", 3, p.Created));
                builtIn.Add(new DocumentProperty("Last Save Time", 3, p.Modified));

                CustomFilePropertiesPart part = package.GetPartsOfType<CustomFilePropertiesPart>().FirstOrDefault();
                if (part != null && part.Properties != null)
                {
                    foreach (CustomDocumentProperty property in part.Properties.Elements<CustomDocumentProperty>())
                    {
                        CustomDocumentProperties.Add(property.Name, false, 0, ReadVariant(property.FirstChild));
                    }
                }
            }
        }

        /// <summary>
        /// the properties of the file at path, read into memory
        /// </summary>
        public static DocumentProperties Read(string path)
        {
            string extension = Path.GetExtension(path).ToLowerInvariant();
            if (!extension.EndsWith("x") && !extension.EndsWith("m"))
                throw new NotSupportedException(path + ": an older binary Office file; this stand-in for Office reads Office Open XML files (.docx, .xlsx, .pptx) only.");
            return new DocumentProperties(File.ReadAllBytes(path), extension);
        }

        public int Count { get { return builtIn.Count; } }

        /// <summary>
        /// Item takes only a 1-based number here, while Office's Item also accepts the property's
        /// name.
        /// </summary>
        public DocumentProperty Item(int index) { return builtIn[index - 1]; }

        public CustomProperties CustomDocumentProperties { get; private set; }

        /// <summary>
        /// writes the file read, with its changed properties, to path
        /// </summary>
        internal void SaveAs(string path)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                stream.Write(content, 0, content.Length);
                using (OpenXmlPackage package = OpenPackage(stream, true))
                {
                    WriteTo(package);
                }
                File.WriteAllBytes(path, stream.ToArray());
            }
        }

        private OpenXmlPackage OpenPackage(Stream stream, bool editable)
        {
            if (extension.StartsWith(".d"))
                return WordprocessingDocument.Open(stream, editable);
            if (extension.StartsWith(".x"))
                return SpreadsheetDocument.Open(stream, editable);
            return PresentationDocument.Open(stream, editable);
        }

        private void WriteTo(OpenXmlPackage package)
        {
            IPackageProperties p = package.PackageProperties;
            p.Title = Text(0);
            p.Subject = Text(1);
            p.Creator = Text(2);
            p.Keywords = Text(3);
            p.Description = Text(4);
            p.Category = Text(5);
            p.LastModifiedBy = Text(6);
            p.Revision = Text(7);
            p.Created = builtIn[8].Value == null ? (DateTime?)null : Convert.ToDateTime(builtIn[8].Value);
            p.Modified = builtIn[9].Value == null ? (DateTime?)null : Convert.ToDateTime(builtIn[9].Value);

            List<DocumentProperty> custom = CustomDocumentProperties.Items;
            CustomFilePropertiesPart part = package.GetPartsOfType<CustomFilePropertiesPart>().FirstOrDefault();
            if (part == null && custom.Count == 0)
                return;
            if (part == null)
                part = package.AddNewPart<CustomFilePropertiesPart>();

            Properties properties = new Properties();
            for (int i = 0; i < custom.Count; i++)
            {
                CustomDocumentProperty property = new CustomDocumentProperty { FormatId = CustomFormatId, PropertyId = i + 2, Name = custom[i].Name };
                property.AppendChild(WriteVariant(custom[i].Value));
                properties.AppendChild(property);
            }
            part.Properties = properties;
        }

        private string Text(int index)
        {
            return Convert.ToString(builtIn[index].Value, CultureInfo.InvariantCulture);
        }

        private static object ReadVariant(OpenXmlElement variant)
        {
            string text = variant.InnerText;
            switch (variant.LocalName)
            {
                case "i4":
                case "int":
                    return int.Parse(text, CultureInfo.InvariantCulture);
                case "bool":
                    return text == "1" || text.ToLowerInvariant() == "true";
                case "filetime":
                case "date":
                    return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal).ToLocalTime();
                case "r4":
                case "r8":
                case "decimal":
                    return double.Parse(text, CultureInfo.InvariantCulture);
                default:
                    return text;
            }
        }

        private static OpenXmlElement WriteVariant(object value)
        {
            switch (DocumentProperty.TypeOf(value))
            {
                case 1:
                    return new VTInt32(Convert.ToString(value, CultureInfo.InvariantCulture));
                case 2:
                    return new VTBool((bool)value ? "true" : "false");
                case 3:
                    return new VTFileTime(((DateTime)value).ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture));
                case 5:
                    return new VTDouble(Convert.ToString(value, CultureInfo.InvariantCulture));
                default:
                    return new VTLPWSTR(Convert.ToString(value, CultureInfo.InvariantCulture));
            }
        }
    }

    /// <summary>
    /// the custom properties of a document
    /// </summary>
    public class CustomProperties
    {
        internal readonly List<DocumentProperty> Items = new List<DocumentProperty>();

        public int Count { get { return Items.Count; } }

        public DocumentProperty Item(int index) { return Items[index - 1]; }

        /// <summary>
        /// adds a custom property, or replaces the one of the same name
        /// </summary>
        public DocumentProperty Add(string name, bool linkToContent, int type, object value)
        {
            Items.RemoveAll(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
            // The linkToContent and type arguments are ignored here and the type is taken from the
            // value, while Office's Add uses the type it is given.
            DocumentProperty property = new DocumentProperty(name, 0, value) { owner = Items };
            Items.Add(property);
            return property;
        }
    }

    /// <summary>
    /// a property: a built-in one keeps its type (4 string, 3 date), a custom one takes the type of its value
    /// </summary>
    public class DocumentProperty
    {
        private readonly int builtInType;
        internal List<DocumentProperty> owner;

        internal DocumentProperty(string name, int builtInType, object value)
        {
            Name = name;
            this.builtInType = builtInType;
            Value = value;
        }

        public string Name { get; private set; }

        public object Value { get; set; }

        public int Type { get { return builtInType != 0 ? builtInType : TypeOf(Value); } }

        /// <summary>
        /// removes the property from its collection
        /// </summary>
        public void Delete() { owner.Remove(this); }

        internal static int TypeOf(object value)
        {
            if (value is int) return 1;
            if (value is bool) return 2;
            if (value is DateTime) return 3;
            if (value is float || value is double) return 5;
            return 4;
        }
    }
}
