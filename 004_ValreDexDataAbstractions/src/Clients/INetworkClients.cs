using Zentato.Network.Abstractions.Http.Interfaces;

namespace ValreDex.Data.Abstractions.Clients
{
    /// <summary>
    /// One client per service, each with its own base address (ValreDexInternalDefaults).
    /// </summary>
    public interface IAccountsNetworkClient : INetworkClient
    {
    }

    public interface IZentatoNetworkClient : INetworkClient
    {
    }

    public interface IUpdateFunctionNetworkClient : INetworkClient
    {
    }
}
