/*
 * Builds the user's accounts by looking up, in the accounts repository, each account id that
 * IdentityProvider gives. The default account id is passed straight through from IdentityProvider.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ValreDex.Application.Abstractions.Services;
using ValreDex.Application.Exceptions;
using ValreDex.Application.Exceptions.Errors;
using ValreDex.Data.Abstractions.Repositories;
using ValreDex.Data.Exceptions;
using ValreDex.Model.Accounts.Models;
using ValreDex.Security.Providers;

namespace ValreDex.Application.Services
{
    internal sealed class AccountsService : IAccountsService
    {
        private readonly IAccountsRepository _accountsRepository;

        public AccountsService(IAccountsRepository accountsRepository)
        {
            _accountsRepository = accountsRepository;
        }

        /// <summary>
        /// The signed-in user's accounts that the service knows. Returns null rather than an empty
        /// sequence, as ProductsService does, so the caller reports AccountsNotFound.
        /// </summary>
        public async Task<IEnumerable<Account>> LoadAccountsAsync()
        {
            try
            {
                var accounts = new List<Account>();

                // A null id list counts as empty, which leads to the null result.
                foreach (var accountId in IdentityProvider.GetUserAccountIds() ?? Enumerable.Empty<int>())
                {
                    // Ids are looked up one at a time, in order, and any id the repository returns
                    // no account for is skipped.
                    var account = await _accountsRepository.GetAccountAsync(accountId);

                    if (account != null) accounts.Add(account);
                }

                return accounts.Any() ? accounts : null;
            }
            catch (RemoteRequestException remoteEx)
            {
                // Only RemoteRequestException is wrapped, as ErrorLoadingAccounts; other
                // exceptions pass through unchanged.
                throw new CustomException<AccountsErrors>(AccountsErrors.ErrorLoadingAccounts, remoteEx);
            }
        }

        public int GetDefaultAccountId()
        {
            // The id is read from IdentityProvider and is not checked against the accounts
            // LoadAccountsAsync returns.
            return IdentityProvider.GetUserDefaultAccountId();
        }
    }
}
