/*
 * Calls the update service for a product's publication package items, for the servers of a
 * publication, and to authenticate a downloader. The two reads follow the repositories' usual
 * pattern: 404 gives null and other failures throw RemoteRequestException. Each read returns the
 * deserialized DTO as it is, without mapping it to a model. The authenticate call posts a JSON
 * body and does not throw; it packs the status and body into an OperationResult instead.
 */
using ValreDex.Data.Abstractions.Clients;
using ValreDex.Data.Abstractions.Repositories;
using ValreDex.Data.Abstractions.Serializers;
using ValreDex.Data.Exceptions;
using ValreDex.Data.Resources;
using ValreDex.Model.Publications.DTOs;
using ValreDex.Model.Results.DTOs;
using ValreDex.Model.Results.Models;
using ValreDex.Model.Servers.DTOs;
using System;
using System.Net;
using System.Threading.Tasks;

namespace ValreDex.Data.Repositories
{
    internal sealed class PublicationsRepository : IPublicationsRepository
    {
        private readonly IUpdateFunctionNetworkClient _updateFunctionNetworkClient;
        private readonly IJsonSerializer _jsonSerializer;

        public PublicationsRepository(IUpdateFunctionNetworkClient updateFunctionNetworkClient,
                                     IJsonSerializer jsonSerializer)
        {
            _updateFunctionNetworkClient = updateFunctionNetworkClient;
            _jsonSerializer = jsonSerializer;
        }

        public async Task<PublicationPackageItemsGetResponse> GetPublicationPackageItemsAsync(int productId, int accountId, string version = null)
        {
            // version is optional, and when it is null the resource leaves the version parameter
            // out of the query. Product or account ids of zero or less throw before anything is
            // sent.
            var getProductResource = new GetPublicationPackageItemsResource(productId, accountId, version);
            var remoteResponse = await _updateFunctionNetworkClient.SendRequestAsync(getProductResource);

            if (remoteResponse.StatusCode == HttpStatusCode.NotFound)
            {
                return null;
            }

            if (!remoteResponse.IsSuccessStatusCode)
            {
                throw new RemoteRequestException(remoteResponse.StatusCode);
            }

            var jsonContent = await remoteResponse.Content.ReadAsStringAsync();
            // An empty body yields null because the serializer returns default for empty text.
            var dtoCompatibilityGetResponse = _jsonSerializer.Deserialize<PublicationPackageItemsGetResponse>(jsonContent);

            return dtoCompatibilityGetResponse;
        }

        public async Task<ServersGetResponse> GetPublicationServersAsync(int publicationId, int accountId, int productId)
        {
            // The resource range-checks only publicationId; accountId and productId go into the
            // query as given.
            var GetPublicationServersResource = new GetPublicationServersResource(publicationId, accountId, productId);
            var remoteResponse = await _updateFunctionNetworkClient.SendRequestAsync(GetPublicationServersResource);

            if (remoteResponse.StatusCode == HttpStatusCode.NotFound)
            {
                return null;
            }

            if (!remoteResponse.IsSuccessStatusCode)
            {
                throw new RemoteRequestException(remoteResponse.StatusCode);
            }

            var jsonContent = await remoteResponse.Content.ReadAsStringAsync();
            var dtoServersGetResponse = _jsonSerializer.Deserialize<ServersGetResponse>(jsonContent);

            return dtoServersGetResponse;
        }

        public async Task<OperationResult> PostDownloaderAuthenticateAsync(int accountId, int productId)
        {
            try
            {
                // Both ids travel as strings inside the request DTO, which the resource serializes
                // to JSON.
                var validationRequest = new DownloaderValidationRequest(accountId.ToString(), productId.ToString());
                var postAuthenticationResource = new PostPublicationResource(validationRequest, _jsonSerializer);
                // The response status is not checked before building the result, so a refusal
                // reaches the caller as data rather than as an exception.
                var remoteResponse = await _updateFunctionNetworkClient.SendRequestAsync(postAuthenticationResource);

                // Success follows the status, so a refusal is never read as a pass. .Result blocks
                // on the body read inside the async method.
                var operationResult =  new OperationResult(success: remoteResponse.IsSuccessStatusCode, (int)remoteResponse.StatusCode, remoteResponse.Content.ReadAsStringAsync().Result);
                return operationResult;
            }
            catch (Exception)
            {
                // Any exception becomes a failed result with status 500, whether it comes from
                // building the resource, sending, or reading the body, including the
                // AggregateException that .Result wraps around it. A local failure therefore looks
                // the same to the caller as a server 500.
                var operationResult = new OperationResult(success: false, (int)HttpStatusCode.InternalServerError);
                return operationResult;
            }
        }
    }
}
