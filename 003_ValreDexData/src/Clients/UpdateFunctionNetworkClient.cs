/*
 * Configures a NetworkClient subclass for the update-function service with a base address plus
 * retry and circuit-breaker policies, leaving request handling to the base class.
 */
using ValreDex.Data.Abstractions.Clients;
using ValreDex.Data.Abstractions.Defaults;
using Zentato.Network.Abstractions.Http.Interfaces;
using Zentato.Network.Abstractions.Http.Interfaces.Policies;
using Zentato.Network.Http;
using Zentato.Network.Http.Policies;
using System;
using System.Net;
using System.Net.Http;

namespace ValreDex.Data.Clients
{
    internal sealed class UpdateFunctionNetworkClient : NetworkClient, IUpdateFunctionNetworkClient
    {
        protected override string BaseUri { get; }

        /// <summary>
        /// Only responses with status 429 (Too Many Requests) match the retry predicate, so other
        /// status codes are not retried here. The expression body builds a new policy object on
        /// every read.
        /// </summary>
        protected override IRetryPolicy<HttpResponseMessage> RetryPolicy =>
            new RetryPolicy<HttpResponseMessage>((r) => r.StatusCode == (HttpStatusCode)429, sleepDurSeconds: 3, retryQtd: 3);

        protected override ICircuitBreakerPolicy CircuitBreakerPolicy =>
            new CircuitBreakerPolicy(exceptionsAllowedBeforeBreaking: 1, durationOfBreak: TimeSpan.FromSeconds(30));

        public UpdateFunctionNetworkClient(HttpClient client, IAuthProvider authProvider) : base(client, authProvider)
        {
            // The environment value named "UpdateFunctionServiceUri" overrides the compiled
            // default when present.
            BaseUri = Environment.GetEnvironmentVariable(nameof(ValreDexInternalDefaults.UpdateFunctionServiceUri)) ?? ValreDexInternalDefaults.UpdateFunctionServiceUri;
        }
    }
}
