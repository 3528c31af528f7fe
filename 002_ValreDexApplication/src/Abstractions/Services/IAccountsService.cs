/*
 * Declares account access for the signed-in user: loading their accounts and reading their default
 * account id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ValreDex.Model.Accounts.Models;

namespace ValreDex.Application.Abstractions.Services
{
    public interface IAccountsService
    {
        /// <summary>
        /// The signed-in user's accounts.
        /// </summary>
        Task<IEnumerable<Account>> LoadAccountsAsync();
        int GetDefaultAccountId();
    }
}
