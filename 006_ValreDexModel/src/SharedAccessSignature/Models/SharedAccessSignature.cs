/*
 * Immutable SAS token record that stamps its creation time in UTC and judges validity against its
 * lifetime.
 */
using System;

namespace ValreDex.Model.SharedAccessSignature.Models
{
    public sealed class SharedAccessSignature
    {
        public string SasToken { get; }
        public string ContainerUri { get; }
        public double ExpiresIn { get; }
        public DateTime CreationDateTime { get; }

        public SharedAccessSignature(string sasToken, string containerUri, double expiresIn)
        {
            SasToken = sasToken;
            ContainerUri = containerUri;
            ExpiresIn = expiresIn;
            CreationDateTime = DateTime.UtcNow;
        }

        /// <summary>
        /// Example: with ExpiresIn 3600 the token counts as valid until 3300 seconds after
        /// creation; with ExpiresIn 300 or less it is never valid.
        /// </summary>
        public bool IsValid()
        {
            var expiresInToSubtract = ExpiresIn - 300; //Valida 5 minutos antes de estourar o tempo de duração da autorização      
            return DateTime.UtcNow < CreationDateTime.AddSeconds(expiresInToSubtract);           
        }
    }
}
