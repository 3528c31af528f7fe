/*
 * Registers the program's services by running six registration extension calls in sequence on one
 * service collection, then returns that collection so callers can keep chaining.
 */
using Microsoft.Extensions.DependencyInjection;
using ValreDex.Application.Extensions;
using ValreDex.Data.Extensions;
using ValreDex.Security.Extensions;

namespace ValreDex.Bootstrap.Extensions
{
    public static class ServiceCollectionExtensions
    {
        public static IServiceCollection ConfigureDependencies(this IServiceCollection services)
        {
            // The calls run in the order listed, and the chain's final result is discarded in
            // favor of the original collection.
            services
                .ResolveClientsDependencies()
                .ResolveSecurityDependencies()
                .ResolveCustomClientsDependencies()
                .ResolveSerializerDependencies()
                .ResolveDataDependencies()
                .ResolveCoreDependencies();
            return services;
        }
    }
}
