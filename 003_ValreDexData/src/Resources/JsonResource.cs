/*
 * Base class for requests that send a JSON body. The body is serialized once in the constructor
 * into UTF-8 StringContent, and subclasses set the method and the path.
 */
using ValreDex.Data.Abstractions.Serializers;
using Zentato.Network.Abstractions.Http.Interfaces.Resources;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;

namespace ValreDex.Data.Resources
{
    public abstract class JsonResource : IRemoteResource, IDisposable
    {
        public string ResourceUri { get; protected set; }
        public IDictionary<string, string> CustomHeaders => null;
        public HttpMethod HttpMethod { get; protected set; }
        public HttpContent HttpContent { get; }

        public JsonResource(IJsonSerializer jsonSerializer, object body)
        {
            HttpContent = new StringContent(jsonSerializer.Serialize(body), Encoding.UTF8, "application/json");
        }

        /// <summary>
        /// Disposing releases the content, so dispose only after the request has been sent.
        /// HttpMethod stays null unless a subclass sets it.
        /// </summary>
        public void Dispose()
        {
            HttpContent?.Dispose();
        }
    }
}
