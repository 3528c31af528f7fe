/*
 * Describes a GET for the downloadable license products of one account, with no headers or body.
 * An account id of zero or less throws ArgumentOutOfRangeException; account 3 gives
 * v1/LicenseProducts/Accounts/3/DownloadableProducts.
 */
using Zentato.Network.Abstractions.Http.Interfaces.Resources;
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace ValreDex.Data.Resources
{
    public sealed class GetLicenseProductsResource : IRemoteResource
    {
        public string ResourceUri { get; }
        public IDictionary<string, string> CustomHeaders => null;
        public HttpMethod HttpMethod => HttpMethod.Get;
        public HttpContent HttpContent => null;

        public GetLicenseProductsResource(int accountId)
        {
            if (accountId <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(accountId));
            }

            ResourceUri = $"v1/LicenseProducts/Accounts/{accountId}/DownloadableProducts";
        }
    }
}
