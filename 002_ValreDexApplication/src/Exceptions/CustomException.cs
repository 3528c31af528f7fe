/*
 * Wraps failures in an exception that carries an enum error code. The generic form uses the enum
 * member's name as the message, and keeps the inner exception both as InnerException and in its
 * own Exception property.
 */
using System;

namespace ValreDex.Application.Exceptions
{
    public class CustomException : Exception
    {
        public CustomException(string message, Exception ex = null) : base(message, ex)
        {

        }
    }

    public class CustomException<T> : CustomException where T : Enum, IConvertible
    {
        public T ErrorCode { get; private set; }
        public Exception Exception { get; }

        public CustomException(T error, Exception exception = null) : base(error.ToString(), exception)
        {
            if (!typeof(T).IsEnum)
            {
                throw new ArgumentException("Not an enum");
            }

            ErrorCode = error;
            Exception = exception;
        }
    }
}
