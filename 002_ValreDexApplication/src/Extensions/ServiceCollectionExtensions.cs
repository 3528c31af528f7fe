/*
 * Registers the application services in the dependency injection container as singletons, so each
 * interface resolves to one shared instance for the provider's lifetime. The same collection is
 * returned, which lets calls be chained.
 */
using Microsoft.Extensions.DependencyInjection;
using ValreDex.Application.Abstractions.Services;
using ValreDex.Application.Services;

namespace ValreDex.Application.Extensions
{
    public static class ServiceCollectionExtensions
    {
        public static IServiceCollection ResolveCoreDependencies(this IServiceCollection services)
        {
            // Because each service is a singleton, its own dependencies are resolved once, when
            // the service is first created, and are then shared by every caller.
            services.AddSingleton<IAccountsService, AccountsService>();
            services.AddSingleton<IProductsService, ProductsService>();
            services.AddSingleton<IPublicationsService, PublicationsService>();
            services.AddSingleton<IPublicationsService, PublicationsService>();
            services.AddSingleton<IValidationService, ValidationService>();
            services.AddSingleton<IDownloadService, DownloadService>();
            services.AddSingleton<IBaseIOService, BaseIOService>();
            services.AddSingleton<IIOService, IOService>();
            services.AddSingleton<ILogServices, LogService>();

            return services;
        }
    }
}
