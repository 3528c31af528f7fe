/*
 * Holds two compile-time constants: an application type id and a client id.
 */
namespace ValreDex.Configurations
{
    internal sealed class DownloaderSecurityInternalDefaults
    {
        public const int ApplicationTypeId = 9;
        public const string ClientId = "YOUR-CLIENT-ID";
    }
}
