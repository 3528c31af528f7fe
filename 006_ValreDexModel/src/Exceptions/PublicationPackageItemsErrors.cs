/*
 * Error codes for package item replies; with no explicit values they count from 0, so reordering
 * members changes their numbers.
 */
namespace ValreDex.Model.Exceptions
{
    public enum PublicationPackageItemsErrors
    {
        InvalidRequest,
        ComponentNotFound,
        PublicationCriteriasNotFound,
        InvalidProgramPublicationIds,
        InvalidProgramPublicationPackages,
        InvalidNotProgramPublicationIds,
        InvalidNotProgramPublicationPackageItems,
        InvalidComponentProductId,
        PublicationPackageItemsNotFound,
        NotFoundPublicationPackageItems,
    }
}
