/*
 * Calls the repositories, resolved through TestEnvironment.Get, to check the backend's raw
 * answers. It covers a licence refusal with its unmapped reason, a 401 once the user is signed
 * out, and a fresh sign-in when the identity's token has expired.
 */
using System;
using System.IdentityModel.Tokens.Jwt;
using System.IO;
using System.Net;
using System.Security.Claims;
using System.Threading.Tasks;
using ValreDex.Data.Abstractions.Repositories;
using ValreDex.Data.Exceptions;
using ValreDex.Security.Configurations;
using ValreDex.Security.Providers;
using Xunit;
using Zentato.IdentityClient;
using Zentato.Network.Abstractions.Http.Interfaces;

namespace ValreDex.Tests
{
    /// <summary>The repositories of 003 through the program's container against the stub backend.</summary>
    public class DataTests
    {
        [Fact]
        public async Task The_licence_check_is_refused_with_a_reason()
        {
            using var env = new TestEnvironment();

            var result = await env.Get<IPublicationsRepository>().PostDownloaderAuthenticateAsync(101, 10);
            Assert.False(result.Success);
            Assert.Equal(400, result.StatusCode);
            // The repository gives the backend's reason name unchanged; ApplicationTests expects
            // the mapped text instead.
            Assert.Equal("MissingProductUseRight", result.StatusMessage);
        }

        [Fact]
        public async Task Without_the_signed_in_users_token_a_request_fails_with_its_status()
        {
            using var env = new TestEnvironment();
            // SignOut clears IdentityStatus, which leaves no token for the request.
            await IdentityProvider.GetIdentityControl().SignOut(true);

            var error = await Assert.ThrowsAsync<RemoteRequestException>(() => env.Get<IAccountsRepository>().GetAccountAsync(101));
            Assert.Equal(HttpStatusCode.Unauthorized, error.HttpStatusCode);
        }

        [Fact]
        public async Task An_expired_token_signs_the_user_in_again()
        {
            // A JWT for subject u-1 that expired five minutes ago, put in place of the default
            // token "token-ana".
            var expired = new JwtSecurityTokenHandler().WriteToken(new JwtSecurityToken(claims: new[] { new Claim("sub", "u-1") }, expires: DateTime.UtcNow.AddMinutes(-5)));
            using var env = new TestEnvironment(TestEnvironment.DefaultIdentity.Replace("token-ana", expired));
            var control = IdentityProvider.GetIdentityControl();

            await env.Get<IAccountsRepository>().GetAccountAsync(101);

            // The request must have replaced the identity control with a new one that holds a
            // signed-in user.
            Assert.NotSame(control, IdentityProvider.GetIdentityControl());
            Assert.NotNull(IdentityProvider.GetIdentityControl().IdentityStatus);
            Assert.Equal("test-client", SecurityInternalDefaults.ClientId);

            // The request after the new sign-in carries its token, not the expired one.
            File.WriteAllText(Environment.GetEnvironmentVariable(ZentatoIdentityControl.IdentityFileSetting), TestEnvironment.DefaultIdentity);
            Assert.Equal("token-ana", env.Get<IAuthProvider>().Parameter);
        }
    }
}
