/*
 * Read-only server model with its storage locations, priority and linked publication records,
 * built directly or from a ServerGetResponse.
 */
using ValreDex.Model.Publications.DTOs;
using ValreDex.Model.Publications.Enums;
using System.Collections.Generic;

namespace ValreDex.Model.Publications.Models
{
    public class Server
    {
        public int ServerId { get; }
        public string Name { get; }
        public string Uri { get; }
        public string StorageFiles { get; }
        public string StorageList { get; }
        public ServerPriority Priority { get; }
        public ICollection<PublicationServer> PublicationsServers { get; }

        public Server(int serverId, string name, string uri, string storageFiles, string storageList, ServerPriority priority, ICollection<PublicationServer> publicationsServers)
        {
            ServerId = serverId;
            Name = name;
            Uri = uri;
            StorageFiles = storageFiles;
            StorageList = storageList;
            Priority = priority;
            PublicationsServers = publicationsServers;
        }

        /// <summary>
        /// Maps a reply: a missing id becomes 0, a missing priority becomes Medium (2), any other
        /// integer is cast unchecked, and the link collection starts as a new empty list.
        /// </summary>
        public Server(ServerGetResponse response) : this(response.ServerId.GetValueOrDefault(), response.Name, response.Uri, response.StorageFiles, response.StorageList, (ServerPriority)(response.Priority.HasValue ? response.Priority.Value : (int)ServerPriority.Medium), new List<PublicationServer>())
        {
        }
    }
}
