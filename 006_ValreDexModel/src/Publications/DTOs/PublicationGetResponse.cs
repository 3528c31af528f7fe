/*
 * Reply carrying only an active flag, false unless set.
 */
namespace ValreDex.Model.Publications.DTOs
{
    public class PublicationGetResponse
    {
        public bool Active { get; set; }
    }
}
