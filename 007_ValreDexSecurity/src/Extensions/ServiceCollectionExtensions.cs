/*
 * Registers AuthProvider as IAuthProvider with a scoped lifetime, so each DI scope gets its own
 * instance. Returns the same collection so calls can be chained.
 */
using Microsoft.Extensions.DependencyInjection;
using ValreDex.Security.Providers;
using Zentato.Network.Abstractions.Http.Interfaces;

namespace ValreDex.Security.Extensions
{
    public static class ServiceCollectionExtensions
    {
        public static IServiceCollection ResolveSecurityDependencies(this IServiceCollection services)
        {
            services.AddScoped<IAuthProvider, AuthProvider>();
            return services;
        }
    }
}
