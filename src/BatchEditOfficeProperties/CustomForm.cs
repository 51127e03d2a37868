using System.Windows.Forms;

namespace BatchEditOfficeProperties
{
    /// <summary>
    /// Base of the program's dialogs
    /// </summary>
    public class CustomForm : Form
    {
        public CustomForm()
        {
            this.StartPosition = FormStartPosition.CenterScreen;
        }
    }
}
