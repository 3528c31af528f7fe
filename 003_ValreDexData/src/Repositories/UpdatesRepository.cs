/*
 * Asks the update service whether an application update exists for a given version. It returns the
 * deserialized UpdatesGetResponse as it is, without mapping it to a model.
 */
using ValreDex.Data.Abstractions.Clients;
using ValreDex.Data.Abstractions.Repositories;
using ValreDex.Data.Abstractions.Serializers;
using ValreDex.Data.Exceptions;
using ValreDex.Data.Resources;
using ValreDex.Model.Updates.DTOs;
using System.Net;
using System.Threading.Tasks;

namespace ValreDex.Data.Repositories
{
    internal sealed class UpdatesRepository : IUpdatesRepository
    {
        private readonly IUpdateFunctionNetworkClient _updateFunctionNetworkClient;
        private readonly IJsonSerializer _jsonSerializer;

        public UpdatesRepository(IUpdateFunctionNetworkClient updateFunctionNetworkClient,
                                 IJsonSerializer jsonSerializer)
        {
            _updateFunctionNetworkClient = updateFunctionNetworkClient;
            _jsonSerializer = jsonSerializer;
        }

        public async Task<UpdatesGetResponse> GetUpdateAsync(string version)
        {
            // The version string goes into the query without checks, so a null version sends an
            // empty applicationVersion value.
            var getUpdateResource = new GetUpdatesResource(version);
            var remoteResponse = await _updateFunctionNetworkClient.SendRequestAsync(getUpdateResource);

            // A 404 gives null and other non-success codes throw RemoteRequestException; an empty
            // success body also gives null through the serializer.
            if (remoteResponse.StatusCode == HttpStatusCode.NotFound)
            {
                return null;
            }

            if (!remoteResponse.IsSuccessStatusCode)
            {
                throw new RemoteRequestException(remoteResponse.StatusCode);
            }

            var jsonContent = await remoteResponse.Content.ReadAsStringAsync();
            var dtoPublicationGetResponse = _jsonSerializer.Deserialize<UpdatesGetResponse>(jsonContent);

            return dtoPublicationGetResponse;
        }
    }
}
