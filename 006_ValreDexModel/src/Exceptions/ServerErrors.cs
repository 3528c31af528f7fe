/*
 * Server error codes, written and read as member names rather than numbers because of the
 * StringEnumConverter on the type.
 */
using Newtonsoft.Json;

namespace ValreDex.Model.Exceptions
{
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public enum ServerErrors
    {
        /// <summary>
        /// Implicit values start here at 0, so InvalidRequest is also the default.
        /// </summary>
        InvalidRequest,
        ServerNotFound,
        ServersNotFound,
        InvalidServerId,
        InvalidServerName,
        InvalidServerUri,
        InvalidServerStorageFiles,
        InvalidServerStorageList,
        InvalidServerStorageContentList,
        InvalidServerPriorityId,
        InvalidPublicationId
    }
}
