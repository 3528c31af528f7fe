/*
 * Describes a GET for a container's read shared access signature, with the container name placed
 * in the path as given.
 */
using Zentato.Network.Abstractions.Http.Interfaces.Resources;
using System.Collections.Generic;
using System.Net.Http;

namespace ValreDex.Data.Resources
{
    public sealed class GetDownloaderContainerSasTokenResource : IRemoteResource
    {
        public string ResourceUri { get; }
        public IDictionary<string, string> CustomHeaders => null;
        public HttpMethod HttpMethod => HttpMethod.Get;
        public HttpContent HttpContent => null;

        public GetDownloaderContainerSasTokenResource(string containerName, int accountId, int productId)
        {
            // The query names come from nameof, so renaming the parameters changes the URL.
            // Container c, account 5 and product 7 give
            // .../Containers/c/Downloader/ReadSAS?accountId=5&productId=7; if either id is zero or
            // less, the URL ends at the bare ?.
            ResourceUri = $"v2/ZentatoUpdate/Containers/{containerName}/Downloader/ReadSAS?";

            if (accountId > 0 && productId > 0)
            {
                ResourceUri += $"{nameof(accountId)}={accountId}&{nameof(productId)}={productId}";
            }
        }
    }
}
