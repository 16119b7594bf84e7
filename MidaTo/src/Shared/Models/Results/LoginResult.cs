/*
 * Login result whose user object is set only within this assembly; the navigation target defaults
 * to None.
 */
using MidaTo.Shared.Models.UserObject;

namespace MidaTo.Shared.Models.Results
{
    public class LoginResult : BaseResult
    {
        public UserObject.UserObject UserObject { get; internal set; }

        public SubsequentNavTarget NavigationTarget = SubsequentNavTarget.None;
    }
}
