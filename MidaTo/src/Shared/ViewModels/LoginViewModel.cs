/*
 * Holds the login screen's state as a single shared instance, whose fields are seeded from
 * Settings when it is built and again by Clear. LoginAsync sends the typed credentials through
 * dManager, then checks the password against policy. ChangePasswordAsync checks a new password
 * locally before sending it. Both calls end in SolveTarget, which picks the next screen from the
 * user object and the stored user-guide state. The outcome of each call is written back into
 * Settings: login state, the password-acceptable flag and, if remembered, the password.
 */
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.UserObject;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

namespace MidaTo.Shared.ViewModels
{
    public class LoginViewModel : PushListenerViewModel
    {
        private static LoginViewModel instance = new LoginViewModel();

        /// <summary>
        /// Written by SetupIndex on each read of EndpointIndex, so the stored value only caches the
        /// last lookup.
        /// </summary>
        private int endpointIndex;
        private int oldEndpointIndex = -1;
        private string username = string.Empty;
        private string password;
        private string newPassword1;
        private string newPassword2 = string.Empty;
        private string policy;
        private bool rememberPassword;

        private ObservableCollection<INamed> endpoints;

        public int EndpointIndex
        {
            get
            {
                // The getter recomputes the index before returning it, so it follows any change in
                // Settings since the last read.
                SetupIndex();
                return endpointIndex;
            }
            private set => SetProperty(ref endpointIndex, value);
        }

        /// <summary>
        /// Finds the list position of the last used endpoint and falls back to 0 if nothing
        /// matches. Predefined and Story endpoints match on their type, and all others on a URL
        /// that is equal ignoring case. For example, a MainUrl that differs from endpoints[2].Url
        /// only in letter case gives index 2.
        /// </summary>
        private void SetupIndex()
        {
            int index = -1;

            EndPointType endPointType = Settings.Instance.LastUsedEndpointType;
            switch (endPointType)
            {
                case EndPointType.Predifined:
                case EndPointType.Story:
                    // Every item is cast to APIEndPoint, so an item of any other INamed type
                    // throws InvalidCastException here or in the loop below.
                    INamed match = endpoints.FirstOrDefault((x) => ((APIEndPoint)x).EndPointType == endPointType);
                    if (match != null)
                    {
                        index = endpoints.IndexOf(match);
                    }
                    break;
                default:
                    for (int i = 0; i < endpoints.Count; i++)
                    {
                        if (string.Equals(((APIEndPoint)endpoints[i]).Url, Settings.Instance.MainUrl, StringComparison.OrdinalIgnoreCase))
                        {
                            index = i;
                            break;
                        }
                    }
                    break;
            }

            EndpointIndex = index >= 0 ? index : 0;
        }

        public ObservableCollection<INamed> Endpoints
        {
            get
            {
                // The endpoint list is passed to the cache on every read, not only in the
                // constructor.
                cache.PrepareEndpoints2(ref endpoints);
                return endpoints;
            }

            private set => SetProperty(ref endpoints, value);
        }

        public static LoginViewModel Instance
        {
            get
            {
                // The instance is created when the type is first used, so this lock only guards
                // the read of the reference.
                lock (syncRoot)
                {
                    return instance;
                }
            }
        }

        private LoginViewModel()
        {
            rememberPassword = Settings.Instance.RememberPassword;
            Username = Settings.Instance.Username;
            // A stored password is loaded only when remembering is on, so the field is otherwise
            // empty, not null.
            Password = rememberPassword ? Settings.Instance.Password : string.Empty;

            cache.PrepareEndpoints2(ref endpoints);
        }

        /// <summary>Gets or sets the field to type in username</summary>
        public string Username
        {
            get
            {
                return username;
            }
            set
            {
                // Assigns the field directly rather than through SetProperty, unlike the
                // new-password properties.
                username = value;
            }
        }

        /// <summary>Gets or sets the field to type in password.</summary>
        public string Password
        {
            get
            {
                return password;
            }
            set
            {
                password = value;
            }
        }

        /// <summary>
        /// Gets or sets the remember password setting and persists value
        /// </summary>
        public bool RememberPassword
        {
            get
            {
                return rememberPassword;
            }
            set
            {
                SetProperty(ref rememberPassword, value);
                // Persists straight away, so the choice takes effect even if the user never logs
                // in.
                Settings.Instance.RememberPassword = rememberPassword;
            }
        }

        public string NewPassword1
        {
            get
            {
                return newPassword1;
            }
            set
            {
                SetProperty(ref newPassword1, value);
            }
        }
        public string NewPassword2
        {
            get
            {
                return newPassword2;
            }
            set
            {
                SetProperty(ref newPassword2, value);
            }
        }


        public async Task<LoginResult> LoginAsync()
        {

            // If the await below throws, the line that clears Loading is never reached.
            Loading = true;

            var result = await dManager.LoginAsync(username, password, false);

            if (result.StatusCode == HttpStatusCode.OK)
            {
                // Check password validity
                ValidationResult r = null;
                bool isCompanyAdmin = result.UserObject.User.Role == Role.Super;
                // The password is checked against policy even after the server accepts it. A Super
                // user gets the admin variant of the check.
                PasswordHelper.Validate(ref password, ref r, isCompanyAdmin);
                if (!r.Valid)
                {
                    Settings.Instance.UnacceptablePassword = true;
                    // The user is still routed by SolveTarget below, but stays marked as logged
                    // out until ChangePasswordAsync succeeds.
                    Settings.Instance.IsLoggedIn = false;
                }
                else
                {
                    Settings.Instance.UnacceptablePassword = false;
                    if (rememberPassword)
                    {
                        Settings.Instance.Password = password;
                    }
                }

                SubsequentNavTarget target = SubsequentNavTarget.Dashboard;
                target = await SolveTarget(result.UserObject);

                result.NavigationTarget = target;
            }
            Loading = false;

            return result;
        }


        /// <summary>
        /// Chooses the screen to show after a successful login or password change. If the user
        /// guide state is false, the guide is initialized and the user goes to UserGuide when the
        /// role is User and to Suggestions for any other role. If the state is true and the company
        /// has work hours but the suggestion is missing or every day is empty, the profile is
        /// initialized and the target is Suggestions. For example, 5 days that all report IsEmpty
        /// give Suggestions. Otherwise the target stays Dashboard.
        /// </summary>
        private async Task<SubsequentNavTarget> SolveTarget(UserObject userObject)
        {
            string Id = userObject.User.Id.ToString();
            bool hasWorkhours = userObject.Company.Options.Workhours != null;
            SubsequentNavTarget target = SubsequentNavTarget.Dashboard;

            bool state;
            // Id is passed by ref, so the lookup could replace the local copy.
            DBService.GetUGState(ref Id, out state);

            if (!state)
            {
                await UserGuideViewModel.Instance.GetInitializeAsync();
                target = userObject.User.Role == Role.User ? (SubsequentNavTarget.UserGuide) : (SubsequentNavTarget.Suggestions);
            }
            else if (hasWorkhours)
            {
                bool isEmpty = true;
                if (userObject.WorkhourSuggestion != null
                    && userObject.WorkhourSuggestion.Days != null
                    && userObject.WorkhourSuggestion.Days.Count > 0)
                {
                    List<WorkhourDay> days = userObject.WorkhourSuggestion.Days;
                    for (int i = 0; i < days.Count; i++)
                    {
                        if (!days[i].IsEmpty)
                        {
                            isEmpty = false;
                            break;
                        }
                    }
                }
                if (isEmpty)
                {
                    await ProfileViewModel.Instance.GetInitializeAsync(true);
                    target = SubsequentNavTarget.Suggestions;
                }
            }
            return target;
        }


        /// <summary>
        /// Changes currently logged in users password
        /// </summary>
        /// <returns>LoginResult</returns>
        public async Task<LoginResult> ChangePasswordAsync()
        {
            // Runs all local checks before any network call, and each failing check overwrites the
            // Error set by an earlier one. A null, empty or whitespace-only entry fails.
            LoginResult result = new LoginResult();

            ValidationResult r = new ValidationResult();
            r.Reset();

            if ((string.IsNullOrEmpty(newPassword1) || string.IsNullOrWhiteSpace(newPassword1)))
            {
                r.Valid = false;
                r.Error = string.Format(StringService.CannotBeEmpty, StringService.NewPassword);
            }

            if ((string.IsNullOrEmpty(newPassword2) || string.IsNullOrWhiteSpace(newPassword2)))
            {
                r.Valid = false;
                r.Error = string.Format(StringService.CannotBeEmpty, StringService.RepeatNewPassword);
            }

            // Ignores case, so a new password that differs from the old one only in letter case is
            // rejected as the same.
            if (string.Compare(password, newPassword1, true) == 0)
            {
                r.Valid = false;
                r.Error = string.Format(StringService.CannotBeSameAs, StringService.NewPassword, StringService.OldPassword);
            }

            // Case-sensitive, so two entries differing only in case do not count as matching.
            if (string.Compare(newPassword1, newPassword2, StringComparison.Ordinal) != 0)
            {
                r.Valid = false;
                r.Error = StringService.PasswordsDoNotMatch;
            }

            User user = Settings.Instance.UserObject.User;
            bool isCompanyAdmin = user.Role == Role.Super;

            // This comparison is case-sensitive, so a password equal to the username except for
            // case passes this check.
            if (string.Compare(newPassword1, user.Username) == 0)
            {
                r.Valid = false;
                r.Error = StringService.PasswordCannotBeTheSameAsUsername;
            }

            // Policy is checked last, after the admin flag for the signed-in user's role has been
            // read from Settings.
            PasswordHelper.Validate(ref newPassword1, ref r, isCompanyAdmin);

            if (!r.Valid)
            {
                // NotAcceptable marks a local validation failure, as opposed to a status returned
                // by the server.
                result.StatusCode = HttpStatusCode.NotAcceptable;
                result.Title = StringService.Error;
                result.Error = r.Error;
                return result;
            }

            UserProfile u = new UserProfile();
            u.OldPassword = password;
            u.NewPassword = newPassword1;

            SavePasswordResult apiResult = await dManager.SavePasswordAsync(u);

            if (apiResult.StatusCode == HttpStatusCode.OK)
            {
                u = null;
                Settings.Instance.UnacceptablePassword = false;
                Settings.Instance.IsLoggedIn = true;
                if (rememberPassword)
                {
                    // This stores the new password, so the next remembered login uses it.
                    Settings.Instance.Password = newPassword1;
                }
                SubsequentNavTarget target = SubsequentNavTarget.Dashboard;
                target = await SolveTarget(Settings.Instance.UserObject);
                result.NavigationTarget = target;
                // Clear reloads Password from Settings, which at this point holds the new password
                // only if remembering is on.
                Clear();
                GC.Collect();
            }
            else
            {
                // A rejected change leaves the user logged out, and the server's title and error
                // are passed back as they are.
                Settings.Instance.IsLoggedIn = false;
                result.Title = apiResult.Title;
                result.Error = apiResult.Error;
            }
            // Copied on both paths, so callers can branch on StatusCode alone.
            result.StatusCode = apiResult.StatusCode;
            return result;
        }

        /// <summary>
        /// Resets the form to what Settings holds, wiping both new-password fields and forgetting
        /// the previous endpoint choice.
        /// </summary>
        public override void Clear()
        {
            rememberPassword = Settings.Instance.RememberPassword;
            oldEndpointIndex = -1;
            Username = Settings.Instance.Username;
            Password = rememberPassword ? Settings.Instance.Password : string.Empty;
            NewPassword1 = string.Empty;
            NewPassword2 = string.Empty;
        }

        /// <summary>
        /// Only the username is reloaded, and the password fields keep what was typed.
        /// </summary>
        public override void Refresh()
        {
            Username = Settings.Instance.Username;
        }

        public override void ResetIntermidiateViewState()
        {
        }

        #region Strings

        public string LoginButtonText
        {
            get
            {
                return StringService.Login;
            }
        }

        public string UsernameHintText
        {
            get
            {
                return StringService.Username;
            }
        }

        public string PasswordHintText
        {
            get
            {
                return StringService.Password;
            }
        }

        public string LoggingInText
        {
            get
            {
                return StringService.LoggingIn;
            }
        }

        public string PasswordPolicy
        {
            get
            {
                // Rebuilt on every read, and empty while no user object is stored.
                policy = string.Empty;
                UserObject userObject = Settings.Instance.UserObject;
                if (userObject != null)
                {
                    bool isSuper = userObject.User.Role == Role.Super;

                    // Super users get a different policy message from all other roles.
                    policy = isSuper ? StringService.PasswordDoesNotConformPolicySuper : StringService.PasswordDoesNotConformPolicy;
                }

                return policy;
            }
        }
        #endregion
    }
}
