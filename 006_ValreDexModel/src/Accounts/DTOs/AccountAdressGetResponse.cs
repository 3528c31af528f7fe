/*
 * Carries the nullable city, state and country ids read from a JSON reply under camelCase keys by
 * Newtonsoft.Json.
 */
using Newtonsoft.Json;

namespace ValreDex.Model.Accounts.DTOs
{
    public class AccountAdressGetResponse
    {
        [JsonProperty("cityId")]
        public int? CityId { get; set; }

        [JsonProperty("stateId")]
        public int? StateId { get; set; }

        [JsonProperty("countryId")]
        public int? CountryId { get; set; }
    }
}
