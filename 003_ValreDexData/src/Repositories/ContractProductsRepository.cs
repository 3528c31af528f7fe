/*
 * Fetches one contract product by id and returns it as a ContractProduct model. It builds a
 * GetProductResource, which targets the contract products path, and sends it through the injected
 * network client. On success it deserializes the body into a ContractProductGetResponse and maps
 * it.
 */
using ValreDex.Data.Abstractions.Clients;
using ValreDex.Data.Abstractions.Repositories;
using ValreDex.Data.Abstractions.Serializers;
using ValreDex.Data.Exceptions;
using ValreDex.Data.Extensions;
using ValreDex.Data.Resources;
using ValreDex.Model.Contracts.DTOs;
using ValreDex.Model.Contracts.Models;
using System.Net;
using System.Threading.Tasks;

namespace ValreDex.Data.Repositories
{
    internal sealed class ContractProductsRepository : IContractProductsRepository
    {
        private readonly IZentatoNetworkClient _zentatoNetworkClient;
        private readonly IJsonSerializer _jsonSerializer;

        public ContractProductsRepository(IZentatoNetworkClient zentatoNetworkClient,
                                          IJsonSerializer jsonSerializer)
        {
            _zentatoNetworkClient = zentatoNetworkClient;
            _jsonSerializer = jsonSerializer;
        }

        public async Task<ContractProduct> GetProductAsync(int productId)
        {
            var getProductResource = new GetProductResource(productId);
            var remoteResponse = await _zentatoNetworkClient.SendRequestAsync(getProductResource);

            // A 404 maps to null, while any other non-success status throws RemoteRequestException
            // carrying the code, so callers can tell a missing product from a failed call.
            if (remoteResponse.StatusCode == HttpStatusCode.NotFound)
            {
                return null;
            }

            if (!remoteResponse.IsSuccessStatusCode)
            {
                throw new RemoteRequestException(remoteResponse.StatusCode);
            }

            var jsonContent = await remoteResponse.Content.ReadAsStringAsync();
            // An empty body makes the serializer return null, and the mapper turns that into a
            // null result.
            var dtoContractProductGetResponse = _jsonSerializer.Deserialize<ContractProductGetResponse>(jsonContent);

            return dtoContractProductGetResponse.MapToEntity();
        }
    }
}
