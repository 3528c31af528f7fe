/*
 * Account error codes, thrown as CustomException<AccountsErrors>; services use InvalidAccountId
 * for ids of zero or below.
 */
namespace ValreDex.Application.Exceptions.Errors
{
    public enum AccountsErrors
    {
        ErrorGettingAccount,
        ErrorLoadingAccounts,
        InvalidAccountId,
        AccountsNotFound,
    }
}
