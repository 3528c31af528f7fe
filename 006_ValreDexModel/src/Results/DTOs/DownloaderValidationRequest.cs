/*
 * Immutable request holding account and product ids as strings, unlike the int ids in the account
 * and product models.
 */
namespace ValreDex.Model.Results.DTOs
{
    public sealed class DownloaderValidationRequest
    {
        public string AccountId { get; }
        public string ProductId { get; }

        public DownloaderValidationRequest(string accountId, string productId)
        {
            AccountId = accountId;
            ProductId = productId;
        }
    }
}
