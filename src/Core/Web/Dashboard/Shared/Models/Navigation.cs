/*
 * Plain record of a navigation attempt: current and new location, plus cancel and intercept flags.
 */
namespace Engage.Core.Web.Dashboard.Shared.Models
{
    public class Navigation
    {
        public bool IsCanceled { get; set; }
        public string NewLocation { get; set; }
        public string CurrentLocation { get; set; }
        public bool IsNavigationIntercepted { get; set; }
    }
}
