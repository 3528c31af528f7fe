/*
 * Six message kinds with fixed integer values from 0 to 5.
 */
namespace ValreDex.Model.Commom.Enums
{
    public enum MessageType
    {
        Error = 0,
        Success = 1,
        Alert = 2,
        Info = 3,
        Question = 4,
        Unauthorized = 5
    }
}
