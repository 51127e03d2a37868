using System.Windows.Forms;

namespace BatchEditOfficeProperties
{
    /// <summary>
    /// Class for return the status value of the ReadLists
    /// </summary>
    public class ReadListsResult
    {
        /// <summary>
        /// false if error occoured
        /// </summary>
        public bool Success = true;

        /// <summary>
        /// error-message if error occoured
        /// </summary>
        public string err = "";
    }
}
