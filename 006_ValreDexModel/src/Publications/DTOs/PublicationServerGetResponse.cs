/*
 * Mutable reply linking a publication to a server with a sync date, holding both sides' replies.
 */
using System;

namespace ValreDex.Model.Publications.DTOs
{
    public class PublicationServerGetResponse
    {
        public int PublicationId { get; set; }
        public int ServerId { get; set; }
        public DateTime SyncDate { get; set; }

        public ServerGetResponse Server { get; set; }
        public PublicationGetResponse Publication { get; set; }
    }
}
