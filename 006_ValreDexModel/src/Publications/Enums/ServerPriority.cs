/*
 * Priorities 1 to 3, where a lower number is a higher priority.
 */
namespace ValreDex.Model.Publications.Enums
{
    public enum ServerPriority
    {
        High = 1,
        Medium = 2,
        Low = 3
    }
}
