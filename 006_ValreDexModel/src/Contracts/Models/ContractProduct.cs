/*
 * Immutable model keeping a contract type id as a plain int rather than a ContractType.
 */
namespace ValreDex.Model.Contracts.Models
{
    public class ContractProduct
    {
        public int ContractTypeId { get; }

        public ContractProduct(int contractTypeId)
        {
            ContractTypeId = contractTypeId;
        }
    }
}
