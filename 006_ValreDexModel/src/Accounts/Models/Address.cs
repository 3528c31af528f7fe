/*
 * Read-only nullable city, state and country ids, used as the base of AccountAddress.
 */
namespace ValreDex.Model.Accounts.Models
{
    public class Address
    {
        public int? CityId { get;  }
        public int? StateId { get; }
        public int? CountryId { get; }
    }
}
