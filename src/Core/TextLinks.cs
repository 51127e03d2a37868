using System;
using System.Windows.Forms;
using Properties = BatchEditOfficeProperties.Properties;

namespace Core
{
    /// <summary>
    /// Texts, addresses and messages shared by the forms.
    /// </summary>
    internal class TextLinks
    {
        public static string[] Args = new string[0];
        public static string ChoosenLanguage = "en";
        public static string ProductId = Application.ProductName;
        public static string sPurchase = "Buy the full version to edit any number of documents.";

        public static string ActivationUrl
        {
            get { return Properties.Settings.Default.ActivationUrl; }
        }

        public static string sPurchaseHereBriroLix
        {
            get { return Properties.Settings.Default.PurchaseUrl; }
        }

        public static void ShowMessage(string text)
        {
            AppState.ShowMessage(text);
        }

        public static void ShowMessage(string title, string text)
        {
            if (AppState.IsBatch)
                Console.WriteLine(title + Environment.NewLine + text);
            else
                MessageBox.Show(text, title);
        }

        public static void Log(string text, Exception ex)
        {
            Console.Error.WriteLine(text + Environment.NewLine + ex);
        }

        /// <summary>
        /// patterns of the templates are written with %XX escapes, so that they may hold the template's own delimiters
        /// </summary>
        public static string Unescape(string pattern)
        {
            return Uri.UnescapeDataString(pattern);
        }
    }
}
