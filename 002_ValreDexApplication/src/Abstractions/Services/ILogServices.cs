using System;

namespace ValreDex.Application.Abstractions.Services
{
    public interface ILogServices
    {
        /// <summary>
        /// Writes a handled error with the signed-in user.
        /// </summary>
        void Log(Exception exception, int? accountId, int? productId, string productName, string error);
    }
}
