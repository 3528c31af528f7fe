using Microsoft.Extensions.DependencyInjection;
using ValreDex.Bootstrap.Extensions;

namespace ValreDex.Configurations
{
    public static class DependencyInjectionConfiguration
    {
        public static IServiceCollection AddDependencyInjection(this IServiceCollection services)
        {
            services.ConfigureDependencies();
            return services;
        }
    }
}
