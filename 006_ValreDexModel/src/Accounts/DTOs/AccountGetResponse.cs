/*
 * Holds an account reply whose JSON keys "AccountID" and "Name" map to Id and Name.
 */
using Newtonsoft.Json;

namespace ValreDex.Model.Accounts.DTOs
{
    public class AccountGetResponse
    {
        [JsonProperty("AccountID")]
        public int Id { get; set; }

        [JsonProperty("Name")]
        public string Name { get; set; }
    }
}
