/*
 * Reflection helpers that read a form's fields and call its event handlers by name, plus small
 * file and console utilities for tests. The assembly attribute turns off parallel test runs, since
 * the tests share static and stored state.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BatchEditOfficeProperties.Tests
{
    /// <summary>
    /// reaches the forms' private controls and handlers, as a user's click would
    /// </summary>
    internal static class TestHelpers
    {
        public static T Get<T>(object form, string name)
        {
            // Looks up an instance field, public or not, on the form's runtime type and casts its
            // value to T.
            return (T)form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(form);
        }

        public static object Click(object form, string handler, EventArgs e = null)
        {
            try
            {
                // Passes the form as sender, and EventArgs.Empty when no arguments are given.
                return form.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                    .Invoke(form, new object[] { form, e ?? EventArgs.Empty });
            }
            catch (TargetInvocationException ex)
            {
                // Rethrows the handler's own exception, so tests assert on it rather than on
                // TargetInvocationException.
                throw ex.InnerException;
            }
        }

        public static string NewFolder()
        {
            // A GUID in N format keeps each folder name unique.
            string folder = Path.Combine(Path.GetTempPath(), "beop-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        public static string Touch(string folder, string name)
        {
            string path = Path.Combine(folder, name);
            // Creating the parent folders lets name include subfolders; the file is written empty.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, "");
            return path;
        }

        public static string CaptureConsole(Action action)
        {
            TextWriter outWriter = Console.Out, errWriter = Console.Error;
            StringWriter sw = new StringWriter();
            Console.SetOut(sw);
            Console.SetError(sw);
            // Out and Error both go to one writer, and finally restores them even when action
            // throws.
            try { action(); }
            finally { Console.SetOut(outWriter); Console.SetError(errWriter); }
            return sw.ToString();
        }
    }
}
