/*
 * Holds three service addresses as compile-time constants, so callers embed their values and must
 * be recompiled after changes.
 */
namespace ValreDex.Data.Abstractions.Defaults
{
    public sealed class ValreDexInternalDefaults
    {
        public const string AccountsApiServiceUri = "https://api.service.example";
        public const string ZentatoApiServiceUri = "https://api.service.example";
        public const string UpdateFunctionServiceUri = "https://api.service.example"; 
    }
}
