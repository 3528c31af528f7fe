/*
 * Reply listing several server replies with an optional request-level ServerErrors code, built by
 * Newtonsoft.Json through the JsonConstructor constructor and omitting null members when written.
 */
using Newtonsoft.Json;
using ValreDex.Model.Exceptions;
using ValreDex.Model.Publications.DTOs;
using System.Collections.Generic;

namespace ValreDex.Model.Servers.DTOs
{
    public class ServersGetResponse
    {
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public ServerErrors? ServerErrors { get; private set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public IEnumerable<ServerGetResponse> ServerGetResponse { get; private set; }

        /// <summary>
        /// Both arguments are required; an error-only reply passes null for the list.
        /// </summary>
        [JsonConstructor]
        public ServersGetResponse(ServerErrors? serverErrors, IEnumerable<ServerGetResponse> serverGetResponse)
        {
            ServerErrors = serverErrors;
            ServerGetResponse = serverGetResponse;
        }
    }
}
