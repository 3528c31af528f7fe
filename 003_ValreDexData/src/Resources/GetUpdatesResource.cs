/*
 * Describes a GET asking for an application update by version. The version is inserted into the
 * query unchecked and unescaped, so null yields an empty applicationVersion value.
 */
using Zentato.Network.Abstractions.Http.Interfaces.Resources;
using System.Collections.Generic;
using System.Net.Http;

namespace ValreDex.Data.Resources
{
    internal sealed class GetUpdatesResource : IRemoteResource
    {
        public string ResourceUri { get; }
        public IDictionary<string, string> CustomHeaders => null;
        public HttpMethod HttpMethod => HttpMethod.Get;
        public HttpContent HttpContent => null;

        public GetUpdatesResource(string version)
        {
            ResourceUri = $"v2/ZentatoUpdate/Downloader/GetApplicationUpdate?applicationVersion={version}";
        }
    }
}
