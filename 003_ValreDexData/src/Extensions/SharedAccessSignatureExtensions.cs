/*
 * Maps a SAS GET response DTO onto the SharedAccessSignature model.
 */
using ValreDex.Model.SharedAccessSignature.DTOs;
using ValreDex.Model.SharedAccessSignature.Models;

namespace ValreDex.Data.Extensions
{
    internal static class SharedAccessSignatureExtensions
    {
        internal static SharedAccessSignature MapToEntity(this SharedAccessSignatureGetResponse sharedAccessSignatureGetResponse)
        {
            // A null response maps to null instead of throwing. Otherwise the token, container URI
            // and expiry are passed in that order.
            if (sharedAccessSignatureGetResponse == null) return null;

            return new SharedAccessSignature(
                sharedAccessSignatureGetResponse.SasToken,
                sharedAccessSignatureGetResponse.ContainerUri,
                sharedAccessSignatureGetResponse.ExpiresIn);
        }
    }
}
