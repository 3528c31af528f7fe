// Stand-in for the vendor's HTTP client library (Zentato.Network), which can't be had: only the
// members this project calls. See README.md, "stubs/".
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Polly;
using Zentato.Network.Abstractions.Http.Interfaces;
using Zentato.Network.Abstractions.Http.Interfaces.Policies;
using Zentato.Network.Abstractions.Http.Interfaces.Resources;

namespace Zentato.Network.Http
{
    /// <summary>
    /// Sends BaseUri + ResourceUri with the resource's method, content and headers and the
    /// provider's Authorization header, inside the circuit breaker and then the retry policy.
    /// The policies are read once and kept, so the breaker's state lasts for the client's life.
    /// </summary>
    public abstract class NetworkClient : INetworkClient
    {
        private readonly HttpClient _client;
        private readonly IAuthProvider _authProvider;
        private IRetryPolicy<HttpResponseMessage> _retryPolicy;
        private ICircuitBreakerPolicy _circuitBreakerPolicy;

        protected abstract string BaseUri { get; }
        protected abstract IRetryPolicy<HttpResponseMessage> RetryPolicy { get; }
        protected abstract ICircuitBreakerPolicy CircuitBreakerPolicy { get; }

        protected NetworkClient(HttpClient client, IAuthProvider authProvider)
        {
            _client = client;
            _authProvider = authProvider;
        }

        public Task<HttpResponseMessage> SendRequestAsync(IRemoteResource resource)
        {
            _retryPolicy = _retryPolicy ?? RetryPolicy;
            _circuitBreakerPolicy = _circuitBreakerPolicy ?? CircuitBreakerPolicy;
            var uri = BaseUri.TrimEnd('/') + "/" + resource.ResourceUri.TrimStart('/');

            return _circuitBreakerPolicy.ExecuteAsync(() => _retryPolicy.ExecuteAsync(async () =>
            {
                using (var request = new HttpRequestMessage(resource.HttpMethod, uri))
                {
                    if (resource.HttpContent != null)
                    {
                        // The content is read again on a retry, so each attempt gets its own copy.
                        var body = await resource.HttpContent.ReadAsByteArrayAsync();
                        request.Content = new ByteArrayContent(body);
                        request.Content.Headers.ContentType = resource.HttpContent.Headers.ContentType;
                    }

                    if (resource.CustomHeaders != null)
                    {
                        foreach (var header in resource.CustomHeaders)
                        {
                            request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                        }
                    }

                    var parameter = _authProvider?.Parameter;
                    if (!string.IsNullOrEmpty(parameter))
                    {
                        request.Headers.Authorization = new AuthenticationHeaderValue(_authProvider.Scheme, parameter);
                    }

                    return await _client.SendAsync(request);
                }
            }));
        }
    }
}

namespace Zentato.Network.Http.Policies
{
    /// <summary>Retries while the result matches, waiting sleepDurSeconds between tries (Polly).</summary>
    public class RetryPolicy<T> : IRetryPolicy<T>
    {
        private readonly IAsyncPolicy<T> _policy;

        public RetryPolicy(Func<T, bool> resultPredicate, int sleepDurSeconds, int retryQtd)
        {
            _policy = Policy.HandleResult(resultPredicate)
                .WaitAndRetryAsync(retryQtd, attempt => TimeSpan.FromSeconds(sleepDurSeconds));
        }

        public Task<T> ExecuteAsync(Func<Task<T>> action) => _policy.ExecuteAsync(action);
    }

    /// <summary>Opens after the given number of consecutive exceptions, for durationOfBreak (Polly).</summary>
    public class CircuitBreakerPolicy : ICircuitBreakerPolicy
    {
        private readonly IAsyncPolicy _policy;

        public CircuitBreakerPolicy(int exceptionsAllowedBeforeBreaking, TimeSpan durationOfBreak)
        {
            _policy = Policy.Handle<Exception>().CircuitBreakerAsync(exceptionsAllowedBeforeBreaking, durationOfBreak);
        }

        public Task<T> ExecuteAsync<T>(Func<Task<T>> action) => _policy.ExecuteAsync(action);
    }
}
