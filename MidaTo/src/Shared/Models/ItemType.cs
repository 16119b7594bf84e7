/*
 * Item kinds. None is -1 and the rest count up implicitly from Dashboard 0 to Suggestions 27
 * (Logout is 7), so inserting a member shifts every later value.
 */
namespace MidaTo.Shared.Models
{
    /// <summary>
    /// Notice that ItemType.Login is no longer in use
    /// </summary>
	public enum ItemType
	{
		None = -1,
		Dashboard,
		User,
		Notifications,
		NewsFromCompany,
		NewsFromMidaTo,
		Settings,
		Help,
		Logout,
		ChangeCompany,
		SuperUser,
		Feedback,
		PrivacyPolicy,
		ContactsList,
		HelpVideos,
		Workhours,
		Orders,
		Goods,
		GPS,
		Machines,
		Tools,
		Projects,
        Workroutes,
        Explosives,
        GoOnline,
        GoOffline,
        Extras,
        Competences,
        Suggestions
    }
}
