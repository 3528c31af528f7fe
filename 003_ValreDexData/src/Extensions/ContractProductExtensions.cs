/*
 * Turns a contract product response DTO into the ContractProduct model, keeping only its
 * ContractTypeId; a null DTO maps to null, so an empty response body passes through as null.
 */
using ValreDex.Model.Contracts.DTOs;
using ValreDex.Model.Contracts.Models;

namespace ValreDex.Data.Extensions
{
    internal static class ContractProductExtensions
    {
        internal static ContractProduct MapToEntity(this ContractProductGetResponse contractProductGetResponse)
        {
            if (contractProductGetResponse == null)
            {
                return null;
            }

            var contractProduct = new ContractProduct(contractProductGetResponse.ContractTypeId);
            return contractProduct;
        }
    }
}
