/*
 * Mutable reply with a new-version flag and a file URI, like CheckNewVersionResult.
 */
namespace ValreDex.Model.Updates.DTOs
{
    public class UpdatesGetResponse
    {
        public bool hasNewVersion { get; set; }

        public string FileUri { get; set; }
    }
}
