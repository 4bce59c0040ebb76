/*
 * Rethrows an already caught exception through ExceptionDispatchInfo, which keeps the exception's
 * original stack trace instead of starting a new one.
 */
using System;
using System.Runtime.ExceptionServices;

namespace Member.NativeApp.Helpers
{
    public static class ExceptionExtensions
    {
        public static void Rethrow<TException>(this TException exception)
            where TException : Exception
        {
            ExceptionDispatchInfo.Capture(exception).Throw();
        }
    }
}
