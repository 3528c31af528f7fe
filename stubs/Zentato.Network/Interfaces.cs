// Stand-in for the vendor's HTTP client library (Zentato.Network), which can't be had: only the
// members this project calls. See README.md, "stubs/".
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Zentato.Network.Abstractions.Http.Interfaces
{
    /// <summary>Gives the Authorization header as "{Scheme} {Parameter}".</summary>
    public interface IAuthProvider
    {
        string Scheme { get; }
        string Parameter { get; }
    }

    public interface INetworkClient
    {
        Task<HttpResponseMessage> SendRequestAsync(Resources.IRemoteResource resource);
    }
}

namespace Zentato.Network.Abstractions.Http.Interfaces.Resources
{
    /// <summary>One request: path relative to the client's BaseUri, method, body and extra headers.</summary>
    public interface IRemoteResource
    {
        string ResourceUri { get; }
        IDictionary<string, string> CustomHeaders { get; }
        HttpMethod HttpMethod { get; }
        HttpContent HttpContent { get; }
    }
}

namespace Zentato.Network.Abstractions.Http.Interfaces.Policies
{
    public interface IRetryPolicy<T>
    {
        Task<T> ExecuteAsync(Func<Task<T>> action);
    }

    public interface ICircuitBreakerPolicy
    {
        Task<T> ExecuteAsync<T>(Func<Task<T>> action);
    }
}
