/*
 * Immutable log entry pairing user, account and product details with exception text and an error
 * message. The timestamp is not passed in; the constructor reads it from the clock.
 */
using System;

namespace ValreDex.Model.Logs
{
    public sealed class Log
    {
        public int? AccountId { get; }
        public string UserId { get; }
        public string UserName { get; }        
        public bool IsInternalUSer { get; }
        public int? ProductId { get; }
        public string ProductName { get; }
        public string Exception { get; }
        public string InnerException { get; }
        public string Error { get; }
        public DateTime Date { get; }

        public Log(int? accountId, string userId, string userName, bool isInternalUSer, int? productId, string productName, string exception, string innerException, string error)
        {
            AccountId = accountId;
            UserId = userId;
            UserName = userName;
            IsInternalUSer = isInternalUSer;
            ProductId = productId;
            ProductName = productName;
            Exception = exception;
            InnerException = innerException;
            Error = error;
            // Taken in UTC at construction, so the entry records when this object was built, not
            // when it is stored or displayed.
            Date = DateTime.UtcNow;
        }
    }
}
