/*
 * Mutable pair of a file URI and whether a newer version exists.
 */
namespace ValreDex.Model.Helpers
{
    public class CheckNewVersionResult
    {
        public string FileUri { get; set; }

        public bool HasNewVersion { get; set; }
    }
}
