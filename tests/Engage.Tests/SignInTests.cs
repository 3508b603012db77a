/*
 * Drives sign-in, reload and sign-out through the static TokenAuthUtilities against in-memory
 * fakes: a JS runtime for session storage and Intercom, a navigation manager that records URIs,
 * and an HTTP handler for the two API routes. xUnit builds a new instance per test, so the
 * constructor resets the static config, services and API client that both tests share.
 */
using Blazor.SubtleCrypto;
using Engage.Blazor;
using Engage.Blazor.Utilities;
using Engage.Core.Data.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.JSInterop;
using System.Net;
using System.Net.Http.Json;

namespace Engage.Tests
{
    public class SignInTests
    {
        /// <summary>
        /// Static so the nested EngageApi can put this id in the view it returns.
        /// </summary>
        private static readonly Guid UserId = Guid.NewGuid();
        private static readonly UserRoleClaim Reports = new UserRoleClaim { Id = Guid.NewGuid(), Name = "Reports" };
        /// <summary>
        /// The interpolation yields {"sub":"&lt;UserId&gt;"}, and CreateToken(string) with no
        /// credentials makes an unsigned JWT; the fake API compares it character for character.
        /// </summary>
        private readonly string token = new JsonWebTokenHandler().CreateToken($"{{\"sub\":\"{UserId}\"}}");
        private readonly SessionStorage storage = new SessionStorage();
        private readonly TestNavigation navigation = new TestNavigation();
        private readonly EngageApi api;

        public SignInTests()
        {
            api = new EngageApi(token);
            // Joined as Program.cs joins the app
            WebAssemblyAppHelper.AppConfig = new BlazorAppConfig { Environment = "Test", LoginWebsiteRoot = "http://app.test/login-website" };
            WebAssemblyAppHelper.Services = new ServiceCollection()
                .AddSingleton<IJSRuntime>(storage)
                .AddSingleton<ICryptoService>(new CryptoService("test-key"))
                .AddSingleton<NavigationManager>(navigation)
                .BuildServiceProvider();
            // The fake handler becomes the client's message handler, so no network is used.
            SFBasicApi.Client = new SFBasicApi(new HttpClient(api) { BaseAddress = new Uri("http://api.test") }, () => TokenAuthUtilities.BearerToken);
        }

        private static async Task<bool> SignedIn()
        {
            return (await TokenAuthUtilities.AuthProvider.GetAuthenticationStateAsync()).User.Identity!.IsAuthenticated;
        }

        [Fact]
        public async Task SignInReloadAndSignOut()
        {
            // Puts the app at the address that login redirects to before the token is handed over.
            navigation.NavigateTo($"/Auth?token={token}");
            await TokenAuthUtilities.SetBearerToken(token);

            Assert.True(await SignedIn());
            // The roles come from the view requested with roles, which the fake answers with only
            // Reports.
            Assert.True(TokenAuthUtilities.ClaimsPrincipal.IsInRole("Reports"));
            Assert.False(TokenAuthUtilities.ClaimsPrincipal.IsInRole("Administrator"));
            Assert.True(RoleCheck.HasRole(Reports.Id) && RoleCheck.HasRole("Reports"));
            Assert.False(RoleCheck.HasRole(Guid.NewGuid()) || RoleCheck.HasRole("Administrator"));
            // The single stored item must not hold the token in plain form.
            Assert.DoesNotContain(token, storage.Items.Single().Value);
            Assert.Equal("boot", storage.IntercomCalls.Single()[0]);

            // A reload starts with nothing but the cached token
            navigation.NavigateTo("/");
            TokenAuthUtilities.ResetInitialized();
            await TokenAuthUtilities.Login();
            Assert.True(await SignedIn());

            await TokenAuthUtilities.Logout();
            // The first view call allows old logins and the reload's call does not; logout then
            // posts exactly one event.
            Assert.Equal(new[] { "/clarity/users/me/view?allowOldLogins=true", "/clarity/users/me/view?allowOldLogins=false", "/clarity/user-events" }, api.Requests);
            Assert.Equal(UserBehaviorEventType.UserLoggedOut, api.Events.Single().EventType);
            Assert.Equal(UserId, api.Events.Single().UserId);
            // Logout must empty session storage, send the browser to the logout page and leave no
            // authenticated user.
            Assert.Empty(storage.Items);
            Assert.Equal("http://app.test/login-website/logout", navigation.Uri);
            Assert.False(await SignedIn());
        }

        [Fact]
        public async Task BadTokenLeavesTheUserSignedOut()
        {
            navigation.NavigateTo("/Auth?token=not-a-jwt");
            await TokenAuthUtilities.SetBearerToken("not-a-jwt");

            Assert.False(await SignedIn());
            // A malformed token must be refused without any request to the API.
            Assert.Empty(api.Requests);
        }

        /// <summary>
        /// Answers only the JS identifiers used here; any other identifier, and every set or
        /// remove, returns default.
        /// </summary>
        private class SessionStorage : IJSRuntime
        {
            public Dictionary<string, string> Items { get; } = new Dictionary<string, string>();
            public List<object?[]> IntercomCalls { get; } = new List<object?[]>();

            public ValueTask<TValue> InvokeAsync<TValue>(string identifier, object?[]? args)
            {
                switch (identifier)
                {
                    case "sessionStorage.getItem":
                        // A missing key gives null, as the browser's getItem does; the cast
                        // assumes TValue accepts null.
                        return new ValueTask<TValue>((TValue)(object?)Items.GetValueOrDefault((string)args![0]!)!);
                    case "sessionStorage.setItem":
                        Items[(string)args![0]!] = (string)args[1]!;
                        break;
                    case "sessionStorage.removeItem":
                        Items.Remove((string)args![0]!);
                        break;
                    case "Intercom":
                        IntercomCalls.Add(args!);
                        break;
                }
                // For the void calls, default is an already completed ValueTask.
                return default;
            }

            public ValueTask<TValue> InvokeAsync<TValue>(string identifier, CancellationToken cancellationToken, object?[]? args)
            {
                return InvokeAsync<TValue>(identifier, args);
            }
        }

        private class TestNavigation : NavigationManager
        {
            public TestNavigation()
            {
                // NavigationManager throws on use until its base and current URIs are set.
                Initialize("http://app.test/", "http://app.test/");
            }

            protected override void NavigateToCore(string uri, NavigationOptions options)
            {
                Uri = ToAbsoluteUri(uri).ToString();
            }
        }

        // Answers the two Engage API routes for the one user who holds the token
        private class EngageApi(string token) : HttpMessageHandler
        {
            public List<string> Requests { get; } = new List<string>();
            public List<UserBehaviorRecord> Events { get; } = new List<UserBehaviorRecord>();

            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                // A request without exactly this bearer token gets 401 before it is recorded in
                // Requests.
                if (request.Headers.Authorization?.ToString() != $"Bearer {token}")
                {
                    return new HttpResponseMessage(HttpStatusCode.Unauthorized);
                }
                // PathAndQuery keeps the query, which tells the two allowOldLogins calls apart.
                Requests.Add(request.RequestUri!.PathAndQuery);
                if (request.RequestUri.AbsolutePath == "/clarity/user-events")
                {
                    Events.Add((await request.Content!.ReadFromJsonAsync<UserBehaviorRecord>(cancellationToken))!);
                    return new HttpResponseMessage(HttpStatusCode.OK);
                }
                // Every other path is answered as the view route.
                var body = await request.Content!.ReadFromJsonAsync<SFUserViewRequest>(cancellationToken);
                var view = new SFUserView { User = new SFUser { Id = UserId, FirstName = "Jane", LastName = "Doe" }, UserRoles = body!.GetRoles ? new List<UserRoleClaim> { Reports } : new List<UserRoleClaim>() };
                return new HttpResponseMessage(HttpStatusCode.OK) { Content = JsonContent.Create(view) };
            }
        }
    }
}
