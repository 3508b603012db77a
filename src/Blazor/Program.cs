/*
 * Starts the browser app and fills the static config, API client and service provider that the
 * helpers share.
 */
using Blazor.SubtleCrypto;
using Engage.Blazor;
using Engage.Blazor.Utilities;
using Engage.Core.Data.Shared;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;

var builder = WebAssemblyHostBuilder.CreateDefault(args);
builder.RootComponents.Add<App>("#app");

// Bind first, because the API client built below reads ApiRootUrl from this config.
builder.Configuration.Bind(WebAssemblyAppHelper.AppConfig);
builder.Services.AddAuthorizationCore();
builder.Services.AddSingleton<AuthenticationStateProvider>(TokenAuthUtilities.AuthProvider);
builder.Services.AddSingleton<ICryptoService>(new CryptoService("Engage-Dashboard-SessionStorage"));
// The lambda reads BearerToken on each request, not once at startup.
SFBasicApi.Client = new SFBasicApi(new HttpClient { BaseAddress = new Uri(WebAssemblyAppHelper.AppConfig.ApiRootUrl) }, () => TokenAuthUtilities.BearerToken);

var host = builder.Build();
// Static GetService calls fail until this assignment, so it must come after Build and before any
// use.
WebAssemblyAppHelper.Services = host.Services;
await host.RunAsync();
