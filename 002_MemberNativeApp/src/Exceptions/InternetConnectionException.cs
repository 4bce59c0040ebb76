using System;

namespace Member.NativeApp.Exceptions
{
    /// <summary>
    /// Exception whose message is always "No internet connection".
    /// </summary>
    public class InternetConnectionException : Exception
    {
        public InternetConnectionException() : base( "No internet connection" ) { }
    }
}
