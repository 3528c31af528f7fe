/*
 * Mutable reply with a SAS token, container URI and lifetime in seconds.
 */
namespace ValreDex.Model.SharedAccessSignature.DTOs
{
    public sealed class SharedAccessSignatureGetResponse
    {
        public string SasToken { get; set; }
        public string ContainerUri { get; set; }
        public double ExpiresIn { get; set; }
    }
}
