using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.AppCenter.Crashes;

namespace Member.NativeApp.Services
{
    /// <summary>
    /// Reports an error and never throws: with a debugger attached it is only logged locally,
    /// otherwise it is sent to App Center. Callers show their own error view.
    /// </summary>
    public static class ErrorHandlerService
    {
        public static void ShowExceptionStackTrace(Exception exception, IDictionary<string, string> properties = null)
        {
            if (exception == null)
            {
                return;
            }

            if (Debugger.IsAttached)
            {
                Debug.WriteLine(exception);
            }
            else
            {
                Crashes.TrackError(exception);
            }
        }
    }
}
