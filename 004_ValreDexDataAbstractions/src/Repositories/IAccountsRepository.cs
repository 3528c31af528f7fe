/*
 * Asynchronous contract for loading one account by its integer identifier.
 */
using ValreDex.Model.Accounts.Models;
using System.Threading.Tasks;

namespace ValreDex.Data.Abstractions.Repositories
{
    public interface IAccountsRepository
    {
        Task<Account> GetAccountAsync(int accountId);
    }
}
