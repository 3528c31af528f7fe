/*
 * Mutable operation outcome; with no arguments it reports success, status code 200 and a null
 * message.
 */
namespace ValreDex.Model.Results.Models
{
    public sealed class OperationResult
    {
        public bool Success { get; set; }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }

        /// <summary>
        /// Defaults are independent, so passing only false yields a failure that still reports 200.
        /// </summary>
        public OperationResult(bool success = true, int statusCode = 200, string statusMessage = null)
        {
            Success = success;
            StatusCode = statusCode;
            StatusMessage = statusMessage;
        }
    }
}
