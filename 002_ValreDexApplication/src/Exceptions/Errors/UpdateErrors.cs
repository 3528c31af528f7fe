/*
 * Holds a single update failure case, so default(UpdateErrors) equals ErrorGettingUpdate.
 */
namespace ValreDex.Application.Exceptions.Errors
{
    public enum UpdateErrors
    {
        ErrorGettingUpdate
    }
}
