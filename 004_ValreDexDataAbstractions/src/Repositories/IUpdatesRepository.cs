/*
 * Asynchronous contract returning update information for a given version string.
 */
using ValreDex.Model.Updates.DTOs;
using System.Threading.Tasks;

namespace ValreDex.Data.Abstractions.Repositories
{
    public interface IUpdatesRepository
    {
        Task<UpdatesGetResponse> GetUpdateAsync(string version);
    }
}
