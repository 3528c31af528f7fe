/*
 * Immutable account model whose id and name are fixed once by the constructor and can only be read
 * afterwards.
 */
namespace ValreDex.Model.Accounts.Models
{
    public class Account
    {
        public int AccountId { get;  }
        public string AccountName { get;  }

        public AccountAddress AccountAddress { get; }

        public Account(int accountId, string accountName)
        {
            AccountId = accountId;
            AccountName = accountName;
        }
    }
}
