/*
 * Contract for a field that carries a validity flag and message; the default IsValid accepts any
 * non-null value.
 */
namespace Engage.Core.Web.Dashboard.Shared.Interfaces
{
    public interface IDynamicField
    {
        bool _isValid { get; set; }
        string _message { get; set; }

        public bool IsValid(string field)
        {
            return field != null;
        }
    }
}
