/*
 * Adds a read-only AccountId to the ids inherited from Address.
 */
namespace ValreDex.Model.Accounts.Models
{
    public class AccountAddress : Address
    {
        public int AccountId { get; }
    }
}
