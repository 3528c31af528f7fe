/*
 * Turns an account response DTO into the Account model from its Id and Name; a null DTO maps to
 * null rather than throwing.
 */
using ValreDex.Model.Accounts.DTOs;
using ValreDex.Model.Accounts.Models;

namespace ValreDex.Data.Extensions
{
    internal static class AccountExtensions
    {
        internal static Account MapToEntity(this AccountGetResponse accountGetResponse)
        {
            if (accountGetResponse == null)
            {
                return null;
            }

            var account = new Account(accountGetResponse.Id, accountGetResponse.Name);
            return account;
        }
    }
}
