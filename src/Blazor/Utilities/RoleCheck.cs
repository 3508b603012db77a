/*
 * Static role lookup over RoleClaims, which TokenAuthUtilities fills at login; with an empty list
 * both checks return false, and name matching is case-sensitive.
 */
using Engage.Core.Data.Shared;

namespace Engage.Blazor.Utilities
{
    public static class RoleCheck
    {
        public static bool HasRole(Guid roleId)
        {
            return RoleClaims.Any(m => m.Id == roleId);
        }

        public static bool HasRole(string roleName)
        {
            return RoleClaims.Any(m => m.Name == roleName);
        }

        public static List<UserRoleClaim> RoleClaims { get; set; } = new List<UserRoleClaim>();
    }
}
