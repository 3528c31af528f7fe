/*
 * Describes a GET request for one account, with the id in the path and no headers or body. Ids of
 * zero or less throw ArgumentOutOfRangeException, so no request is built for them; id 42 gives
 * v1/Accounts/42.
 */
using Zentato.Network.Abstractions.Http.Interfaces.Resources;
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace ValreDex.Data.Resources
{
    public sealed class GetAccountResource : IRemoteResource
    {
        public string ResourceUri { get; }
        public IDictionary<string, string> CustomHeaders => null;
        public HttpMethod HttpMethod => HttpMethod.Get;
        public HttpContent HttpContent => null;

        public GetAccountResource(int accountId)
        {
            if (accountId <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(accountId));
            }

            ResourceUri = $"v1/Accounts/{accountId}";
        }
    }
}
