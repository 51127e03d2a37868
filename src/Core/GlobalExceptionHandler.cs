/*
 * Installs process-wide handlers that show the full text of any unhandled exception in a message
 * titled by string table entry 22484.
 */
namespace Core {
    using System;
    using System.Threading;
    using System.Windows.Forms;
    
internal class GlobalExceptionHandler {
    // Methods
    public GlobalExceptionHandler () {
    }
    public static void Register () {
        // Both hooks are needed. The AppDomain event sees exceptions from any thread, while
        // Windows Forms routes UI-thread exceptions to Application.ThreadException instead.
        AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(GlobalExceptionHandler.HandleException);
        Application.ThreadException += new ThreadExceptionEventHandler(GlobalExceptionHandler.HandleApplicationException);
    }
    private static void HandleException (object sender, UnhandledExceptionEventArgs e) {
        Exception exception = (Exception)e.ExceptionObject;
        TextLinks.ShowMessage(StringDecoder.Decode(StringTable.ReadString(22484)), exception.ToString());
    }
    private static void HandleApplicationException (object sender, ThreadExceptionEventArgs e) {
        TextLinks.ShowMessage(StringDecoder.Decode(StringTable.ReadString(22484)), e.Exception.ToString());
    }
}
}
