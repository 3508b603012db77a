/*
 * Gives static code the bound app config and the service provider that Program assigns after
 * Build. Navigation and JS interop are resolved through that provider to read the URL, leave for
 * the logout page and boot Intercom.
 */
using Engage.Core.Data.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;

namespace Engage.Blazor.Utilities
{
    public static class WebAssemblyAppHelper
    {
        private static string? redirectURL;

        public static BlazorAppConfig AppConfig { get; set; } = new BlazorAppConfig();
        public static IServiceProvider Services { get; set; } = null!;
        public static Guid DashboardObjectId { get; } = new Guid("5d0c8a3e-6f1b-4c2a-9e7d-3b8f1a2c4d60");
        public static SFUserView UserInfo => TokenAuthUtilities.UserInfo;

        /// <summary>
        /// GetRequiredService throws if T isn't registered, and any call fails until Services is
        /// assigned.
        /// </summary>
        public static T GetService<T>() where T : notnull
        {
            return Services.GetRequiredService<T>();
        }

        public static string GetCurrentUrl()
        {
            return GetService<NavigationManager>().Uri;
        }

        public static void ResetRedirectURL()
        {
            redirectURL = null;
        }

        public static void NavigateToLogout()
        {
            // forceLoad makes the browser load the logout page fresh instead of routing inside the
            // app.
            GetService<NavigationManager>().NavigateTo($"{AppConfig.LoginWebsiteRoot}/logout", forceLoad: true);
        }

        public static async Task IntercomSetup(SFUserView userInfo)
        {
            // The anonymous object is serialized as the boot settings; name joins the two names
            // with one space, e.g. A and B give "A B".
            await GetService<IJSRuntime>().InvokeVoidAsync("Intercom", "boot", new { user_id = userInfo.User.Id, name = $"{userInfo.User.FirstName} {userInfo.User.LastName}" });
        }
    }
}
