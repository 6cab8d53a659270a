/*
 * Exception for an invalid user id. The parameterless constructor gives a default message saying
 * the Guid cannot be empty, and the other constructors forward their arguments to Exception.
 */
using System;

namespace Melvidex.Mobile.Models.Exceptions
{
    public class InvalidUserIdException : Exception
    {
        public InvalidUserIdException() : this("UserId Guid cannot be an empty Guid") { }
        public InvalidUserIdException(string message) : base(message) { }
        public InvalidUserIdException(string message, Exception innerException) : base(message, innerException) { }
    }
}
