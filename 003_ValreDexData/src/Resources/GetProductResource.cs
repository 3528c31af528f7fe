/*
 * Describes a GET for one contract product by id, on the contract products path rather than the
 * license products one. Id 7 gives v1/ContractProducts/7, and ids of zero or less throw
 * ArgumentOutOfRangeException.
 */
using Zentato.Network.Abstractions.Http.Interfaces.Resources;
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace ValreDex.Data.Resources
{
    public sealed class GetProductResource : IRemoteResource
    {
        public string ResourceUri { get; }
        public IDictionary<string, string> CustomHeaders => null;
        public HttpMethod HttpMethod => HttpMethod.Get;
        public HttpContent HttpContent => null;

        public GetProductResource(int productId)
        {
            if (productId <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(productId));
            }

            ResourceUri = $"v1/ContractProducts/{productId}";
        }
    }
}
