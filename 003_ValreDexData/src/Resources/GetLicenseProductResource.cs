/*
 * Describes a GET for license products, either one by numeric id or a filtered list by library id.
 * Both constructors reject bad input with ArgumentOutOfRangeException.
 */
using Zentato.Network.Abstractions.Http.Interfaces.Resources;
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace ValreDex.Data.Resources
{
    internal class GetLicenseProductResource : IRemoteResource
    {
        public string ResourceUri { get; }
        public IDictionary<string, string> CustomHeaders => null;
        public HttpMethod HttpMethod => HttpMethod.Get;
        public HttpContent HttpContent => null;

        public GetLicenseProductResource(int productId)
        {
            if (productId <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(productId));
            }

            ResourceUri = $"v1/LicenseProducts/{productId}";
        } 

        public GetLicenseProductResource(string libraryId)
        {
            if (string.IsNullOrEmpty(libraryId))
            {
                throw new ArgumentOutOfRangeException(nameof(libraryId));
            }

            // Single quotes are doubled first so that a quote in the id stays inside the quoted
            // filter literal, and then the whole value is percent-escaped. For example, o'k
            // becomes o''k before escaping, and lib 1 becomes lib%201.
            var escapedLibraryId = Uri.EscapeDataString(libraryId.Replace("'", "''"));
            ResourceUri = $"v1/LicenseProducts?$filter=Library eq '{escapedLibraryId}'";
        } 
    }
}
