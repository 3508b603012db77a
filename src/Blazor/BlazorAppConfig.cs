/*
 * Plain settings holder for the client app's environment name, API, storage, website, login and
 * BoldBI addresses; every property starts as an empty string, so none reads as null before it is
 * bound.
 */
namespace Engage.Blazor
{
    public class BlazorAppConfig
    {
        public string Environment { get; set; } = string.Empty;
        public string ApiRootUrl { get; set; } = string.Empty;
        public string BlobStorageBaseUrl { get; set; } = string.Empty;
        public string WebsiteRootUrl { get; set; } = string.Empty;
        public string LoginWebsiteRoot { get; set; } = string.Empty;
        public string ModuleSwitcherAPXBaseUrl { get; set; } = string.Empty;
        public string HomePageUrl { get; set; } = string.Empty;
        public string BoldBIServerUrl { get; set; } = string.Empty;
        public string SiteIdentifier { get; set; } = string.Empty;
        public string BoldBIAuthorizationUrl { get; set; } = string.Empty;
        public string EmbedDashboardId { get; set; } = string.Empty;
    }
}
