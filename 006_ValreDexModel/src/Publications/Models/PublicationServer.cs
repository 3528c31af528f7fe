/*
 * Read-only link between a publication and a server, with the sync date and both sides as models.
 * The ids are stored apart from Server and Publication, and the constructor does not check that
 * they agree.
 */
using System;

namespace ValreDex.Model.Publications.Models
{
    public class PublicationServer
    {
        public int PublicationId { get; }
        public int ServerId { get; }
        public DateTime SyncDate { get; }

        public Server Server { get; }
        public Publication Publication { get; }

        public PublicationServer(int publicationId, int serverId, DateTime syncDate, Server server, Publication publication)
        {
            PublicationId = publicationId;
            ServerId = serverId;
            SyncDate = syncDate;
            Server = server;
            Publication = publication;
        }
    }
}
