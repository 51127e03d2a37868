/*
 * Holds one shared late-bound instance each of Word, Excel and PowerPoint. Each is created by
 * ProgID through CreateObject only while its field is still null, so repeated Start calls reuse
 * it. CloseApplications calls Quit on each started one by reflection and resets every field to
 * null, after which the next Start call creates a new instance.
 */
using System.Reflection;
using Microsoft.VisualBasic;

namespace Core
{
    /// <summary>
    /// Starts Word, Excel and PowerPoint by late binding and quits them
    /// </summary>
    internal class OfficeApplicationHost
    {
        public static object WordApplication = null;
        public static object ExcelApplication = null;
        public static object PowerPointApplication = null;

        public static void StartWord()
        {
            if (WordApplication == null)
                WordApplication = Interaction.CreateObject("Word.Application");
        }

        public static void StartExcel()
        {
            if (ExcelApplication == null)
                ExcelApplication = Interaction.CreateObject("Excel.Application");
        }

        public static void StartPowerPoint()
        {
            if (PowerPointApplication == null)
                PowerPointApplication = Interaction.CreateObject("PowerPoint.Application");
        }

        private static object Quit(object application)
        {
            if (application != null)
                application.GetType().InvokeMember("Quit", BindingFlags.InvokeMethod, null, application, null);
            // Returning null lets the caller clear its field in the same assignment, whether or
            // not the application was running.
            return null;
        }

        public static void CloseApplications()
        {
            WordApplication = Quit(WordApplication);
            ExcelApplication = Quit(ExcelApplication);
            PowerPointApplication = Quit(PowerPointApplication);
        }
    }
}
