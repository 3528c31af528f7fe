/*
 * Reply for one server, carrying an optional ServerErrors code plus the server's id, name, URI,
 * storage names and priority. Newtonsoft.Json builds it through the JsonConstructor-marked
 * constructor, and every property is omitted from output when null. Server's constructor converts
 * it into the model, defaulting a missing priority.
 */
using Newtonsoft.Json;
using ValreDex.Model.Exceptions;

namespace ValreDex.Model.Publications.DTOs
{
    public class ServerGetResponse
    {
        /// <summary>
        /// Written as the enum member name, e.g. "ServerNotFound", through StringEnumConverter.
        /// </summary>
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public ServerErrors? ServerErrors { get; private set; }
        
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? ServerId { get; private set; }
        
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Name { get; private set; }
        
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Uri { get; private set; }
        
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string StorageFiles { get; private set; }
        
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string StorageList { get; private set; }

        /// <summary>
        /// Raw integer; Server casts it to ServerPriority and uses Medium (2) when it is null, so a
        /// value such as 7 passes through as an unnamed ServerPriority.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? Priority { get; private set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string StorageContentList { get; private set; }

        [JsonConstructor]
        public ServerGetResponse(ServerErrors? serverErrors, int? serverId, string name, string uri, string storageFiles, string storageList, int? priority, string storageContentList)
        {
            ServerErrors = serverErrors;
            ServerId = serverId;
            Name = name;
            Uri = uri;
            StorageFiles = storageFiles;
            StorageList = storageList;
            Priority = priority;
            StorageContentList = storageContentList;
        }
    }
}
