/*
 * Asks the update service for a read shared access signature for a named container and maps the
 * reply to a SharedAccessSignature model. It follows the same flow as the other repositories:
 * build the resource, send it, treat 404 as null, throw RemoteRequestException on other failures,
 * then deserialize and map.
 */
using ValreDex.Data.Abstractions.Clients;
using ValreDex.Data.Abstractions.Repositories;
using ValreDex.Data.Abstractions.Serializers;
using ValreDex.Data.Exceptions;
using ValreDex.Data.Extensions;
using ValreDex.Data.Resources;
using ValreDex.Model.SharedAccessSignature.DTOs;
using ValreDex.Model.SharedAccessSignature.Models;
using System.Net;
using System.Threading.Tasks;

namespace ValreDex.Data.Repositories
{
    internal sealed class SasRepository : ISasRepository
    {
        private readonly IUpdateFunctionNetworkClient _updateFunctionNetworkClient;
        private readonly IJsonSerializer _jsonSerializer;

        public SasRepository(IUpdateFunctionNetworkClient updateFunctionNetworkClient,
                             IJsonSerializer jsonSerializer)
        {
            _updateFunctionNetworkClient = updateFunctionNetworkClient;
            _jsonSerializer = jsonSerializer;
        }

        public async Task<SharedAccessSignature> GetDownloaderReadContainerSasTokenAsync(string containerName, int accountId, int productId)
        {
            // The resource adds the account and product query only when both ids are positive;
            // otherwise the request still goes out, just without them.
            var getDownloaderContainerSasToken = new GetDownloaderContainerSasTokenResource(containerName, accountId, productId);
            var remoteResponse = await _updateFunctionNetworkClient.SendRequestAsync(getDownloaderContainerSasToken);

            // The 404 test comes before the general success check, since a 404 would otherwise be
            // thrown as a failure.
            if (remoteResponse.StatusCode == HttpStatusCode.NotFound)
            {
                return null;
            }

            if (!remoteResponse.IsSuccessStatusCode)
            {
                throw new RemoteRequestException(remoteResponse.StatusCode);
            }

            var jsonContent = await remoteResponse.Content.ReadAsStringAsync();
            var dtoPublicationGetResponse = _jsonSerializer.Deserialize<SharedAccessSignatureGetResponse>(jsonContent);

            return dtoPublicationGetResponse.MapToEntity();
        }
    }
}
