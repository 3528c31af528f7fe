/*
 * Supplies a Bearer scheme whose parameter comes from IdentityProvider on every read, which may
 * trigger a sign-in.
 */
using Zentato.Network.Abstractions.Http.Interfaces;

namespace ValreDex.Security.Providers
{
    internal sealed class AuthProvider : IAuthProvider
    {
        public string Scheme => "Bearer";

        public string Parameter => IdentityProvider.GetUserAccessToken();
    }
}
