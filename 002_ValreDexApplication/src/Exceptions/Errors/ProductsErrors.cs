/*
 * Names the product loading, lookup and update failure cases as an enum numbered 0 through 5 in
 * declaration order.
 */
namespace ValreDex.Application.Exceptions.Errors
{
    public enum ProductsErrors
    {
        ErrorLoadingAccountProducts,
        InvalidProductId,
        ErrorGettingProduct,
        InvalidProduct,
        ErrorUpdatingProductWithPublicationLinkedToLibrary,
        ErrorGettingAccountProduct
    }
}
