/*
 * Reads the token's exp claim as Unix seconds and compares it with the current UTC time. Any
 * failure returns false rather than throwing, so the token is treated as not expired. This covers
 * a null or unparseable token, a missing exp claim, or a non-numeric value.
 */
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;

namespace ValreDex.Security.Providers
{
    internal class TokenVerification
    {
        public static bool IsTokenExpired(string token)
        {
            try
            {
                var handler = new JwtSecurityTokenHandler();
                var jwtToken = handler.ReadToken(token) as JwtSecurityToken;

                var tokenExp = jwtToken.Claims.First(c => c.Type.Equals("exp")).Value;

                var ticks = long.Parse(tokenExp);

                var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();

                // Strict comparison: with exp 1000 at now 1000, valid is false and the token
                // counts as expired.
                var valid = ticks > now;

                return !valid;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
