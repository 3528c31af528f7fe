/*
 * Groups the data layer's dependency-injection registrations into four chainable extension
 * methods, each adding singletons and returning the same collection. Repositories, the HttpClient,
 * the JSON serializer and the three network clients are registered separately. Since the container
 * builds instances only on resolution, the methods may be called in any order.
 */
using Microsoft.Extensions.DependencyInjection;
using ValreDex.Data.Abstractions.Clients;
using ValreDex.Data.Abstractions.Repositories;
using ValreDex.Data.Abstractions.Serializers;
using ValreDex.Data.Clients;
using ValreDex.Data.Repositories;
using ValreDex.Data.Serializers;
using System.Net.Http;

namespace ValreDex.Data.Extensions
{
    public static class ServiceCollectionExtensions
    {
        public static IServiceCollection ResolveDataDependencies(this IServiceCollection services)
        {
            services.AddSingleton<IAccountsRepository, AccountsRepository>();
            services.AddSingleton<IProductsRepository, ProductsRespository>();
            services.AddSingleton<IPublicationsRepository, PublicationsRepository>();
            services.AddSingleton<IContractProductsRepository, ContractProductsRepository>();
            services.AddSingleton<IUpdatesRepository, UpdatesRepository>();
            services.AddSingleton<ISasRepository, SasRepository>();

            return services;
        }

        public static IServiceCollection ResolveClientsDependencies(this IServiceCollection services)
        {
            // This single HttpClient instance is handed to every network client resolved from the
            // container, because each one takes an HttpClient in its constructor.
            services.AddSingleton<HttpClient>();

            return services;
        }

        public static IServiceCollection ResolveSerializerDependencies(this IServiceCollection services)
        {
            services.AddSingleton<IJsonSerializer, JsonSerializer>();

            return services;
        }

        public static IServiceCollection ResolveCustomClientsDependencies(this IServiceCollection services)
        {
            // As singletons, these clients read their environment variables only once, when first
            // resolved.
            services.AddSingleton<IAccountsNetworkClient, AccountsNetworkClient>();
            services.AddSingleton<IZentatoNetworkClient, ZentatoNetworkClient>();
            services.AddSingleton<IUpdateFunctionNetworkClient, UpdateFunctionNetworkClient>();

            return services;
        }
    }
}
