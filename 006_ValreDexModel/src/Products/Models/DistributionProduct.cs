/*
 * Adds an optional distribution to BaseProduct, passing id, name and library on to the base
 * constructor.
 */
using ValreDex.Model.Products.Enums;

namespace ValreDex.Model.Products.Models
{
    public class DistributionProduct : BaseProduct
    {
        /// <summary>
        /// Null when no distribution is given.
        /// </summary>
        public eProductDistribution? ProductDistribution { get; }

        public DistributionProduct(int id, string name, string library, eProductDistribution? productDistribution)
            : base(id, name, library)
        {
            ProductDistribution = productDistribution;
        }
    }
}
