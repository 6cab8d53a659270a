/*
 * Exception for an HTTP timeout. The parameterless constructor supplies a default message, and the
 * other constructors pass the message and inner exception on to Exception.
 */
using System;

namespace Melvidex.Mobile.Models.Exceptions
{
    public class HttpTimedOutException : Exception
    {
        public HttpTimedOutException() : this("Http timed out occurred.") { }
        public HttpTimedOutException(string message) : base(message) { }
        public HttpTimedOutException(string message, Exception innerException) : base(message, innerException) { }
    }
}
