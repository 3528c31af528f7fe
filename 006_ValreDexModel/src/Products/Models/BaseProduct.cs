/*
 * Root product model with an id, name and library, set once and read-only after;
 * DistributionProduct extends it.
 */
namespace ValreDex.Model.Products.Models
{
    public class BaseProduct
    {
        public int Id { get; }
        public string Name { get; }
        public string Library { get; }

        public BaseProduct(int id, string name, string library)
        {
            Id = id;
            Name = name;
            Library = library;
        }
    }
}
