/*
 * Fetches one account over HTTP and returns it as an Account model. A GetAccountResource describes
 * the request, the injected accounts client sends it, and a successful body is deserialized into
 * an AccountGetResponse and then mapped by the account extension.
 */
using ValreDex.Data.Abstractions.Clients;
using ValreDex.Data.Abstractions.Repositories;
using ValreDex.Data.Abstractions.Serializers;
using ValreDex.Data.Exceptions;
using ValreDex.Data.Extensions;
using ValreDex.Data.Resources;
using ValreDex.Model.Accounts.DTOs;
using ValreDex.Model.Accounts.Models;
using System.Net;
using System.Threading.Tasks;

namespace ValreDex.Data.Repositories
{
    internal sealed class AccountsRepository: IAccountsRepository
    {
        private readonly IAccountsNetworkClient _accountsNetworkClient;
        private readonly IJsonSerializer _jsonSerializer;

        public AccountsRepository(IAccountsNetworkClient accountsNetworkClient,
                                  IJsonSerializer jsonSerializer)
        {
            _accountsNetworkClient = accountsNetworkClient;
            _jsonSerializer = jsonSerializer;
        }

        public async Task<Account> GetAccountAsync(int accountId)
        {
            // The resource constructor throws ArgumentOutOfRangeException for ids of zero or less,
            // before any request is sent.
            var getAccountResource = new GetAccountResource(accountId);
            var remoteResponse = await _accountsNetworkClient.SendRequestAsync(getAccountResource);

            // Not found is a normal outcome and yields null. This check runs before the success
            // test because 404 is also a non-success status and would otherwise throw.
            if (remoteResponse.StatusCode == HttpStatusCode.NotFound)
            {
                return null;
            }

            if (!remoteResponse.IsSuccessStatusCode)
            {
                throw new RemoteRequestException(remoteResponse.StatusCode);
            }

            // An empty body deserializes to null, and the mapper passes that on as a null account.
            var jsonContent = await remoteResponse.Content.ReadAsStringAsync();
            var dtoAccountGetResponse = _jsonSerializer.Deserialize<AccountGetResponse>(jsonContent);

            return dtoAccountGetResponse.MapToEntity();
        }
    }
}
