/*
 * Process-wide static slot for embed settings; it stays null until assigned.
 */
namespace Engage.Core.Web.Dashboard.Shared.Models
{
    public class GlobalAppSettings
    {
        public static EmbedDetails EmbedDetails { get; set; }

    }
}
