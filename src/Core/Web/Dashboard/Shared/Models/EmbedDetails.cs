/*
 * Settings for embedding a dashboard: environment, site, server URL, secret, user email, embed
 * type and dashboard id, all nullable strings.
 */
namespace Engage.Core.Web.Dashboard.Shared.Models
{
    public class EmbedDetails
    {
        public string? Environment { get; set; }
        public string? SiteIdentifier { get; set; }
        public string? ServerUrl { get; set; }
        public string? EmbedSecret { get; set; }
        public string? UserEmail { get; set; }
        public string? EmbedType { get; set; }
        public string? DashboardId { get; set; }
    }
}
