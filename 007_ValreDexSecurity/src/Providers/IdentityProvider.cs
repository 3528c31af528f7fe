/*
 * Keeps one shared identity control, created on first use from SecurityInternalDefaults and the
 * default culture, and reads user details from its status. GetUserAccessToken checks the stored
 * and identity tokens. If either has expired, it discards the control, signs in on a fresh one and
 * returns the new token. ResetControl drops both the control and the stored token.
 */
using System.Collections.Generic;
using ValreDex.Globalization.Providers;
using ValreDex.Security.Configurations;
using Zentato.IdentityClient;

namespace ValreDex.Security.Providers
{
    public static class IdentityProvider
    {
        private static ZentatoIdentityControl _identityControl;

        public static ZentatoIdentityControl GetIdentityControl()
        {
            // Settings are read only here, so later changes to SecurityInternalDefaults take
            // effect only after ResetControl.
            if (_identityControl == null)
            {
                var appConfig = new ProductConfig(
                    SecurityInternalDefaults.ApplicationType,
                    SecurityInternalDefaults.ClientId,
                    null,
                    null,
                    CultureInfoProvider.GetDefaultCulture().Name);

                _identityControl = new ZentatoIdentityControl(new ProductionConnectionConfig(), appConfig);
            }

            return _identityControl;
        }

        public static void ResetControl()
        {
            _identityControl = null;
            SecurityInternalDefaults.ResetToken();
        }

        internal static string GetUserAccessToken()
        {
            var token = SecurityInternalDefaults.Jwt;
            var identityToken = GetIdentityControl()?.IdentityStatus?.AccessToken;

            // IsTokenExpired returns false for null or unreadable tokens. So an empty stored token
            // alone never forces a sign-in. An expired one in either place does.
            if (TokenVerification.IsTokenExpired(token).Equals(true) || TokenVerification.IsTokenExpired(identityToken).Equals(true))
            {
                // Reset clears the stored Jwt; the new control keeps the ClientId.
                ResetControl();
                GetIdentityControl().SignIn();
                token = SecurityInternalDefaults.Jwt;
                identityToken = GetIdentityControl()?.IdentityStatus?.AccessToken;
            }

            // The stored Jwt wins when non-empty; after a reset it is null, so the token of the
            // new sign-in is returned.
            return string.IsNullOrEmpty(token) ? identityToken : token;
        }

        public static IEnumerable<int> GetUserAccountIds()
        {
            return GetIdentityControl()?.IdentityStatus?.AccountIDs;
        }

        public static int GetUserDefaultAccountId()
        {
            // Zero stands for "no default account" when no identity status exists yet.
            if (GetIdentityControl()?.IdentityStatus == null)
                return 0;

            return GetIdentityControl().IdentityStatus.DefaultAccountID;
        }

        public static string GetUserId()
        {
            // Returns an empty string instead of null when there is no status or user id.
            return GetIdentityControl()?.IdentityStatus?.UserID ?? string.Empty;
        }

        public static string GetUserName()
        {
            return GetIdentityControl()?.IdentityStatus?.CurrentUser ?? string.Empty;
        }

        public static bool IsInternalUser()
        {
            return GetIdentityControl().IdentityStatus.IsInternalUser;
        }
    }
}
