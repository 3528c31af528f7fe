using System;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Net;
using System.Security.Claims;
using System.Threading.Tasks;
using ValreDex.Data.Abstractions.Repositories;
using ValreDex.Data.Exceptions;
using ValreDex.Model.Exceptions;
using ValreDex.Security.Providers;
using Xunit;

namespace ValreDex.Tests
{
    /// <summary>The repositories of 003 through the program's container against the stub backend.</summary>
    public class DataTests
    {
        [Fact]
        public async Task Accounts_are_read_by_id_and_an_unknown_one_is_null()
        {
            using var env = new TestEnvironment();
            var accounts = env.Get<IAccountsRepository>();

            Assert.Equal("Estudio Norte", (await accounts.GetAccountAsync(101)).AccountName);
            Assert.Null(await accounts.GetAccountAsync(999));
        }

        [Fact]
        public async Task License_products_are_read_by_id_by_library_and_by_account()
        {
            using var env = new TestEnvironment();
            var products = env.Get<IProductsRepository>();

            var product = await products.GetProductAsync(10);
            Assert.Equal(900, product.RelatedProductContractId);
            Assert.Equal("Zentato Studio", product.InstallationName);
            Assert.Equal(new[] { 12, 14, 13 }, (await products.GetProductByLibraryId("LIB-COZ")).Select(p => p.Id));
            Assert.Equal(new[] { 10, 11, 12, 1373 }, (await products.GetProductsAsync(101)).Select(p => p.Id).OrderBy(i => i));
            Assert.Null(await products.GetProductAsync(999));
        }

        [Fact]
        public async Task A_contract_product_gives_its_contract_type()
        {
            using var env = new TestEnvironment();

            Assert.Equal(1, (await env.Get<IContractProductsRepository>().GetProductAsync(900)).ContractTypeId);
        }

        [Fact]
        public async Task Publication_packages_follow_the_version_and_carry_the_error_name()
        {
            using var env = new TestEnvironment();
            var publications = env.Get<IPublicationsRepository>();

            var newest = await publications.GetPublicationPackageItemsAsync(10, 101);
            Assert.Equal(new int?[] { 1, 2 }, newest.PublicationPackageItemGetResponse.Select(p => p.PublicationId));
            var older = await publications.GetPublicationPackageItemsAsync(10, 101, "2023");
            Assert.Equal("2023", older.PublicationPackageItemGetResponse.Single().PublicationVersion);
            var refused = await publications.GetPublicationPackageItemsAsync(10, 103);
            Assert.Equal(PublicationPackageItemsErrors.InvalidComponentProductId, refused.PublicationPackageItemErrors);
        }

        [Fact]
        public async Task Servers_and_read_tokens_point_at_the_storage()
        {
            using var env = new TestEnvironment();

            var servers = await env.Get<IPublicationsRepository>().GetPublicationServersAsync(1, 101, 10);
            Assert.Equal(new[] { env.Backend.BaseUri + "storage1", env.Backend.BaseUri + "storage2" }, servers.ServerGetResponse.OrderBy(s => s.Priority).Select(s => s.Uri));
            var token = await env.Get<ISasRepository>().GetDownloaderReadContainerSasTokenAsync("files", 101, 10);
            Assert.StartsWith("?", token.SasToken);
            Assert.True(token.IsValid());
        }

        [Fact]
        public async Task The_update_check_compares_with_the_newest_version()
        {
            using var env = new TestEnvironment();
            var updates = env.Get<IUpdatesRepository>();

            var older = await updates.GetUpdateAsync("0.9");
            Assert.True(older.hasNewVersion);
            Assert.Equal(env.Backend.BaseUri + "updates/1.0.0.zip", older.FileUri);
            Assert.False((await updates.GetUpdateAsync("1.0.0.0")).hasNewVersion);
        }

        [Fact]
        public async Task The_licence_check_is_refused_with_a_reason()
        {
            using var env = new TestEnvironment();

            var result = await env.Get<IPublicationsRepository>().PostDownloaderAuthenticateAsync(101, 10);
            Assert.False(result.Success);
            Assert.Equal(400, result.StatusCode);
            Assert.Equal("MissingProductUseRight", result.StatusMessage);
        }

        [Fact]
        public async Task Without_the_signed_in_users_token_a_request_fails_with_its_status()
        {
            using var env = new TestEnvironment();
            await IdentityProvider.GetIdentityControl().SignOut(true);

            var error = await Assert.ThrowsAsync<RemoteRequestException>(() => env.Get<IAccountsRepository>().GetAccountAsync(101));
            Assert.Equal(HttpStatusCode.Unauthorized, error.HttpStatusCode);
        }

        [Fact]
        public async Task An_expired_token_signs_the_user_in_again()
        {
            var expired = new JwtSecurityTokenHandler().WriteToken(new JwtSecurityToken(claims: new[] { new Claim("sub", "u-1") }, expires: DateTime.UtcNow.AddMinutes(-5)));
            using var env = new TestEnvironment(TestEnvironment.DefaultIdentity.Replace("token-ana", expired));
            var control = IdentityProvider.GetIdentityControl();

            await env.Get<IAccountsRepository>().GetAccountAsync(101);

            Assert.NotSame(control, IdentityProvider.GetIdentityControl());
            Assert.NotNull(IdentityProvider.GetIdentityControl().IdentityStatus);
        }
    }
}
