/*
 * Response envelope with status flags and a nested Data object carrying token fields and an item
 * detail string.
 */
namespace Engage.Core.Web.Dashboard.Shared.Models.Reports
{
    public class BoldBIResponse
    {
        public bool ApiStatus { get; set; }
        public Data Data { get; set; }
        public bool Status { get; set; }
    }

    public class Data
    {
        public string access_token { get; set; }
        public string token_type { get; set; }
        public string ItemDetail { get; set; }
    }
}
