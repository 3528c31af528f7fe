using System;
using Polly;
using Polly.Retry;
using Polly.Timeout;
using Polly.Wrap;

namespace ValreDex.Application.Extensions
{
    internal static class HttpPolicyHelper
    {
        /// <summary>
        /// Retorna a política de timeout, executando até esgotar o <paramref name="timeoutBudget"/> informado,
        /// sendo que essa política terá uma sub-política de retry para caso ocorra algum erro, executando novamente
        /// a requisição.
        /// </summary>
        /// <param name="timeoutBudget">Tempo máximo da política em segundos.</param>
        public static AsyncPolicyWrap GetTimeoutPolicyAsync(int timeoutBudget)
        {
            const int retryWaitInterval = 15;

            // Pessimistic timeout abandons the wrapped call after timeoutBudget seconds even if it
            // ignores cancellation.
            AsyncTimeoutPolicy timeoutPolicy = Policy.TimeoutAsync(timeoutBudget, TimeoutStrategy.Pessimistic);

            // Retries every exception forever every 15 seconds, so only the outer timeout ends a
            // failing call.
            AsyncRetryPolicy retryPolicy = Policy
                .Handle<Exception>()
                .WaitAndRetryForeverAsync(i => TimeSpan.FromSeconds(retryWaitInterval));

            // Timeout is the outer policy, making timeoutBudget the total time for all attempts,
            // e.g. 60 allows about four 15-second waits.
            AsyncPolicyWrap timeoutPolicyWrap = timeoutPolicy.WrapAsync(retryPolicy);

            return timeoutPolicyWrap;
        }
    }
}
