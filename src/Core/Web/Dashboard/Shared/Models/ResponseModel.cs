/*
 * Generic result with a success flag and a message.
 */
namespace Engage.Core.Web.Dashboard.Shared.Models
{
    public class ResponseModel
    {
        public bool IsSuccess { get; set; }
        public string Message { get; set; } 
    }
}
