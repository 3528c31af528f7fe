/*
 * Describes a GET for the servers of a publication, with the publication, account and product ids
 * in the query.
 */
using Zentato.Network.Abstractions.Http.Interfaces.Resources;
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace ValreDex.Data.Resources
{
    public sealed class GetPublicationServersResource : IRemoteResource
    {
        public string ResourceUri { get; }
        public IDictionary<string, string> CustomHeaders => null;
        public HttpMethod HttpMethod => HttpMethod.Get;
        public HttpContent HttpContent => null;

        public GetPublicationServersResource(int publicationId, int accountId, int productId)
        {
            if (publicationId <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(publicationId));
            } 

            // Only publicationId is checked, and the account and product ids are written as given.
            // For example, publication 4, account 0 and product 6 give
            // publicationId=4&accountId=0&productId=6.
            ResourceUri = $"v2/ZentatoUpdate/Downloader/PublicationsServers?{nameof(publicationId)}={publicationId}&{nameof(accountId)}={accountId}&{nameof(productId)}={productId}";
        }
    }
}
