/*
 * Keeps the signed-in user's state in static members and drives login. The bearer token sits
 * encrypted in browser session storage under an environment-specific key. SetupUserForLogin
 * decodes it, fetches the user view from the API, and builds a ClaimsPrincipal holding a Name
 * claim plus role claims. TokenAuthProvider reads ClaimsPrincipal to answer Blazor's auth queries
 * and is notified through Login. SetBearerToken is the entry for a new token: it clears state,
 * stores the token, then logs in.
 */
using Blazor.SubtleCrypto;
using Engage.Core.Data.Shared;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.JSInterop;
using System.Security.Claims;

namespace Engage.Blazor.Utilities
{
    public class TokenAuthUtilities
    {
        /// <summary>
        /// Appending the environment name lets different environments keep separate tokens in the
        /// same browser session.
        /// </summary>
        private static string BearerTokenKey => $"Engage7982311-{WebAssemblyAppHelper.AppConfig.Environment}";
        public static bool UserSetup { get; private set; }
        public static string BearerToken { get; private set; }
        public static List<UserRoleClaim> CurrentUserClaims { get; private set; } = new List<UserRoleClaim>();
        public static SFUserView UserInfo { get; private set; }
        /// <summary>
        /// Read by TokenAuthProvider; starts as an identity with no authentication type, which
        /// means unauthenticated.
        /// </summary>
        public static ClaimsPrincipal ClaimsPrincipal { get; set; } = new ClaimsPrincipal(new ClaimsIdentity());
        /// <summary>
        /// One shared provider instance, so Login and Logout notify the same provider.
        /// </summary>
        public static TokenAuthProvider AuthProvider { get; private set; } = new TokenAuthProvider();

        /// <summary>
        /// Always reloads and decrypts from session storage, refreshing the BearerToken property as
        /// a side effect.
        /// </summary>
        public static async Task<string> GetBearerToken()
        {
            BearerToken = await GetCachedBearerToken();
            return BearerToken;
        }

        public static async Task Login()
        {
            await AuthProvider.Login();
        }

        public static async Task Logout()
        {
            await AuthProvider.Logout();
        }

        /// <summary>
        /// Order matters: state is cleared, the encrypted token is written, and Login then reads it
        /// back from storage through GetBearerToken.
        /// </summary>
        public static async Task SetBearerToken(string token)
        {
            ResetInitialized();
            await UpdateCachedBearerToken(token);
            await Login();
        }

        internal static async Task<string> GetCachedBearerToken()
        {
            var jsRuntime = WebAssemblyAppHelper.GetService<IJSRuntime>();
            var service = WebAssemblyAppHelper.GetService<ICryptoService>();

            string encryptedBearerToken = await BrowserSessionStorageHelper.GetItem<string?>(jsRuntime, BearerTokenKey);
            // Null or empty means no token is stored; callers treat an empty string as logged out.
            if (string.IsNullOrEmpty(encryptedBearerToken))
            {
                return string.Empty;
            }

            string bearerToken = await service.DecryptAsync(encryptedBearerToken);
            return bearerToken;
        }

        internal static async Task UpdateCachedBearerToken(string token)
        {
            var jsRuntime = WebAssemblyAppHelper.GetService<IJSRuntime>();
            var service = WebAssemblyAppHelper.GetService<ICryptoService>();

            CryptoResult encryptResultObject = await service.EncryptAsync(token);
            // Only the encrypted Value is persisted, never the plain token.
            await BrowserSessionStorageHelper.SetItem<string>(jsRuntime, BearerTokenKey, encryptResultObject.Value);
        }

        internal static async Task RemoveCachedBearerToken()
        {
            var jsRuntime = WebAssemblyAppHelper.GetService<IJSRuntime>();
    
            await BrowserSessionStorageHelper.RemoveItem(jsRuntime, BearerTokenKey);
        }

        /// <summary>
        /// Adds the user id as a Name claim, then one Role claim per role name unless any existing
        /// claim of any type already has that value; a null list adds roles from an empty list.
        /// </summary>
        private static async Task<ClaimsPrincipal> AddRoleClaims(ClaimsPrincipal principal, List<UserRoleClaim> roleClaims, string userId)
        {
            await Task.CompletedTask;

            // The cast needs the principal's Identity to be a ClaimsIdentity, which holds for the
            // principals built in SetupUserForLogin.
            var identity = (ClaimsIdentity)principal.Identity;
            identity.AddClaim(new Claim(ClaimTypes.Name, userId));
            foreach (var role in roleClaims ?? new List<UserRoleClaim>())
            {
                if (!identity.Claims.Any(m => m.Value == role.Name))
                {
                    identity.AddClaim(new Claim(ClaimTypes.Role, role.Name));
                }
            }

            return principal;
        }

        /// <summary>
        /// With no stored token, state is reset and an anonymous principal is returned. Otherwise
        /// the JWT claims become an identity with type "jwt", which makes it authenticated.
        /// </summary>
        internal static async Task<ClaimsPrincipal> SetupUserForLogin()
        {
            if (!string.IsNullOrEmpty(await GetBearerToken()))
            {
                try
                {
                    bool allowOldLogins = false;
                    var handler = new JsonWebTokenHandler();
                    JsonWebToken decodedToken = handler.ReadJsonWebToken(BearerToken);
                    var tokenClaimsPrincipal = new ClaimsPrincipal(new ClaimsIdentity(decodedToken.Claims, "jwt"));

                    /* 
                     * During the auth page ensure the user gets a new object created for the new login ensuring new access tokens are used
                     * Normally the user object is cached to ensure refreshes or other actions don't result in requerying the user object
                     * The user object is cached here in the Utilities class to prevent it from being garbage collected (if this class is null the AuthenticationState object will complain)
                     */
                    if (WebAssemblyAppHelper.GetCurrentUrl().Contains("/Auth?", StringComparison.OrdinalIgnoreCase))
                    {
                        ClaimsPrincipal = tokenClaimsPrincipal;
                        allowOldLogins = true;
                    }

                    // allowOldLogins is true only on the auth page path checked above.
                    UserInfo = await SFBasicApi.Client.Clarity.GetMyUserView(new SFUserViewRequest() { GetEntityInfo = true, GetRoles = true }, allowOldLogins).ConfigureAwait(true);

                    if (UserInfo is not null)
                    {

                        Console.WriteLine($"Current user set to: {UserInfo.User.FirstName} {UserInfo.User.LastName}");
                        // Roles are sorted by name and shared with RoleCheck, so both hold the
                        // same list.
                        CurrentUserClaims = UserInfo.UserRoles.OrderBy(m => m.Name).ToList();

                        RoleCheck.RoleClaims = CurrentUserClaims;
                        ClaimsPrincipal = await AddRoleClaims(tokenClaimsPrincipal, CurrentUserClaims, UserInfo.User.Id.ToString());

                        //popup the chat icon
                        await WebAssemblyAppHelper.IntercomSetup(UserInfo);


                        UserSetup = true;

                    }
                    // If no user view came back, this returns whatever ClaimsPrincipal already
                    // held: the token principal on the auth page, otherwise the earlier value.
                    return ClaimsPrincipal;
                }
                catch (Exception ex)
                {
                    // Any parse or API failure resets state, and execution falls through to return
                    // an anonymous principal.
                    Console.WriteLine($"Unable to get user information and setup claims principal ex: {ex.Message} {ex.StackTrace}. Resetting Auth");
                    ResetInitialized();
                }
            }
            else
            {
                ResetInitialized();
                Console.WriteLine($"Current user reset to default");
            }

            return new ClaimsPrincipal(new ClaimsIdentity());
        }

        /// <summary>
        /// Clears only the token, principal and setup flag; UserInfo, CurrentUserClaims and
        /// RoleCheck.RoleClaims keep their earlier values.
        /// </summary>
        public static void ResetInitialized()
        {
            BearerToken = null;
            ClaimsPrincipal = new ClaimsPrincipal(new ClaimsIdentity());
            UserSetup = false;
        }
    }
}
