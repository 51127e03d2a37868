namespace Core
{
    /// <summary>
    /// Passes the strings of the string table on as they are.
    /// </summary>
    internal class StringDecoder
    {
        public static string Decode(string value)
        {
            return value;
        }

        public static string GetResourceSetText(string value)
        {
            return value;
        }
    }
}
