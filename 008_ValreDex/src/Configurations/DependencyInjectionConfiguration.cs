/*
 * Extends the service collection by running the ConfigureDependencies registrations first, then
 * adding both navigation stores and the main window view model as singletons, so every consumer
 * shares one instance of each.
 */
using Microsoft.Extensions.DependencyInjection;
using ValreDex.Bootstrap.Extensions;
using ValreDex.Stores;
using ValreDex.ViewModels;

namespace ValreDex.Configurations
{
    public static class DependencyInjectionConfiguration
    {
        public static IServiceCollection AddDependencyInjection(this IServiceCollection services)
        {
            services.ConfigureDependencies();
            services.AddSingleton<NavigationStore>();
            services.AddSingleton<ModalNavigationStore>();
            services.AddSingleton<MainWindowViewModel>();
            return services;
        }
    }
}
