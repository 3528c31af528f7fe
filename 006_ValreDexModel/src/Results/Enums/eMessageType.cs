/*
 * Three result message kinds: Error 0 and the default, Success 1, Alert 2.
 */
namespace ValreDex.Model.Results.Enums
{
    public enum eMessageType
    {
        Error = 0,
        Success = 1,
        Alert = 2
    }
}
