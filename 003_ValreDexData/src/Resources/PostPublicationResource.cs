/*
 * Builds a POST to the downloader authenticate path; its JSON body is the given validation
 * request, which the base class serializes with the supplied serializer.
 */
using ValreDex.Data.Abstractions.Serializers;
using ValreDex.Model.Results.DTOs;
using System.Net.Http;

namespace ValreDex.Data.Resources
{
    internal sealed class PostPublicationResource : JsonResource
    {
        public PostPublicationResource(DownloaderValidationRequest downloaderValidationRequest, IJsonSerializer jsonSerializer) : base(jsonSerializer, downloaderValidationRequest)
        {
            HttpMethod = HttpMethod.Post;
            ResourceUri = "v2/ZentatoUpdate/Downloader/Authenticate";
        }
    }
}
