/*
 * Reply holding a contract type id read from the "contractTypeId" JSON key.
 */
using Newtonsoft.Json;

namespace ValreDex.Model.Contracts.DTOs
{
    public class ContractProductGetResponse
    {
        [JsonProperty("contractTypeId")]
        public int ContractTypeId { get; set; }
    }
}
