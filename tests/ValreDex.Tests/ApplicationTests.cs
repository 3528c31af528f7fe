/*
 * Runs the application services, resolved through TestEnvironment.Get, against env.Backend with
 * the default identity signed in. It covers the account list and the default account, and the
 * filtering and sorting of an account's products. It also covers the optional-cats flag, package
 * items by version, the mapping of a licence refusal to a resource message, the user details added
 * to a logged error, and the numeric version comparison.
 */
using System.Linq;
using System.Threading.Tasks;
using Serilog.Events;
using ValreDex.Application.Abstractions.Services;
using ValreDex.Application.Exceptions;
using ValreDex.Application.Exceptions.Errors;
using ValreDex.Application.Extensions;
using ValreDex.Application.Resources;
using ValreDex.Model.Exceptions;
using Xunit;

namespace ValreDex.Tests
{
    /// <summary>The services of 002 through the program's container against the stub backend.</summary>
    public class ApplicationTests
    {
        [Fact]
        public async Task Accounts_and_the_default_account_come_from_the_signed_in_user()
        {
            using (var env = new TestEnvironment())
            {
                var accounts = env.Get<IAccountsService>();

                Assert.Equal(new[] { "Estudio Norte", "Marcenaria Sul", "Conta Sem Produtos" }, (await accounts.LoadAccountsAsync()).Select(a => a.AccountName));
                Assert.Equal(102, accounts.GetDefaultAccountId());
            }

            // Swapping the identity's account ids for 999, an id the backend has no account for,
            // makes the load give null rather than an empty list.
            using (var env = new TestEnvironment(TestEnvironment.DefaultIdentity.Replace("[101,102,103]", "[999]")))
            {
                Assert.Null(await env.Get<IAccountsService>().LoadAccountsAsync());
            }
        }

        [Fact]
        public async Task An_accounts_products_are_filtered_swapped_stripped_and_sorted()
        {
            using var env = new TestEnvironment();
            var products = env.Get<IProductsService>();

            // 1373 dropped, 12 swapped for 13 (14 is Overweighted), "Licença de Uso" stripped.
            var loaded = (await products.LoadAccountProductsAsync(101)).ToList();
            // The order follows the product name, with "Cozinhas Premium" first, and the ids
            // follow that order.
            Assert.Equal(new[] { 13, 11, 10 }, loaded.Select(p => p.ProductId));
            Assert.Equal(new[] { "Cozinhas Premium", "Zentato Lite", "Zentato Studio" }, loaded.Select(p => p.ProductName));

            // An account with no products gets null.
            Assert.Null(await products.LoadAccountProductsAsync(103));
        }

        [Fact]
        public async Task A_product_and_whether_it_offers_optional_cats()
        {
            using var env = new TestEnvironment();
            var publications = env.Get<IPublicationsService>();

            Assert.Equal("Zentato Studio", (await env.Get<IProductsService>().GetProductAsync(10)).InstallationName);
            // Products 10 and 11 are the two sides of the flag.
            Assert.True(await publications.IsOptionalCatsAsync(10));
            Assert.False(await publications.IsOptionalCatsAsync(11));
        }

        [Fact]
        public async Task Package_items_follow_the_version_and_an_error_name_throws()
        {
            using var env = new TestEnvironment();
            var publications = env.Get<IPublicationsService>();

            // Without a version the items are publications 1 and 2; asking for "2023" gives
            // publication 3 alone.
            Assert.Equal(new[] { 1, 2 }, (await publications.GetPublicationPackageItemsAsync(10, 101)).Select(p => p.PublicationId));
            Assert.Equal(3, (await publications.GetPublicationPackageItemsAsync(10, 101, "2023")).Single().PublicationId);

            // For account 103 the backend answers with an error, and the name of that error
            // becomes the inner exception's message.
            var refused = await Assert.ThrowsAsync<CustomException<PublicationPackageItemsErrors>>(() => publications.GetPublicationPackageItemsAsync(10, 103));
            Assert.Equal("InvalidComponentProductId", refused.InnerException.Message);
        }

        [Fact]
        public async Task The_licence_check_is_refused_with_its_mapped_message()
        {
            using var env = new TestEnvironment();

            var result = await env.Get<IValidationService>().ValidateDownloaderAuthentication(101, 10);

            Assert.False(result.Success);
            Assert.Equal(400, result.StatusCode);
            // DataTests shows the repository returning the raw reason "MissingProductUseRight".
            // The service keeps status 400 and replaces that reason with the resource text.
            Assert.Equal(PublicationResources.MissingProductUseRight, result.StatusMessage);
        }

        [Fact]
        public async Task A_logged_error_carries_the_signed_in_user()
        {
            using var env = new TestEnvironment();
            var sink = LogSink.Capture();
            // Only the exception, the account, the product id, the product name and the reason are
            // passed in.
            env.Get<ILogServices>().Log(new CustomException<AccountsErrors>(AccountsErrors.AccountsNotFound), 101, 10, "Zentato Studio", "AccountsNotFound");

            var logged = sink.Events.Single();
            Assert.Equal(LogEventLevel.Error, logged.Level);
            var text = logged.RenderMessage();
            // "u-1" and "Ana Teste" are not arguments of Log, so they must come from the signed-in
            // user.
            Assert.All(new[] { "u-1", "Ana Teste", "101", "Zentato Studio", "AccountsNotFound" }, s => Assert.Contains(s, text));
        }

        [Fact]
        public void CompareVersion_compares_numeric_parts()
        {
            // Parts compare as numbers, so 10 beats 9, whereas a string comparison would put
            // "1.10" before "1.9".
            Assert.Equal(1, "1.10".CompareVersion("1.9"));
            Assert.Equal(-1, "2023".CompareVersion("2024"));
            // An extra part counts as greater even when it is zero, and a non-numeric version
            // compares equal to "0".
            Assert.Equal(1, "1.2.0".CompareVersion("1.2"));
            Assert.Equal(0, "abc".CompareVersion("0"));
        }
    }
}
