/*
 * Read-only model holding only whether a publication is active.
 */
namespace ValreDex.Model.Publications.Models
{
    public class Publication
    {
        public bool Active { get; }

        public Publication(bool active)
        {
            Active = active;
        }
    }
}
