/*
 * Data shapes sent to and read from the API as JSON. Strings and lists start empty rather than
 * null, so a view with missing fields still gives an empty user and no roles.
 */
namespace Engage.Core.Data.Shared
{
    public class SFUserView
    {
        public SFUser User { get; set; } = new SFUser();
        public List<UserRoleClaim> UserRoles { get; set; } = new List<UserRoleClaim>();
    }

    public class SFUser
    {
        public Guid Id { get; set; }
        public string FirstName { get; set; } = string.Empty;
        public string LastName { get; set; } = string.Empty;
    }

    public class UserRoleClaim
    {
        public Guid Id { get; set; }
        public string Name { get; set; } = string.Empty;
    }

    public class SFUserViewRequest
    {
        public bool GetEntityInfo { get; set; }
        /// <summary>
        /// The test and stub servers fill UserRoles only when this is true; otherwise they return
        /// an empty list.
        /// </summary>
        public bool GetRoles { get; set; }
    }

    public class UserBehaviorRecord
    {
        public Guid AppId { get; set; }
        public Guid UserId { get; set; }
        public UserBehaviorEventType EventType { get; set; }
    }

    public enum UserBehaviorEventType
    {
        UserLoggedOut
    }

    public class PlannedOutageFeature
    {
    }
}
