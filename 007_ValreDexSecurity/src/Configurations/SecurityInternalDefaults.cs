/*
 * Holds the application type, client id, client secret and optional token as process-wide static
 * state. InitializeSecurityProperties sets all four and must run before IdentityProvider first
 * builds its identity control, which reads them. ResetToken clears only the token.
 */
using Zentato.AuthorizationClient.DomainEntities;

namespace ValreDex.Security.Configurations
{
    public sealed class SecurityInternalDefaults
    {
        public static ApplicationType ApplicationType { get; private set; }

        public static string ClientId { get; private set; }

        public static string ClientSecret { get; private set; }

        public static string Jwt { get; private set; }

        public static void InitializeSecurityProperties
        (int applicationTypeId, string clientId, string clientSecret, string jwt = "")
        {
            ApplicationType = (ApplicationType)applicationTypeId;
            ClientId = clientId;
            ClientSecret = clientSecret;
            // An empty or null token here makes IdentityProvider fall back to the identity
            // control's own access token.
            Jwt = jwt;
        }

        /// <summary>
        /// ClientId, ClientSecret and ApplicationType are kept, so a new sign-in can use them.
        /// </summary>
        public static void ResetToken()
        {
            Jwt = null;
        }
    }
}
