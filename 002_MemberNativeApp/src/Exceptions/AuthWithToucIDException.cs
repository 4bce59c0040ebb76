/*
 * Declares an exception type that carries no message of its own.
 */
using System;

namespace Member.NativeApp.Exceptions
{
    public class AuthWithToucIDException : Exception
    {
        public AuthWithToucIDException() { }
    }
}
