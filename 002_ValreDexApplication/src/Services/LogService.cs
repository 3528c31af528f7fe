using System;
using ValreDex.Application.Abstractions.Services;
using ValreDex.Security.Providers;
using Log = ValreDex.Model.Logs.Log;

namespace ValreDex.Application.Services
{
    internal sealed class LogService : ILogServices
    {
        /// <summary>
        /// Writes the error with the signed-in user through Serilog's static logger, whose sink
        /// the program configures at start.
        /// </summary>
        public void Log(Exception exception, int? accountId, int? productId, string productName, string error)
        {
            var log = new Log(accountId, IdentityProvider.GetUserId(), IdentityProvider.GetUserName(), IdentityProvider.IsInternalUser(),
                productId, productName, exception?.Message, exception?.InnerException?.Message, error);

            Serilog.Log.Error(exception, "{@Log}", log);
        }
    }
}
