/*
 * Describes a GET for a product's publication package for one account, with an optional version in
 * the query.
 */
using Zentato.Network.Abstractions.Http.Interfaces.Resources;
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace ValreDex.Data.Resources
{
    public sealed class GetPublicationPackageItemsResource : IRemoteResource
    {
        public string ResourceUri { get; }
        public IDictionary<string, string> CustomHeaders => null;
        public HttpMethod HttpMethod => HttpMethod.Get;
        public HttpContent HttpContent => null;

        public GetPublicationPackageItemsResource(int productId, int accountId, string version = null)
        {
            if (productId <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(productId));
            }

            if (accountId <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(accountId));
            }

            // Both ids must be positive, or ArgumentOutOfRangeException is thrown. The query names
            // come from nameof, so they follow the parameter names.
            ResourceUri = $"v2/ZentatoUpdate/Downloader/PublicationsPackage?{nameof(productId)}={productId}&{nameof(accountId)}={accountId}";

            // Only null skips the version; an empty string still appends &version= with no value.
            // Product 2, account 9 and version 1.0 give ...?productId=2&accountId=9&version=1.0.
            if (version != null)
            {
                ResourceUri += $"&version={version}";
            }
        }
    }
}
