/*
 * Loads a byte blob from an embedded resource once, in the static constructor. It returns strings
 * stored in the blob at given byte offsets, each preceded by a variable-length length prefix.
 */
namespace Core {
    using System;
    using System.Reflection;
    using System.IO;
    using System.Text;
    using System.Runtime.CompilerServices;
    using System.Runtime.Versioning;
    using System.Runtime.Remoting;
    using System.Security;
    using System.Security.Cryptography;
    using System.Security.Permissions;
    using System.Security.Principal;
    using System.Windows.Forms;
    using Microsoft.Win32;
    
internal class StringTable {
    internal static readonly byte[] Data;
    // Methods
    static StringTable () {
        if ((Data == null)) {
            // The resource name is stored Base64 encoded and decoded as UTF-8 before the lookup.
            string name = "QmF0Y2hFZGl0T2ZmaWNlUHJvcGVydGllcyQ=";
            byte[] data = Convert.FromBase64String(name);
            name = System.Text.Encoding.UTF8.GetString(data, 0, data.Length);
            System.IO.Stream input = Assembly.GetExecutingAssembly().GetManifestResourceStream(name);
            Data = global::ResourceReader.LoadResourceToBytes(97L, input);
        }
    }
    public StringTable () {
    }
    /// <summary>
    /// pos is a byte offset into Data, not an entry number. The prefix is chosen by its top bits.
    /// 0xxxxxxx is a one-byte length up to 127. 10xxxxxx plus one more byte is a 14-bit length.
    /// 11xxxxxx plus three more bytes is a 30-bit length. For bytes 0x81 0x02 the length is (0x01
    /// &lt;&lt; 8) | 0x02 = 258.
    /// </summary>
    internal static string ReadString (int pos) {
        int num1 = 0;
        if (((Data[pos] & 128) == 0)) {
            num1 = Data[pos];
            pos = (pos + 1);
        }
        else {
            if (((Data[pos] & 64) == 0)) {
                num1 = ((Data[pos] & -129) << 8);
                num1 = (num1 | Data[(pos + 1)]);
                pos = (pos + 2);
            }
            else {
                num1 = ((Data[pos] & -193) << 24);
                num1 = (num1 | (Data[(pos + 1)] << 16));
                num1 = (num1 | (Data[(pos + 2)] << 8));
                num1 = (num1 | Data[(pos + 3)]);
                pos = (pos + 4);
            }
        }
        // A zero length returns an empty string without reading any text bytes.
        if ((num1 < 1)) {
            return string.Empty;
        }
        // The length counts bytes of UTF-16LE text, so 258 bytes yield 129 characters. Interning
        // makes repeated reads of one entry return the same instance.
        string text1 = System.Text.Encoding.Unicode.GetString(Data, pos, num1);
        return string.Intern(text1);
    }
}
}
