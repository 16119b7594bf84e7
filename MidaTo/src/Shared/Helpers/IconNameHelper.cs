/*
 * Translates menu icon key strings into ItemType values with an exact, case-sensitive switch. A
 * key that is not listed, one cased differently, and a null key all yield ItemType.None, so
 * callers get None rather than an exception for anything unrecognized. Several keys differ from
 * their enum names, so adding an icon means adding its exact key string here as well as the enum
 * member.
 */
using MidaTo.Shared.Models;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Shared.Helpers
{
    public class IconNameHelper
    {
        /// <summary>
        /// The key is passed by ref but only read. A null value matches no case, because switching
        /// on a null string does not throw.
        /// </summary>
        internal static ItemType GetIconType(ref string iconName)
        {
            // This is the result for any key that no case matches.
            ItemType iconType = ItemType.None;

            switch (iconName)
            {
                case "dashboard":
                    iconType = ItemType.Dashboard;
                    break;
                case "user":
                    iconType = ItemType.User;
                    break;
                case "notifications":
                    iconType = ItemType.Notifications;
                    break;
                case "newsfromcompany":
                    iconType = ItemType.NewsFromCompany;
                    break;
                // The key "newsfromsd" maps to NewsFromMidaTo, and "sdpp" below maps to
                // PrivacyPolicy; the keys and the enum names differ, so search by key rather than
                // by enum name.
                case "newsfromsd":
                    iconType = ItemType.NewsFromMidaTo;
                    break;
                case "settings":
                    iconType = ItemType.Settings;
                    break;
                case "help":
                    iconType = ItemType.Help;
                    break;
                case "sdpp":
                    iconType = ItemType.PrivacyPolicy;
                    break;
                // This key also differs from its enum name: "phonebook" gives ContactsList.
                case "phonebook":
                    iconType = ItemType.ContactsList;
                    break;
                case "logout":
                    iconType = ItemType.Logout;
                    break;
                case "changecompany":
                    iconType = ItemType.ChangeCompany;
                    break;
                case "superuser":
                    iconType = ItemType.SuperUser;
                    break;
                case "feedback":
                    iconType = ItemType.Feedback;
                    break;
                case "workhours":
                    iconType = ItemType.Workhours;
                    break;
                case "orders":
                    iconType = ItemType.Orders;
                    break;
                case "goods":
                    iconType = ItemType.Goods;
                    break;
                case "gps":
                    iconType = ItemType.GPS;
                    break;
                case "machines":
                    iconType = ItemType.Machines;
                    break;
                case "tools":
                    iconType = ItemType.Tools;
                    break;
                case "projects":
                    iconType = ItemType.Projects;
                    break;
                case "workroutes":
                    iconType = ItemType.Workroutes;
                    break;
                case "explosives":
                    iconType = ItemType.Explosives;
                    break;
                // These two keys use underscores, unlike the rest: "go_online" gives GoOnline,
                // while "goonline" would give None.
                case "go_online":
                    iconType = ItemType.GoOnline;
                    break;
                case "go_offline":
                    iconType = ItemType.GoOffline;
                    break;
                case "extras":
                    iconType = ItemType.Extras;
                    break;
                case "helpvideos":
                    iconType = ItemType.HelpVideos;
                    break;
                case "competences":
                    iconType = ItemType.Competences;
                    break;
                case "suggestions":
                    iconType = ItemType.Suggestions;
                    break;
            }

            return iconType;
        }
    }
}
