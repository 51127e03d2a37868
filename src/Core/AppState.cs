/*
 * Shared static state for one run (the argument array and the input-file and batch flags), plus
 * output helpers that use standard output or standard error when IsBatch is set and product-named
 * message boxes otherwise.
 */
using System;
using System.Windows.Forms;

namespace Core
{
    /// <summary>
    /// State of this run: its arguments and whether it runs as a batch on the console.
    /// </summary>
    internal class AppState
    {
        public static string[] Args = new string[0];
        public static bool HasInputFiles = false;
        /// <summary>
        /// Decides where every Show call below sends its text, so it has to be set before the first
        /// message of a batch run.
        /// </summary>
        public static bool IsBatch = false;

        public static void ShowMessage(string text)
        {
            if (IsBatch)
                Console.WriteLine(text);
            else
                MessageBox.Show(text, Application.ProductName);
        }

        public static void ShowError(string text)
        {
            if (IsBatch)
                Console.Error.WriteLine(text);
            else
                MessageBox.Show(text, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static void ShowError(string text, string details)
        {
            ShowError(text + Environment.NewLine + details);
        }
    }
}
