/*
 * Blazor authentication state provider backed by the static state in TokenAuthUtilities.
 * GetAuthenticationStateAsync reports that shared ClaimsPrincipal. Login rebuilds the principal
 * from the cached token and tells Blazor the state changed. Logout clears the cached token and
 * static auth state, then navigates away.
 */
using Engage.Blazor.Utilities;
using Engage.Core.Data.Shared;
using Microsoft.AspNetCore.Components.Authorization;
using System.Security.Claims;

namespace Engage.Blazor
{
    public class TokenAuthProvider : AuthenticationStateProvider
    {
        /// <summary>
        /// Reads the shared ClaimsPrincipal on every call; if it is null, an identity with no
        /// authentication type stands in, so the user counts as not authenticated.
        /// </summary>
        public override async Task<AuthenticationState> GetAuthenticationStateAsync()
        {
            await Task.CompletedTask;
            if (TokenAuthUtilities.ClaimsPrincipal == null)
            {
                return new AuthenticationState(new ClaimsPrincipal(new ClaimsIdentity()));
            }
            return new AuthenticationState(TokenAuthUtilities.ClaimsPrincipal);
        }

        /// <summary>
        /// Either branch raises NotifyAuthenticationStateChanged, so components re-evaluate auth
        /// even when setup yields no user.
        /// </summary>
        public async Task Login()
        {
            var principal = await TokenAuthUtilities.SetupUserForLogin();
            if (principal != null)
            {
                var task = Task.FromResult(new AuthenticationState(principal));
                NotifyAuthenticationStateChanged(task);
            }
            else
            {
                var task = Task.FromResult(new AuthenticationState(new ClaimsPrincipal(new ClaimsIdentity())));
                NotifyAuthenticationStateChanged(task);
            }
        }

        /// <summary>
        /// Records the logout event first, then removes the stored token before resetting static
        /// state, so a later SetupUserForLogin finds no token and stays anonymous.
        /// </summary>
        public async Task Logout()
        {
            try
            {
                // Any failure while logging the event is swallowed so that logout always
                // continues.
                await SFBasicApi.Client.Clarity.LogUserEvent(new UserBehaviorRecord() { AppId = WebAssemblyAppHelper.DashboardObjectId, UserId = WebAssemblyAppHelper.UserInfo?.User?.Id??Guid.Empty, EventType = UserBehaviorEventType.UserLoggedOut }, new List<PlannedOutageFeature>());
            }
            catch (Exception)
            {

            }

            await TokenAuthUtilities.RemoveCachedBearerToken();
            WebAssemblyAppHelper.ResetRedirectURL();
            TokenAuthUtilities.ResetInitialized();
            WebAssemblyAppHelper.NavigateToLogout();
        }
    }
}
