/*
 * Flat, read-only product model with id, name, a library link flag and a library name, not part of
 * the BaseProduct hierarchy.
 */
namespace ValreDex.Model.Products.Models
{
    public class Product
    {
        public int ProductId { get; }
        public string ProductName { get; }
        public bool PublicationLinkedToLibrary { get; }
        public string Library { get; }

        public Product(int productId, string productName, bool publicationLinkedToLibrary, string library)
        {
            ProductId = productId;
            ProductName = productName;
            PublicationLinkedToLibrary = publicationLinkedToLibrary;
            Library = library;
        }
    }
}
