/*
 * Names two publication failure cases: NotFoundPublicationPackageItems is 0 and
 * InvalidPublicationId is 1.
 */
namespace ValreDex.Application.Exceptions.Errors
{
    public enum PublicationsErrors
    {
        NotFoundPublicationPackageItems,
        InvalidPublicationId
    }
}
