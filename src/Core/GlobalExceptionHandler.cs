namespace Core {
    using System;
    using System.Resources;
    using System.Runtime.CompilerServices;
    using System.Runtime.Versioning;
    using System.Runtime.Remoting;
    using System.Threading;
    using System.Security;
    using System.Security.Cryptography;
    using System.Security.Permissions;
    using System.Security.Principal;
    using System.Windows.Forms;
    using Microsoft.Win32;
    
internal class GlobalExceptionHandler {
    // Methods
    public GlobalExceptionHandler () {
    }
    public static void Register () {
        AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(GlobalExceptionHandler.HandleException);
        Application.ThreadException += new ThreadExceptionEventHandler(GlobalExceptionHandler.HandleApplicationException);
    }
    private static void HandleException (object sender, UnhandledExceptionEventArgs e) {
        Exception exception1 = ((Exception)(e.ExceptionObject));
        TextLinks.ShowMessage(StringDecoder.Decode(StringTable.ReadString(22484)), exception1.ToString());
    }
    private static void HandleApplicationException (object sender, ThreadExceptionEventArgs e) {
        TextLinks.ShowMessage(StringDecoder.Decode(StringTable.ReadString(22484)), e.Exception.ToString());
    }
}
}
