/*
 * Handles the delete and click actions of dashboard shortcuts. A delete marks the row in the
 * adapter as being removed, asks the dashboard view model to delete the shortcut by id and type,
 * and then either undoes the mark and shows an alert or completes the removal. A click branches on
 * the shortcut's type: menu shortcuts navigate inside the current MainPage, form shortcuts load
 * the form into the forms view model before navigating, and work-route shortcuts are fetched and
 * passed to the work-route helper. Both methods are async void, so callers cannot await them.
 */
using System;

using global::Android.Content;

using MidaTo.Android.Adapters;
using MidaTo.Android.Managers;
using MidaTo.Shared.Models.Shortcuts;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Android.Pages.Helpers
{
    public class ShortcutsHelper
    {
        private static DashboardViewModel ViewModel => DashboardViewModel.Instance;

        /// <summary>
        /// An index at or past the end of the dashboard's shortcut collection makes the method do
        /// nothing, with no progress message and no alert.
        /// </summary>
        public static async void ShortcutDashboard_DeleteClick(object sender, int index, ShortcutsAdapter adapter)
        {
            System.Collections.ObjectModel.ObservableCollection<Shortcut> menuElements = ViewModel.Shortcuts;

            if (menuElements.Count > index)
            {
                ProgressManager.Message(LocalizationManager.Translate("DeletingShortcut"), false);

                // The adapter is marked before the await, so the row shows the pending removal
                // while the request runs.
                adapter.BeginRemove(index);

                MidaTo.Shared.Models.Results.ShortcutsResult shortcutDeleteResult = await ViewModel.DeleteShortcutAsync(menuElements[index].Id, menuElements[index].Type);
                if (shortcutDeleteResult.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    ProgressManager.End();

                    AlertManager.Show(shortcutDeleteResult.Title, shortcutDeleteResult.Error, LocalizationManager.Translate("Ok"));
                    // On a non-OK status, ClearRemove undoes the BeginRemove mark and the shortcut
                    // stays in the list.
                    adapter.ClearRemove();
                    return;
                }

                adapter.EndRemove();

                ProgressManager.End();

                // The shortcut at index is read again after the await, and sender must be a
                // MidaToShortcut or this cast throws.
                adapter.Remove(menuElements[index], (MidaToShortcut)sender);
            }
        }

        public static async void ShortcutClik(Shortcut source, Context context)
        {
            // A ButtonType with no case here falls through without any action.
            switch (source.Type)
            {
                case ButtonType.Menu:
                    // If the current activity is not a MainPage, a menu shortcut click does
                    // nothing.
                    MainPage mainPage = BaseManager.CurrentActivity as MainPage;
                    if (mainPage != null)
                    {
                        mainPage.NavigateTo(source.Id, true, new MidaTo.Shared.Models.UsageStatistics.StatisticItem(source.Id));
                    }
                    break;
                case ButtonType.Form:
                    ProgressManager.Message(LocalizationManager.Translate("Loading"), false);
                    MidaTo.Shared.Models.Results.BaseResult res = await FormsViewModel.Instance.SetCurrentItemAsync(source.Id);
                    if (res.StatusCode != System.Net.HttpStatusCode.OK)
                    {
                        ProgressManager.End();

                        AlertManager.Show(res.Title, res.Error, LocalizationManager.Translate("Ok"));
                    }
                    else
                    {
                        FormsBasePage.Erase();
                        // The statistics call is not awaited, so navigation goes ahead without
                        // waiting for it.
                        ViewModelBase.SendUsageStatisticsAsync(source.Id, source.Type);
                        NavigationManager.Forward(typeof(FormsBasePage));
                    }
                    break;
                case ButtonType.WorkRoute:
                    ProgressManager.Message(LocalizationManager.Translate("Loading"), false);

                    MidaTo.Shared.Models.Results.WorkRoutes.WorkroutesResult getWorkRouteResult = await WorkRoutesViewModel.Instance.GetWorkRouteByIdAsync(source.Id);
                    if (getWorkRouteResult.StatusCode != System.Net.HttpStatusCode.OK)
                    {
                        ProgressManager.End();

                        AlertManager.Show(getWorkRouteResult.Title, getWorkRouteResult.Error, LocalizationManager.Translate("Ok"));
                        // Returns before the helper call, so a failed lookup never reaches
                        // WorkroutHelper.
                        return;
                    }

                    await WorkroutHelper.NavigateToWorkrout(getWorkRouteResult, context);
                    break;
            }
        }
    }
}
