using System.IO;

/// <summary>
/// Reads the string table that StringTable looks up. The table itself is not part of this project:
/// where the assembly holds no such resource, a blank table is given, in which every string is empty.
/// </summary>
internal class ResourceReader
{
    private const int BlankTableSize = 65536;

    public static byte[] LoadResourceToBytes(long key, Stream input)
    {
        if (input == null)
        {
            return new byte[BlankTableSize];
        }

        using (MemoryStream ms = new MemoryStream())
        {
            input.CopyTo(ms);
            return ms.ToArray();
        }
    }
}
