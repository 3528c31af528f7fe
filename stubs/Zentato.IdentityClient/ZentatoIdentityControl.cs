// Stand-in for the vendor's sign-in service client (Zentato.IdentityClient and
// Zentato.AuthorizationClient), which can't be had: it signs in the user described in a small JSON
// file named by the ZENTATO_IDENTITY_FILE environment variable (default: identity.json beside the
// program). See README.md, "stubs/".
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Zentato.AuthorizationClient.DomainEntities;

namespace Zentato.AuthorizationClient.DomainEntities
{
    public enum ApplicationType
    {
    }
}

namespace Zentato.IdentityClient
{
    public class ProductionConnectionConfig
    {
    }

    public class ProductConfig
    {
        public ApplicationType ApplicationType { get; }
        public string ClientId { get; }
        public string Culture { get; }

        public ProductConfig(ApplicationType applicationType, string clientId, string clientSecret, string redirectUri, string culture)
        {
            ApplicationType = applicationType;
            ClientId = clientId;
            Culture = culture;
        }
    }

    /// <summary>The signed-in user, as the identity file describes it.</summary>
    public class IdentityStatus
    {
        public string UserID { get; set; }
        public string CurrentUser { get; set; }
        public bool IsInternalUser { get; set; }
        public List<int> AccountIDs { get; set; }
        public int DefaultAccountID { get; set; }
        public string AccessToken { get; set; }
    }

    public class ZentatoIdentityControl
    {
        public const string IdentityFileSetting = "ZENTATO_IDENTITY_FILE";

        public IdentityStatus IdentityStatus { get; private set; }

        public ZentatoIdentityControl(ProductionConnectionConfig connectionConfig, ProductConfig productConfig)
        {
        }

        /// <summary>Reads the identity file; a missing file leaves no user signed in.</summary>
        public void SignIn()
        {
            var file = Environment.GetEnvironmentVariable(IdentityFileSetting);
            if (string.IsNullOrEmpty(file))
            {
                file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "identity.json");
            }

            IdentityStatus = File.Exists(file) ? JsonConvert.DeserializeObject<IdentityStatus>(File.ReadAllText(file)) : null;
        }

        public Task SignOut(bool clearCache)
        {
            IdentityStatus = null;
            return Task.CompletedTask;
        }
    }
}
