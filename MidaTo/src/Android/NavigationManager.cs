/*
 * Drives screen navigation for the Android client. It keeps a static back stack of navigation
 * items and swaps the fragment in the content frame through support-library fragment transactions.
 * A few screens (signature drawing and viewing, photo editing, full-screen photo, the SJA review)
 * are started as separate activities instead. Initialize must run first, because it supplies the
 * fragment manager and creates the back stack that every other member reads. Each fragment forward
 * method follows the same path: check the activity is not finishing, hide the keyboard, pick
 * animations by device type, get a page from a new back stack item, set its inputs, commit the
 * replace and record the current page. Backward pops entries and rebuilds an earlier page,
 * restoring saved callbacks by reflection for pages that opt in; the cancel helpers ask cancelable
 * pages on the stack whether they may be left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Widget;
using XamSvg.Shared;
using Vector.Xamarin;
using Vector.Xamarin.Droid;
using MidaTo.Android.Adapters;
using MidaTo.Android.Adapters.Recycler;
using MidaTo.Android.Adapters.UniversalSelectPageAdapters;
using MidaTo.Android.Interfaces;
using MidaTo.Android.Managers;
using MidaTo.Android.Pages.Mobile;
using MidaTo.Android.Pages.Mobile.Documents;
using MidaTo.Android.Pages.Mobile.SafeJobAnalysis;
using MidaTo.Android.Pages.Mobile.Selectors;
using MidaTo.Shared;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.ViewModels;
using AndroidX.Fragment.App;
using AndroidApplication = global::Android.App.Application;

namespace MidaTo.Android
{
    /// <summary>
    /// Holds all navigation state in static fields, so one back stack, one fragment manager and one
    /// current page are shared by every caller in the process.
    /// </summary>
    public class NavigationManager : BaseManager
    {
        /// <summary>
        /// The page most recently shown through a fragment transaction, written only by
        /// SetCurrentPage. Methods that start a separate activity leave it unchanged.
        /// </summary>
        public static BasePage currentPage = null;

        /// <summary>
        /// Ordered navigation history with the oldest entry at index 0. Index 0 is the base entry
        /// that BackwardToMainPage returns to and that the cancel helpers never ask or
        /// force-cancel. It stays null until Initialize runs.
        /// </summary>
        static BackStack backStack;
        /// <summary>
        /// Taken from the activity passed to Initialize. The forward methods skip their fragment
        /// work while it is null. Backward and BackwardToMainPage call it without a null check, so
        /// Initialize must have run before them.
        /// </summary>
        static FragmentManager fragmentManager;

        /// <summary>
        /// Wraps the same field that SetCurrentPage writes, so setting it here changes what Forward
        /// later treats as the page being left.
        /// </summary>
        public static BasePage CurrentPage
        {
            get => currentPage;
            set { currentPage = value; }
        }

        /// <summary>
        /// Runtime type of the current page, or null before any page has been shown.
        /// </summary>
        public static Type CurrentPageType
        {
            get
            {
                if (CurrentPage != null)
                    return CurrentPage.GetType();

                return null;
            }
        }

        /// <summary>
        /// Type of the entry just below the top of the back stack, which is where a one-step
        /// Backward would land. With [A, B, C] it returns B; with only [A] it returns A itself;
        /// with an empty stack, null.
        /// </summary>
        public static Type BackwardPageType
        {
            get
            {
                if (backStack.Count >= 2)
                {
                    return backStack[backStack.Count - 2].Type;
                }

                if (backStack.Count == 1)
                {
                    return backStack[0].Type;
                }

                return null;
            }
        }

        /// <summary>
        /// Replaces the fragment manager on every call but creates the back stack only once. A
        /// history built under an earlier activity instance is therefore kept when a new activity
        /// initializes.
        /// </summary>
        public static void Initialize(FragmentActivity activity)
        {
            fragmentManager = activity.SupportFragmentManager;

            if (backStack == null)
            {
                backStack = new BackStack();
            }
        }

        /// <summary>
        /// Navigation is refused while the hosting activity is finishing. The lifecycle listener is
        /// resolved from the Vector.Xamarin container on every call, so it must be registered
        /// before any navigation method runs.
        /// </summary>
        private static bool CanNavigate()
        {
            return !Vector.Xamarin.Resolver.Resolve<ActivityLifecycleListener>().IsActivityFinishing;
        }

        /// <summary>
        /// General forward navigation: creates a back stack item for fragmentType, shows the
        /// fragment it produces and then replays targets queued by AddSubsequentTarget. param is
        /// kept both on the item and on the page when the page is a BasePage. skipNavigationCheck
        /// bypasses the finishing-activity check.
        /// </summary>
        public static void Forward(Type fragmentType, bool slideTransition = false, object param = null, bool skipNavigationCheck = false)
        {
            if (!skipNavigationCheck && !CanNavigate())
                return;

            HideKeyboard();

            if (fragmentManager != null)
            {
                //zacasen workaround brez USP v navigaciji dokler ne ugotovimo drugega nacina
                if (currentPage is ILocationTrackingPage locationTrackingPage
                    && !typeof(ILocationTrackingPage).IsAssignableFrom(fragmentType)
                    && fragmentType != typeof(UniversalSelectPage))
                {
                    // Tracking is stopped only when leaving a location tracking page for a type
                    // that is not one, and UniversalSelectPage is excluded, so tracking keeps
                    // running while that selector is shown. The stop runs on the thread pool and
                    // is not awaited, so the new page is shown without waiting and any exception
                    // from it is not observed here.
                    Task.Run(async () =>
                    {
                        await locationTrackingPage.StopLocationTracking();
                    });
                }

                var transaction = fragmentManager.BeginTransaction();

                // Phones slide and tablets fade. On phones the default pair enters from the right
                // and leaves to the left; slideTransition true swaps to the opposite direction.
                if (!DeviceManager.IsTablet)
                {
                    if (!slideTransition)
                        transaction.SetCustomAnimations(Resource.Animation.slide_in_right, Resource.Animation.slide_out_left);
                    else
                        transaction.SetCustomAnimations(Resource.Animation.slide_in_left, Resource.Animation.slide_out_right);
                }
                else
                {
                    transaction.SetCustomAnimations(Resource.Animation.fade_in, Resource.Animation.fade_out);
                }

                // The item keeps the parameter so that Backward can hand it to this page again
                // when it rebuilds the page after later entries are popped.
                var backStackItem = new NavigationBackStackItem(fragmentType);
                backStackItem.Parameter = param;


                // AddActivate receives the new item, and the object it returns is the fragment
                // that gets shown. The cast requires fragmentType to be a Fragment subclass.
                var item = (Fragment)backStack.AddActivate(backStackItem);

                if (item is BasePage page)
                {
                    page.Parameter = param;
                }

                // Replacing content_frame removes the previous fragment from the container. Going
                // back later gets a fragment again from the stored item's Activate.
                // CommitAllowingStateLoss lets the commit go through after the activity state has
                // been saved, accepting that the change can be lost if that state is restored.
                transaction.Replace(Resource.Id.content_frame, item);
                transaction.CommitAllowingStateLoss();

                // SetCurrentPage casts to BasePage, so a fragment type that does not derive from
                // it throws here, after the transaction is already committed.
                SetCurrentPage(item);


                // Queued targets are replayed only after this page is committed, so they are
                // stacked on top of it in order.
                CheckNavQueue();
            }
        }

        /// <summary>
        /// FIFO queue of deferred Forward calls filled by AddSubsequentTarget. Only Forward drains
        /// it, so the specialised ForwardTo methods, Replace and Switch leave queued targets
        /// waiting.
        /// </summary>
        static Queue<NavTargetItem> navQueue = new Queue<NavTargetItem>();

        /// <summary>
        /// Replays queued targets by calling Forward for each. Each replayed Forward drains the
        /// queue again, so the nested call handles the remaining items and the outer loop then
        /// finds the queue empty. Example: with [B, C] queued while A is shown, B is dequeued and
        /// shown, its Forward shows C, and the stack ends as [..., A, B, C]. A null entry stops
        /// draining and leaves any later entries queued.
        /// </summary>
        private static void CheckNavQueue()
        {
            NavTargetItem navTargetitem = null;

            while (navQueue.Count>0)
            {
                // Ends the loop if the queue has emptied between the count check and the dequeue.
                if (!navQueue.TryDequeue(out navTargetitem))
                {
                    break;
                }
                if (navTargetitem == null)
                {
                    break;
                }
                Forward(navTargetitem.Target,navTargetitem.SlideTransition, navTargetitem.Param, navTargetitem.SkipNavigationChech);

            }
        }

        /// <summary>
        /// Opens the single-point map; the point can be picked when there is a callback to take it.
        /// </summary>
        public static void ForwardToUniversalGPSPage(OnUniversalMapCallback resultCallback, LocationPoint coordinates)
        {
            // isEditMode is true exactly when a callback is given, so passing null opens the map
            // for viewing only. The navigation button stays visible through the default.
            ForwardToUniversalGPSPage(resultCallback, coordinates, resultCallback != null);
        }

        /// <summary>
        /// Shows SingleiPointMapPage for one coordinate. The callback and coordinates are set on
        /// the page only and the stack item saves no callbacks, so Backward's reflection restore
        /// has nothing to reapply for this page.
        /// </summary>
        public static void ForwardToUniversalGPSPage(OnUniversalMapCallback resultCallback, LocationPoint coordinates, bool isEditMode, bool showNavBtn = true)
        {
            if (!CanNavigate())
                return;

            HideKeyboard();

            if (fragmentManager != null)
            {
                // backStackItem holds only the page type here; the stack item itself is created
                // inline in the AddActivate call below.
                var backStackItem = typeof(SingleiPointMapPage);

                var transaction = fragmentManager.BeginTransaction();

                if (!DeviceManager.IsTablet)
                {
                    transaction.SetCustomAnimations(Resource.Animation.slide_in_right, Resource.Animation.slide_out_left);
                }
                else
                {
                    transaction.SetCustomAnimations(Resource.Animation.fade_in, Resource.Animation.fade_out);
                }

                var page = (SingleiPointMapPage)backStack.AddActivate(new NavigationBackStackItem(backStackItem));

                // Inputs are assigned once the page object exists but before the commit schedules
                // the replace.
                page.ResultCallback = resultCallback;
                page.Coordinates = coordinates;
                page.IsEditMode = isEditMode;
                page.ShowNavigationButton = showNavBtn;

                transaction.Replace(Resource.Id.content_frame, page);
                transaction.CommitAllowingStateLoss();

                SetCurrentPage(page);
            }
        }

        /// <summary>
        /// Shows MultiPointMapPage for a list of locations. This overload sets IsEditMode to false,
        /// so points are not picked here.
        /// </summary>
        public static void ForwardToUniversalGPSPage(OnUniversalMapCallback resultCallback, List<LocationBase> listOfCoordinates)
        {
            if (!CanNavigate())
                return;

            HideKeyboard();

            if (fragmentManager != null)
            {
                var backStackItem = typeof(MultiPointMapPage);

                var transaction = fragmentManager.BeginTransaction();

                if (!DeviceManager.IsTablet)
                {
                    transaction.SetCustomAnimations(Resource.Animation.slide_in_right, Resource.Animation.slide_out_left);
                }
                else
                {
                    transaction.SetCustomAnimations(Resource.Animation.fade_in, Resource.Animation.fade_out);
                }

                var page = (MultiPointMapPage)backStack.AddActivate(new NavigationBackStackItem(backStackItem));
                page.ResultCallback = resultCallback;
                page.ListOfCoordinates = listOfCoordinates;
                page.IsEditMode = false;

                transaction.Replace(Resource.Id.content_frame, page);
                transaction.CommitAllowingStateLoss();

                SetCurrentPage(page);
            }
        }

        /// <summary>
        /// Shows SUChangeServerPage, which reports an int through resultCallback. The header text
        /// goes to both the stack item and the page, so it can be restored by name, while the
        /// callback and adapter are set on the page only.
        /// </summary>
        public static void ForwardToChangeServerPage(Action<int> resultCallback, IUpdateAll adapter, string headerString = "")
        {
            if (!CanNavigate())
                return;

            HideKeyboard();

            if (fragmentManager != null)
            {
                var backStackItem = typeof(SUChangeServerPage);

                var transaction = fragmentManager.BeginTransaction();

                if (!DeviceManager.IsTablet)
                {
                    transaction.SetCustomAnimations(Resource.Animation.slide_in_right, Resource.Animation.slide_out_left);
                }
                else
                {
                    transaction.SetCustomAnimations(Resource.Animation.fade_in, Resource.Animation.fade_out);
                }

                var item = new NavigationBackStackItem(backStackItem);
                item.Title = headerString;
                var page = (SUChangeServerPage)backStack.AddActivate(item);

                page.ResultCallback = resultCallback;
                page.Adapter = adapter;
                page.Title = headerString;

                transaction.Replace(Resource.Id.content_frame, page);
                transaction.CommitAllowingStateLoss();

                SetCurrentPage(page);
            }
        }

        /// <summary>
        /// Shows UniversalSelectPage. Five callbacks go into the item's Callbacks, and Adapter,
        /// PushListener and Title go onto the item, so Backward can reassign them by reflection
        /// when the page implements ICallbackSavingPage. pulseUpdateCallback is set on the page
        /// alone.
        /// </summary>
        public static void ForwardToUniversalSelectPage(Action<int> resultCallback, IUpdateAll adapter, SearchTermCallback searchTermCallback, RefreshCallback refreshCallback = null, Action navigationCallback = null, IPushListener pushListener = null, PulseUpdateCallback pulseUpdateCallback = null, string headerString = "", Action plusClickCallback = null)
        {
            if (!CanNavigate())
                return;

            HideKeyboard();

            if (fragmentManager != null)
            {
                var backStackItem = typeof(UniversalSelectPage);

                var transaction = fragmentManager.BeginTransaction();

                if (!DeviceManager.IsTablet)
                {
                    transaction.SetCustomAnimations(Resource.Animation.slide_in_right, Resource.Animation.slide_out_left);
                }
                else
                {
                    transaction.SetCustomAnimations(Resource.Animation.fade_in, Resource.Animation.fade_out);
                }

                var item = new NavigationBackStackItem(backStackItem);
                // Keys must equal the page's public property or field names exactly, because
                // Backward matches them by name. Renaming either side stops that value from being
                // restored, with no error.
                item.Callbacks.Add("ResultCallback", resultCallback);
                item.Callbacks.Add("RefreshCallback", refreshCallback);
                item.Callbacks.Add("SearchTermCallback", searchTermCallback);
                item.Callbacks.Add("NavigationCallback", navigationCallback);
                item.Callbacks.Add("PlusClickCallback", plusClickCallback);
                item.Adapter = adapter;
                item.PushListener = pushListener;
                item.Title = headerString;
                var page = (UniversalSelectPage)backStack.AddActivate(item);

                // The same values are also assigned directly for this first display; the copies on
                // the item are read only when Backward rebuilds the page.
                page.ResultCallback = resultCallback;
                page.Adapter = adapter;
                page.SearchTermCallback = searchTermCallback;
                page.RefreshCallback = refreshCallback;
                page.PulseUpdateCallback = pulseUpdateCallback;
                page.NavigationCallback = navigationCallback;
                page.PlusClickCallback = plusClickCallback;
                page.Title = headerString;
                page.PushListener = pushListener;

                transaction.Replace(Resource.Id.content_frame, page);
                transaction.CommitAllowingStateLoss();

                SetCurrentPage(page);
            }
        }

        /// <summary>
        /// Shows UniversalSelectWithLoadMorePage with paging callbacks. Nothing is stored in the
        /// item's Callbacks, so these inputs exist only on this page instance.
        /// </summary>
        public static void ForwardToUniversalSelectWithLoadMorePage(Action<int> resultCallback, IUpdateAll adapter, LoadMoreCallback loadMoreCallback, BottomReachedCallback bottomReachedCallback, RefreshCallback refreshCallback, Action navigationCallback = null, SearchTermCallback searchTermCallback = null)
        {
            if (!CanNavigate())
                return;

            HideKeyboard();

            if (fragmentManager != null)
            {
                var backStackItem = typeof(UniversalSelectWithLoadMorePage);

                var transaction = fragmentManager.BeginTransaction();

                if (!DeviceManager.IsTablet)
                {
                    transaction.SetCustomAnimations(Resource.Animation.slide_in_right, Resource.Animation.slide_out_left);
                }
                else
                {
                    transaction.SetCustomAnimations(Resource.Animation.fade_in, Resource.Animation.fade_out);
                }

                var page = (UniversalSelectWithLoadMorePage)backStack.AddActivate(new NavigationBackStackItem(backStackItem));

                page.ResultCallback = resultCallback;
                page.Adapter = adapter;
                page.LoadMoreCallback = loadMoreCallback;
                page.BottomReachedCallback = bottomReachedCallback;
                page.RefreshCallback = refreshCallback;
                page.NavigationCallback = navigationCallback;
                page.SearchTermCallback = searchTermCallback;

                transaction.Replace(Resource.Id.content_frame, page);
                transaction.CommitAllowingStateLoss();

                SetCurrentPage(page);
            }
        }

        /// <summary>
        /// Takes all inputs from one parameter object. Nine callbacks plus PushListener are copied
        /// onto the stack item for the name-based restore. SelectedId, SelectionMode,
        /// SelectCallback, CancelCallback, MultiResultCallback and ForceHideCategory are set on the
        /// page only.
        /// </summary>
        public static void ForwardToUniversalMachineSelectPage(MachineSelectPageParameters parameters)
        {
            if (!CanNavigate())
                return;

            HideKeyboard();

            if (fragmentManager != null)
            {
                var backStackItem = typeof(UniversalMachineSelectPage);

                var transaction = fragmentManager.BeginTransaction();

                if (!DeviceManager.IsTablet)
                {
                    transaction.SetCustomAnimations(Resource.Animation.slide_in_right, Resource.Animation.slide_out_left);
                }
                else
                {
                    transaction.SetCustomAnimations(Resource.Animation.fade_in, Resource.Animation.fade_out);
                }

                var item = new NavigationBackStackItem(backStackItem);
                item.Callbacks.Add("GetMachinesCallback", parameters.GetMachinesCallback);
                item.Callbacks.Add("ResultCallback", parameters.ResultCallback);
                item.Callbacks.Add("SearchTermCallback", parameters.SearchTermCallback);
                item.Callbacks.Add("RefreshCallback", parameters.RefreshCallback);
                // These keys must stay identical to the member names assigned below,
                // CategoryCickedCallback and GetSelectedGategory included, for the reflection
                // restore to find them.
                item.Callbacks.Add("CategoryCickedCallback", parameters.CategoryCickedCallback);
                item.Callbacks.Add("CategoryResultCallback", parameters.CategoryResultCallback);
                item.Callbacks.Add("CategorySearchTermCallback", parameters.CategorySearchTermCallback);
                item.Callbacks.Add("CategoryRefreshCallback", parameters.CategoryRefreshCallback);
                item.Callbacks.Add("GetSelectedGategory", parameters.GetSelectedGategory);
                item.PushListener = parameters.PushListener;

                var page = (UniversalMachineSelectPage)backStack.AddActivate(item);
                page.PushListener = parameters.PushListener;
                page.GetMachinesCallback = parameters.GetMachinesCallback;
                page.ResultCallback = parameters.ResultCallback;
                page.SearchTermCallback = parameters.SearchTermCallback;
                page.RefreshCallback = parameters.RefreshCallback;
                page.CategoryCickedCallback = parameters.CategoryCickedCallback;
                page.CategoryResultCallback = parameters.CategoryResultCallback;
                page.CategorySearchTermCallback = parameters.CategorySearchTermCallback;
                page.CategoryRefreshCallback = parameters.CategoryRefreshCallback;
                page.GetSelectedGategory = parameters.GetSelectedGategory;
                page.SelectedId = parameters.SelectedId;
                page.SelectionMode = parameters.SelectionMode;
                page.SelectCallback = parameters.SelectCallback;
                page.CancelCallback = parameters.CancelCallback;
                page.MultiResultCallback = parameters.MultiResultCallback;
                page.ForceHideCategory = parameters.ForceHideCategory;

                transaction.Replace(Resource.Id.content_frame, page);
                transaction.CommitAllowingStateLoss();

                SetCurrentPage(page);
            }
        }

        /// <summary>
        /// Shows FenvarixProductSelectPage with its own adapter and callback types. Like the
        /// load-more page, it stores nothing on the stack item beyond the page type.
        /// </summary>
        public static void ForwardToFenvarixProductSelectPage(Action<int> resultCallback, FenvarixAdapter adapter, SearchTermFenvarixCallback searchTermCallback, RefreshFenvarixCallback refreshCallback, Action navigationCallback = null)
        {
            if (!CanNavigate())
                return;

            HideKeyboard();

            if (fragmentManager != null)
            {
                var backStackItem = typeof(FenvarixProductSelectPage);

                var transaction = fragmentManager.BeginTransaction();

                if (!DeviceManager.IsTablet)
                {
                    transaction.SetCustomAnimations(Resource.Animation.slide_in_right, Resource.Animation.slide_out_left);
                }
                else
                {
                    transaction.SetCustomAnimations(Resource.Animation.fade_in, Resource.Animation.fade_out);
                }

                var page = (FenvarixProductSelectPage)backStack.AddActivate(new NavigationBackStackItem(backStackItem));

                page.ResultCallback = resultCallback;
                page.Adapter = adapter;
                page.SearchTermCallback = searchTermCallback;
                page.RefreshCallback = refreshCallback;
                page.NavigationCallback = navigationCallback;

                transaction.Replace(Resource.Id.content_frame, page);
                transaction.CommitAllowingStateLoss();

                SetCurrentPage(page);
            }
        }

        /// <summary>
        /// Shows UniversalMultiSelectPage. selectStateCallback takes an int and resultCallback
        /// takes no arguments. The display options map one to one onto page properties, and all of
        /// them are set on the page only.
        /// </summary>
        public static void ForwardToUniversalMultiSelectPage(Action<int> selectStateCallback, Action resultCallback, IListAdapter adapter, SearchTermCallback searchTermCallback, RefreshCallback refreshCallback = null, Action cancelCallback = null, IPushListener pushListener = null, string okButtonText = null, Shared.Enums.SelectionBehavior behavior = Shared.Enums.SelectionBehavior.Default, bool clearButtonVisible = false, string clearButtonText = null, bool searchVisible = true, string titleText = null)
        {
            if (!CanNavigate())
                return;

            HideKeyboard();

            if (fragmentManager != null)
            {
                var backStackItem = typeof(UniversalMultiSelectPage);

                var transaction = fragmentManager.BeginTransaction();

                if (!DeviceManager.IsTablet)
                {
                    transaction.SetCustomAnimations(Resource.Animation.slide_in_right, Resource.Animation.slide_out_left);
                }
                else
                {
                    transaction.SetCustomAnimations(Resource.Animation.fade_in, Resource.Animation.fade_out);
                }

                var page = (UniversalMultiSelectPage)backStack.AddActivate(new NavigationBackStackItem(backStackItem));

                // A null or empty title leaves the page's own TitleText in place.
                if (!string.IsNullOrEmpty(titleText))
                    page.TitleText = titleText;
                page.SelectStateCallback = selectStateCallback;
                page.ResultCallback = resultCallback;
                page.Adapter = adapter;
                page.ClearVisible = clearButtonVisible;
                page.SearchTermCallback = searchTermCallback;
                page.RefreshCallback = refreshCallback;
                page.CancelCallback = cancelCallback;
                page.PushListener = pushListener;
                page.OkButtonText = okButtonText;
                page.SelectionBehavior = behavior;
                page.IsSearchNeeded = searchVisible;

                transaction.Replace(Resource.Id.content_frame, page);
                transaction.CommitAllowingStateLoss();

                SetCurrentPage(page);
            }
        }

        /// <summary>
        /// Opens signature drawing as a separate activity, so neither the back stack nor the
        /// current page changes. The inputs are passed through static members of SignatureDrawPage
        /// set just before the start, so a later call overwrites them for every instance.
        /// </summary>
        public static void ForwardToSignatureDrawPage(Action<Signature> saveCallback, bool isSimplifiedVersion = false, bool skipNamePage = false, string drawableLabel = null)
        {
            if (!CanNavigate())
                return;

            HideKeyboard();

            // The intent is built with the application context, but the activity is started from
            // CurrentActivity.
            var intent = new Intent(AndroidApplication.Context, typeof(SignatureDrawPage));

            string signatureUri = string.Empty;

            intent.PutExtra("SIGNATURE_URI", signatureUri);

            SignatureDrawPage.SaveCallback = saveCallback;
            SignatureDrawPage.DrawableLable = drawableLabel;
            SignatureDrawPage.IsSimplifiedVersion = isSimplifiedVersion;
            SignatureDrawPage.SkipNamePage = skipNamePage;

            // Started for a result, so the outcome arrives through CurrentActivity's
            // activity-result handling with the request code chosen here.
            CurrentActivity.StartActivityForResult(intent, signatureUri == string.Empty ? SignatureDrawPage.SIGNATURE_REQUEST_CODE : 2136);
        }

        /// <summary>
        /// Shows SignatureDetailsPage as a fragment on the back stack. The requested orientation is
        /// handed over as StartOrientation together with the save callback.
        /// </summary>
        public static void ForwardToSignatureDetailsPage(Action<Signature> saveCallback, bool isSimplifiedVersion, global::Android.Content.PM.ScreenOrientation orientation)
        {
            if (!CanNavigate())
                return;

            HideKeyboard();

            if (fragmentManager != null)
            {
                var transaction = fragmentManager.BeginTransaction();

                if (!DeviceManager.IsTablet)
                {
                    transaction.SetCustomAnimations(Resource.Animation.slide_in_right, Resource.Animation.slide_out_left);
                }
                else
                {
                    transaction.SetCustomAnimations(Resource.Animation.fade_in, Resource.Animation.fade_out);
                }

                var backStackItem = typeof(SignatureDetailsPage);
                var page = (SignatureDetailsPage)backStack.AddActivate(new NavigationBackStackItem(backStackItem));

                page.StartOrientation = orientation;
                page.SaveCallback = saveCallback;
                page.IsSimplifiedVersion = isSimplifiedVersion;

                transaction.Replace(Resource.Id.content_frame, page);
                transaction.CommitAllowingStateLoss();

                SetCurrentPage(page);
            }
        }

        /// <summary>
        /// Opens SignatureViewPage as an activity, with the URL and the name as intent extras. It
        /// is started without a request code, and the back stack is not touched.
        /// </summary>
        public static void ForwardToSignatureViewPage(string signatureUrl, string signatureName)
        {
            if (!CanNavigate())
                return;

            HideKeyboard();

            var intent = new Intent(AndroidApplication.Context, typeof(SignatureViewPage));

            intent.PutExtra("SIGNATURE_URI", signatureUrl);
            intent.PutExtra("SIGNATURE_NAME", signatureName);

            CurrentActivity.StartActivity(intent);
        }

        /// <summary>
        /// Shows BreakSelectPage, which reports an int through resultCallback. The adapter and
        /// callbacks are set on the page only.
        /// </summary>
        public static void ForwardToBreakSelectPage(Action<int> resultCallback, IListAdapter adapter, Action navigationCallback = null)
        {
            if (!CanNavigate())
                return;

            HideKeyboard();

            if (fragmentManager != null)
            {
                var backStackItem = typeof(BreakSelectPage);

                var transaction = fragmentManager.BeginTransaction();

                if (!DeviceManager.IsTablet)
                {
                    transaction.SetCustomAnimations(Resource.Animation.slide_in_right, Resource.Animation.slide_out_left);
                }
                else
                {
                    transaction.SetCustomAnimations(Resource.Animation.fade_in, Resource.Animation.fade_out);
                }

                var page = (BreakSelectPage)backStack.AddActivate(new NavigationBackStackItem(backStackItem));

                page.ResultCallback = resultCallback;
                page.Adapter = adapter;
                page.NavigationCallback = navigationCallback;

                transaction.Replace(Resource.Id.content_frame, page);
                transaction.CommitAllowingStateLoss();

                SetCurrentPage(page);
            }
        }

        /// <summary>
        /// Shows the single-date calendar starting at dateTime. maxDate is passed through
        /// unchanged, null included.
        /// </summary>
        public static void ForwardToUniversalSingleChoiceCalendarPage(DateTime dateTime, ResultDateTimeCallback resultDateTimeCallback, DateTime? maxDate = null)
        {
            if (!CanNavigate())
                return;

            HideKeyboard();

            if (fragmentManager != null)
            {
                var backStackItem = typeof(UniversalSingleChoiceCalendarPage);

                var transaction = fragmentManager.BeginTransaction();

                if (!DeviceManager.IsTablet)
                {
                    transaction.SetCustomAnimations(Resource.Animation.slide_in_right, Resource.Animation.slide_out_left);
                }
                else
                {
                    transaction.SetCustomAnimations(Resource.Animation.fade_in, Resource.Animation.fade_out);
                }

                var page = (UniversalSingleChoiceCalendarPage)backStack.AddActivate(new NavigationBackStackItem(backStackItem));

                page.DateTime = dateTime;
                page.MaxDate = maxDate;
                page.ResultDateTimeCallback = resultDateTimeCallback;

                transaction.Replace(Resource.Id.content_frame, page);
                transaction.CommitAllowingStateLoss();

                SetCurrentPage(page);
            }
        }

        /// <summary>
        /// Same as the single-date calendar, but on the page that also offers a time and without a
        /// maximum date.
        /// </summary>
        public static void ForwardToUniversalSingleChoiceCalendarWithTimePage(DateTime dateTime, ResultDateTimeCallback resultDateTimeCallback)
        {
            if (!CanNavigate())
                return;

            HideKeyboard();

            if (fragmentManager != null)
            {
                var backStackItem = typeof(UniversalSingleChoiceCalendarWithTimePage);

                var transaction = fragmentManager.BeginTransaction();

                if (!DeviceManager.IsTablet)
                {
                    transaction.SetCustomAnimations(Resource.Animation.slide_in_right, Resource.Animation.slide_out_left);
                }
                else
                {
                    transaction.SetCustomAnimations(Resource.Animation.fade_in, Resource.Animation.fade_out);
                }

                var page = (UniversalSingleChoiceCalendarWithTimePage)backStack.AddActivate(new NavigationBackStackItem(backStackItem));

                page.DateTime = dateTime;
                page.ResultDateTimeCallback = resultDateTimeCallback;

                transaction.Replace(Resource.Id.content_frame, page);
                transaction.CommitAllowingStateLoss();

                SetCurrentPage(page);
            }
        }

        /// <summary>
        /// Shows the day-range calendar for dateTime to endDateTime. customSelectionColor and
        /// pageTitle are passed through unchanged, null included.
        /// </summary>
        public static void ForwardToUniversalPeriodOnlyDaysCalendarPage(DateTime dateTime,
                                                                        DateTime endDateTime,
                                                                        ResultPeriodCallback resultPeriodCallback,
                                                                        Color? customSelectionColor = null,
                                                                        string pageTitle = null)
        {
            if (!CanNavigate())
                return;

            HideKeyboard();

            if (fragmentManager != null)
            {
                var backStackItem = typeof(UniversalPeriodOnlyDaysCalendarPage);

                var transaction = fragmentManager.BeginTransaction();

                if (!DeviceManager.IsTablet)
                {
                    transaction.SetCustomAnimations(Resource.Animation.slide_in_right, Resource.Animation.slide_out_left);
                }
                else
                {
                    transaction.SetCustomAnimations(Resource.Animation.fade_in, Resource.Animation.fade_out);
                }

                var page = (UniversalPeriodOnlyDaysCalendarPage)backStack.AddActivate(new NavigationBackStackItem(backStackItem));

                page.StartDateTime = dateTime;
                page.EndDateTime = endDateTime;
                page.ResultPeriodCallback = resultPeriodCallback;
                page.CustomSelectionColor = customSelectionColor;
                page.PageTitle = pageTitle;

                transaction.Replace(Resource.Id.content_frame, page);
                transaction.CommitAllowingStateLoss();

                SetCurrentPage(page);
            }
        }

        /// <summary>
        /// Shows the range calendar with times, break handling and suggestion options. Every value
        /// is set on the page only, so none of it is kept on the stack item.
        /// </summary>
        public static void ForwardToUniversalPeriodCalendarPage(DateTime dateTime,
                                                                DateTime endDateTime,
                                                                TimeSpan fromTimespan,
                                                                TimeSpan toTimespan,
                                                                bool canChoosePeriod,
                                                                bool includeWeekEnd,
                                                                ResultPeriodWithTimeCallback resultPeriodWithTimeCallback,
                                                                ResultDayChangeCallback dayChangedCallback,
                                                                bool useSuggestions = true,
                                                                bool focusOnTime = false,
                                                                bool useBreak = false,
                                                                TimeSpan? breakTime = null,
                                                                RegistrationTimeAutoBreakCallback autoBreakCallback = null)
        {
            if (!CanNavigate())
                return;

            HideKeyboard();

            if (fragmentManager != null)
            {
                var backStackItem = typeof(UniversalPeriodCalendarPage);

                var transaction = fragmentManager.BeginTransaction();

                if (!DeviceManager.IsTablet)
                {
                    transaction.SetCustomAnimations(Resource.Animation.slide_in_right, Resource.Animation.slide_out_left);
                }
                else
                {
                    transaction.SetCustomAnimations(Resource.Animation.fade_in, Resource.Animation.fade_out);
                }

                var page = (UniversalPeriodCalendarPage)backStack.AddActivate(new NavigationBackStackItem(backStackItem));

                page.StartDateTime = dateTime;
                page.EndDateTime = endDateTime;
                page.FromTimeSpan = fromTimespan;
                // Only a zero or positive end time is applied. For example,
                // TimeSpan.FromMinutes(-1) leaves whatever ToTimeSpan the page starts with.
                if (toTimespan >= TimeSpan.Zero)
                    page.ToTimeSpan = toTimespan;
                page.UseBreak = useBreak;
                // A null break length is stored as TimeSpan.Zero.
                page.BreakLengthTime = breakTime ?? TimeSpan.Zero;
                page.CanChoosePeriod = canChoosePeriod;
                page.IncludeWeekend = includeWeekEnd;
                page.UseSuggestions = useSuggestions;
                page.ResultPeriodWithTimeCallback = resultPeriodWithTimeCallback;
                page.DayChangedCallback = dayChangedCallback;
                page.AutoBreakCallback = autoBreakCallback;
                page.FocusOnTime = focusOnTime;

                transaction.Replace(Resource.Id.content_frame, page);
                transaction.CommitAllowingStateLoss();

                SetCurrentPage(page);
            }
        }

        /// <summary>
        /// Shows UniversalRegistrationTimePage with from, to and break times. focus is handed over
        /// as FocusOn.
        /// </summary>
        public static void ForwardToUnivarsalRegistrationTimePage(TimeSpan fromDateTime, TimeSpan toDateTime, TimeSpan breakLengthDateTime, bool useBreak, ResultRegistrationTimeCallback resultCallback, RegistrationTimePageFocus focus, RegistrationTimeAutoBreakCallback autoBreakCallback = null)
        {
            if (!CanNavigate())
                return;

            HideKeyboard();

            if (fragmentManager != null)
            {
                var backStackItem = typeof(UniversalRegistrationTimePage);

                var transaction = fragmentManager.BeginTransaction();

                if (!DeviceManager.IsTablet)
                {
                    transaction.SetCustomAnimations(Resource.Animation.slide_in_right, Resource.Animation.slide_out_left);
                }
                else
                {
                    transaction.SetCustomAnimations(Resource.Animation.fade_in, Resource.Animation.fade_out);
                }

                var page = (UniversalRegistrationTimePage)backStack.AddActivate(new NavigationBackStackItem(backStackItem));

                page.ResultCallback = resultCallback;
                page.FromTime = fromDateTime;
                // As in the range calendar, a negative toDateTime is skipped and the page keeps
                // its own ToTime.
                if (toDateTime >= TimeSpan.Zero)
                    page.ToTime = toDateTime;
                page.BreakLengthTime = breakLengthDateTime;
                page.UseBreak = useBreak;
                page.FocusOn = focus;
                page.AutoBreakCallback = autoBreakCallback;

                transaction.Replace(Resource.Id.content_frame, page);
                transaction.CommitAllowingStateLoss();

                SetCurrentPage(page);
            }
        }

        /// <summary>
        /// Gallery backed by a RecyclerAdapterBase. Its five callbacks, the recycler adapter and
        /// the title are stored on the stack item before the page is created, so a callback-saving
        /// page can get them back on Backward.
        /// </summary>
        public static void ForwardToGalleryPageWRecycler(RecyclerAdapterBase adapter, Action<ImageMetaData> addImageCallback = null, Action<int> deleteImageCallback = null, Action resultCallback = null, Func<Task<Shared.Models.Results.BaseResult>> tryCancelCallback = null, Func<Task<Shared.Models.Results.BaseResult>> forceCancelCallback = null, string title = null)
        {
            if (!CanNavigate())
                return;

            HideKeyboard();

            if (fragmentManager != null)
            {
                var backStackItem = new NavigationBackStackItem(typeof(GalleryPage));
                backStackItem.Callbacks.Add("AddImageCallback", addImageCallback);
                backStackItem.Callbacks.Add("DeleteImageCallback", deleteImageCallback);
                backStackItem.Callbacks.Add("TryCancelCallback", tryCancelCallback);
                backStackItem.Callbacks.Add("ForceCancelCallback", forceCancelCallback);
                backStackItem.Callbacks.Add("ResultCallback", resultCallback);
                backStackItem.RecyclerAdapter = adapter;
                backStackItem.Title = title;

                var transaction = fragmentManager.BeginTransaction();

                if (!DeviceManager.IsTablet)
                {
                    transaction.SetCustomAnimations(Resource.Animation.slide_in_right, Resource.Animation.slide_out_left);
                }
                else
                {
                    transaction.SetCustomAnimations(Resource.Animation.fade_in, Resource.Animation.fade_out);
                }

                var page = (GalleryPage)backStack.AddActivate(backStackItem);
                page.RecyclerAdapter = adapter;
                page.AddImageCallback = addImageCallback;
                page.DeleteImageCallback = deleteImageCallback;
                page.TryCancelCallback = tryCancelCallback;
                page.ForceCancelCallback = forceCancelCallback;
                page.ResultCallback = resultCallback;
                page.Title = title;

                transaction.Replace(Resource.Id.content_frame, page);
                transaction.CommitAllowingStateLoss();

                SetCurrentPage(page);
            }
        }

        /// <summary>
        /// Gallery variant backed by an IListAdapter. It saves the same five callbacks but stores
        /// the adapter under Adapter and sets no title.
        /// </summary>
        public static void ForwardToGalleryPage(IListAdapter adapter, Action<ImageMetaData> addImageCallback, Action<int> deleteImageCallback, Action resultCallback, Func<Task<Shared.Models.Results.BaseResult>> tryCancelCallback, Func<Task<Shared.Models.Results.BaseResult>> forceCancelCallback)
        {
            if (!CanNavigate())
                return;

            HideKeyboard();

            if (fragmentManager != null)
            {
                var backStackItem = new NavigationBackStackItem(typeof(GalleryPage));
                backStackItem.Callbacks.Add("AddImageCallback", addImageCallback);
                backStackItem.Callbacks.Add("DeleteImageCallback", deleteImageCallback);
                backStackItem.Callbacks.Add("TryCancelCallback", tryCancelCallback);
                backStackItem.Callbacks.Add("ForceCancelCallback", forceCancelCallback);
                backStackItem.Callbacks.Add("ResultCallback", resultCallback);
                backStackItem.Adapter = adapter;

                var transaction = fragmentManager.BeginTransaction();

                if (!DeviceManager.IsTablet)
                {
                    transaction.SetCustomAnimations(Resource.Animation.slide_in_right, Resource.Animation.slide_out_left);
                }
                else
                {
                    transaction.SetCustomAnimations(Resource.Animation.fade_in, Resource.Animation.fade_out);
                }

                var page = (GalleryPage)backStack.AddActivate(backStackItem);
                page.Adapter = adapter;
                page.AddImageCallback = addImageCallback;
                page.DeleteImageCallback = deleteImageCallback;
                page.TryCancelCallback = tryCancelCallback;
                page.ForceCancelCallback = forceCancelCallback;
                page.ResultCallback = resultCallback;

                transaction.Replace(Resource.Id.content_frame, page);
                transaction.CommitAllowingStateLoss();

                SetCurrentPage(page);
            }
        }

        /// <summary>
        /// Shows UniversalCropperPage with its two path callbacks. skipNavigationCheck lets it open
        /// even while the activity is finishing.
        /// </summary>
        public static void ForwardToUniversalCropperPage(CropperPathDelegate pathCallback, CropperSavePathDelegate pathSaveCallback, bool skipNavigationCheck = false)
        {
            if (!skipNavigationCheck && !CanNavigate())
                return;

            HideKeyboard();

            if (fragmentManager != null)
            {
                var transaction = fragmentManager.BeginTransaction();

                if (!DeviceManager.IsTablet)
                {
                    transaction.SetCustomAnimations(Resource.Animation.slide_in_right, Resource.Animation.slide_out_left);
                }
                else
                {
                    transaction.SetCustomAnimations(Resource.Animation.fade_in, Resource.Animation.fade_out);
                }

                var page = (UniversalCropperPage)backStack.AddActivate(new NavigationBackStackItem(typeof(UniversalCropperPage)));
                page.PathCallback = pathCallback;
                page.PathSaveCallback = pathSaveCallback;

                transaction.Replace(Resource.Id.content_frame, page);
                transaction.CommitAllowingStateLoss();

                SetCurrentPage(page);
            }
        }

        /// <summary>
        /// Shows GalleryPDFViewPage for the given URL; only the URL is passed to the page.
        /// </summary>
        public static void ForwardToGalleryPDFViewPage(string url)
        {
            if (!CanNavigate())
                return;

            HideKeyboard();

            if (fragmentManager != null)
            {
                var backStackItem = typeof(GalleryPDFViewPage);

                var transaction = fragmentManager.BeginTransaction();

                if (!DeviceManager.IsTablet)
                {
                    transaction.SetCustomAnimations(Resource.Animation.slide_in_right, Resource.Animation.slide_out_left);
                }
                else
                {
                    transaction.SetCustomAnimations(Resource.Animation.fade_in, Resource.Animation.fade_out);
                }

                var page = (GalleryPDFViewPage)backStack.AddActivate(new NavigationBackStackItem(backStackItem));
                page.Url = url;

                transaction.Replace(Resource.Id.content_frame, page);
                transaction.CommitAllowingStateLoss();

                SetCurrentPage(page);
            }
        }

        /// <summary>
        /// Shows GalleryPhotoViewPage for one image. By default tapping does not close the page,
        /// and the status defaults to ImageStatus.Web.
        /// </summary>
        public static void ForwardToGalleryPhotoViewPage(string url, bool closeWhenTap = false, ImageStatus status = ImageStatus.Web)
        {
            if (!CanNavigate())
                return;

            HideKeyboard();

            if (fragmentManager != null)
            {
                var backStackItem = typeof(GalleryPhotoViewPage);

                var transaction = fragmentManager.BeginTransaction();

                if (!DeviceManager.IsTablet)
                {
                    transaction.SetCustomAnimations(Resource.Animation.slide_in_right, Resource.Animation.slide_out_left);
                }
                else
                {
                    transaction.SetCustomAnimations(Resource.Animation.fade_in, Resource.Animation.fade_out);
                }

                var page = (GalleryPhotoViewPage)backStack.AddActivate(new NavigationBackStackItem(backStackItem));

                page.Url = url;
                page.CloseWhenTap = closeWhenTap;
                page.ImageStatus = status;

                transaction.Replace(Resource.Id.content_frame, page);
                transaction.CommitAllowingStateLoss();

                SetCurrentPage(page);
            }
        }

        /// <summary>
        /// Opens the photo editor as an activity for a result. The URL travels as the EDITOR_URI
        /// extra, and the result comes back with EDITOR_REQUEST_CODE.
        /// </summary>
        public static void ForwardToGalleryPhotoEditorPage(string url)
        {
            if (!CanNavigate())
                return;

            HideKeyboard();

            var intent = new Intent(AndroidApplication.Context, typeof(GalleryPhotoEditorPage));

            intent.PutExtra("EDITOR_URI", url);

            CurrentActivity.StartActivityForResult(intent, GalleryPhotoEditorPage.EDITOR_REQUEST_CODE);
        }

        /// <summary>
        /// Opens the full-screen photo activity. Unlike the other navigation methods, it does not
        /// consult CanNavigate before starting.
        /// </summary>
        public static void ForwardToPhotoFullScreenPage(string url)
        {
            HideKeyboard();

            var intent = new Intent(AndroidApplication.Context, typeof(PhotoViewFullScreenPage));

            intent.PutExtra("PHOTO_URI", url);

            CurrentActivity.StartActivity(intent);
        }

        /// <summary>
        /// Shows PeriodSelectionPage with the given periods. The chosen period is reported through
        /// datePeriodCallback.
        /// </summary>
        public static void ForwardToChangePeriodPage(IList<Period> periods, DatePeriodCallback datePeriodCallback)
        {
            if (!CanNavigate())
                return;

            HideKeyboard();

            if (fragmentManager != null)
            {
                var backStackItem = typeof(PeriodSelectionPage);

                var transaction = fragmentManager.BeginTransaction();

                if (!DeviceManager.IsTablet)
                {
                    transaction.SetCustomAnimations(Resource.Animation.slide_in_right, Resource.Animation.slide_out_left);
                }
                else
                {
                    transaction.SetCustomAnimations(Resource.Animation.fade_in, Resource.Animation.fade_out);
                }

                var page = (PeriodSelectionPage)backStack.AddActivate(new NavigationBackStackItem(backStackItem));
                page.ResultCallback = datePeriodCallback;
                page.Periods = periods;

                transaction.Replace(Resource.Id.content_frame, page);
                transaction.CommitAllowingStateLoss();

                SetCurrentPage(page);
            }
        }

        /// <summary>
        /// Shows GoodsStatisticsFilterPage. It reports through the same DatePeriodCallback type as
        /// the period selection page.
        /// </summary>
        public static void ForwardToGoodsStatisticsFilterPage(DatePeriodCallback datePeriodCallback)
        {
            if (!CanNavigate())
                return;

            HideKeyboard();

            if (fragmentManager != null)
            {
                var backStackItem = typeof(GoodsStatisticsFilterPage);

                var transaction = fragmentManager.BeginTransaction();

                if (!DeviceManager.IsTablet)
                {
                    transaction.SetCustomAnimations(Resource.Animation.slide_in_right, Resource.Animation.slide_out_left);
                }
                else
                {
                    transaction.SetCustomAnimations(Resource.Animation.fade_in, Resource.Animation.fade_out);
                }

                var page = (GoodsStatisticsFilterPage)backStack.AddActivate(new NavigationBackStackItem(backStackItem));
                page.ResultCallback = datePeriodCallback;

                transaction.Replace(Resource.Id.content_frame, page);
                transaction.CommitAllowingStateLoss();

                SetCurrentPage(page);
            }
        }

        /// <summary>
        /// Opens the SJA review as an activity for a result. The viewOnly flag and a SIGNATURE_URI
        /// extra go in the intent, and the result arrives with SJA_REVIEW_REQUEST_CODE.
        /// </summary>
        public static void ForwardToSJAReviewPage(bool viewOnly = false)
        {
            if (!CanNavigate())
                return;

            HideKeyboard();

            var intent = new Intent(AndroidApplication.Context, typeof(SJAReviewPage));

            intent.PutExtra("viewOnly", viewOnly);

            string signatureUri = string.Empty;

            intent.PutExtra("SIGNATURE_URI", signatureUri);

            CurrentActivity.StartActivityForResult(intent, SJAReviewPage.SJA_REVIEW_REQUEST_CODE);
        }

        /// <summary>
        /// Shows DocumentsPage. The title is stored only on the stack item, and dCCapable only on
        /// the page.
        /// </summary>
        public static void ForwardToDocumentsUniversalPage(IDCCapable dCCapable, string title = null)
        {
            if (!CanNavigate())
                return;

            HideKeyboard();

            if (fragmentManager != null)
            {
                var backStackItem = new NavigationBackStackItem(typeof(DocumentsPage));
                backStackItem.Title = title;

                var transaction = fragmentManager.BeginTransaction();

                if (!DeviceManager.IsTablet)
                {
                    transaction.SetCustomAnimations(Resource.Animation.slide_in_right, Resource.Animation.slide_out_left);
                }
                else
                {
                    transaction.SetCustomAnimations(Resource.Animation.fade_in, Resource.Animation.fade_out);
                }

                var page = (DocumentsPage)backStack.AddActivate(backStackItem);
                page.DCCapable = dCCapable;

                transaction.Replace(Resource.Id.content_frame, page);
                transaction.CommitAllowingStateLoss();

                SetCurrentPage(page);
            }
        }

        /// <summary>
        /// Shows fragmentType with a fade on every device type unless withoutAnimation is set.
        /// Unlike Forward, it sets no parameter and does not replay queued targets. With
        /// withoutBackStack, the page is shown without being recorded, so the stack's top entry
        /// still describes the page that was shown before.
        /// </summary>
        public static void Replace(Type fragmentType, bool withoutAnimation = false, bool withoutBackStack = false)
        {
            if (!CanNavigate())
                return;

            HideKeyboard();

            if (fragmentManager != null)
            {
                var backStackItem = new NavigationBackStackItem(fragmentType);

                if (!withoutBackStack)
                    backStack.Add(backStackItem);

                var transaction = fragmentManager.BeginTransaction();

                if (!withoutAnimation)
                    transaction.SetCustomAnimations(Resource.Animation.fade_in, Resource.Animation.fade_out);

                // The fragment comes from the item's own Activate, after the item has been added
                // with Add, rather than through AddActivate.
                var item = (Fragment)backStackItem.Activate();

                transaction.Replace(Resource.Id.content_frame, item);
                transaction.CommitAllowingStateLoss();

                SetCurrentPage(item);
            }
        }

        /// <summary>
        /// Swaps the entry below the top for a new item of newFragmentType, leaving the screen
        /// unchanged. Example: [A, B, C, D] loses C at index 2 to become [A, B, D], and the insert
        /// at Count - 1 gives [A, B, N, D]. With fewer than two entries nothing changes.
        /// </summary>
        public static void ReplaceBackwardPage(Type newFragmentType)
        {
            if (backStack.Count >= 2)
            {
                int index = backStack.Count - 2;
                backStack.RemoveAt(index);
                backStack.Insert(backStack.Count - 1, new NavigationBackStackItem(newFragmentType));
            }
        }

        /// <summary>
        /// Sets the parameter on the first entry, counting from the base, whose type matches.
        /// Backward hands that parameter to the page when it returns to the entry. Nothing happens
        /// when the stack has fewer than two entries or no entry matches.
        /// </summary>
        public static void ReplaceParametr(Type targetPageType, object param)
        {
            if (targetPageType != null && backStack.Count >= 2)
            {
                var target = backStack.FirstOrDefault(t => t.Type == targetPageType);
                if (target != null)
                {
                    target.Parameter = param;
                }
            }
        }

        /// <summary>
        /// Drops the entry below the top and, if a type is given, puts a new item in the same slot.
        /// Example: [A, B, C] becomes [A, C], or [A, N, C] with fragmentType N. The screen is not
        /// changed.
        /// </summary>
        public static void RemovePreviousBackwardPage(Type fragmentType = null)
        {
            if (backStack.Count >= 2)
            {
                var index = backStack.Count - 2;
                backStack.RemoveAt(index);

                if (fragmentType != null)
                {
                    backStack.Insert(index, new NavigationBackStackItem(fragmentType));
                }
            }
        }

        /// <summary>
        /// Drops the top record while the displayed page stays on screen. Example: [A, B, C]
        /// becomes [A, B]; a following Forward to D gives [A, B, D], so Backward from D lands on B.
        /// </summary>
        public static void RemoveCurrentBackwardPage()
        {
            if (backStack.Count >= 2)
            {
                var index = backStack.Count - 1;
                backStack.RemoveAt(index);
            }
        }

        /// <summary>
        /// Pops the top entry and, when a type is given, pushes and shows it, keeping the stack
        /// depth. Example: [A, B] with Switch(C) becomes [A, C], and Backward from C lands on A.
        /// With a null type the entry is popped and the screen is left as it was.
        /// </summary>
        public static void Switch(Type fragmentType = null)
        {
            if (!CanNavigate())
                return;

            HideKeyboard();

            if (fragmentManager != null)
            {
                if (backStack.Count > 0)
                {
                    var index = backStack.Count - 1;
                    backStack.RemoveAt(index);
                }

                if (fragmentType != null)
                {
                    var backStackItem = new NavigationBackStackItem(fragmentType);
                    backStack.Add(backStackItem);

                    var transaction = fragmentManager.BeginTransaction();

                    if (!DeviceManager.IsTablet)
                    {
                        transaction.SetCustomAnimations(Resource.Animation.slide_in_right, Resource.Animation.slide_out_left);
                    }
                    else
                    {
                        transaction.SetCustomAnimations(Resource.Animation.fade_in, Resource.Animation.fade_out);
                    }

                    var item = (Fragment)backStackItem.Activate();

                    transaction.Replace(Resource.Id.content_frame, item);
                    transaction.CommitAllowingStateLoss();

                    SetCurrentPage(item);
                }
            }
        }

        /// <summary>
        /// Goes back step entries, rebuilding the target page from its stored item. It returns true
        /// when a page was shown, or when navigation is blocked. It returns false when the stack
        /// has fewer than two entries, so the caller can tell that no page change happened.
        /// </summary>
        public static bool Backward(bool slideTransition = false, int step = 1)
        {
            // While the activity is finishing, true is returned without changing anything.
            if (!CanNavigate())
                return true;

            HideKeyboard();

            var currentIndex = backStack.Count;

            if (currentIndex >= 2)
            {
                if (currentPage != null)
                {
                    // Forgets scroll positions saved under the type of the page being left.
                    currentPage.RemoveFromSavedScrollPositions(currentPage.GetType());
                }

                int backStackIndex = currentIndex - 1;
                // Example: with five entries and step 1, the top index is 4 and the target is 3.
                // With step 10, the target would be -6, so it is clamped to 0 and the base entry
                // is shown.
                int previousStep = backStackIndex - step;

                if (previousStep < 0)
                    previousStep = 0;

                // The target entry stays on the stack; only the entries above it are removed, from
                // the top down.
                var backStackItem = backStack[previousStep];

                for (int i = backStackIndex; i > previousStep; i--)
                    backStack.RemoveAt(i);

                // Reaching the base entry clears MainPage.ShowedNavigationItem, the value that
                // ForwardAndSaveStartPage and SwitchAndSaveStartPage set.
                if (backStack.Count == 1)
                {
                    MainPage.ShowedNavigationItem = null;
                }

                var transaction = fragmentManager.BeginTransaction();

                // Phones choose between two animation pairs by slideTransition; tablets fade.
                if (!DeviceManager.IsTablet)
                {
                    if (!slideTransition)
                        transaction.SetCustomAnimations(2130771980, 2130771981);
                    else
                        transaction.SetCustomAnimations(2130772019, 2130772020);
                }
                else
                {
                    transaction.SetCustomAnimations(Resource.Animation.fade_in, Resource.Animation.fade_out);
                }


                // The earlier page is obtained again from its stored item and gets back the
                // parameter saved by Forward or ReplaceParametr.
                var fragment = (Fragment)backStackItem.Activate();
                if (fragment is BasePage page)
                {
                    page.Parameter = backStackItem.Parameter;
                }

                // Only pages implementing ICallbackSavingPage get their saved values back, matched
                // by name through reflection over the page's public properties and fields.
                if (fragment is ICallbackSavingPage)
                {
                    var keys = backStackItem.Callbacks.Keys;
                    var callbacks = backStackItem.Callbacks;
                    var type = fragment.GetType();
                    var props = type.GetProperties();
                    var fields = type.GetFields();
                    // For every saved key, each public property or field whose name equals the key
                    // receives that callback. Adapter, RecyclerAdapter and PushListener are
                    // written inside the same loop, and Title only for properties. They are
                    // therefore written once per key, and not at all when the item saved no
                    // callbacks.
                    foreach (var key in keys)
                    {
                        props.ForEach(info =>
                        {
                            if (info.Name == key)
                            {
                                // A saved value whose type does not fit the member makes SetValue
                                // throw, which aborts the back navigation before the commit.
                                info.SetValue(fragment, callbacks[key]);
                            }

                            if (info.Name == "Adapter")
                            {
                                info.SetValue(fragment, backStackItem.Adapter);
                            }

                            if (info.Name == "RecyclerAdapter")
                            {
                                info.SetValue(fragment, backStackItem.RecyclerAdapter);
                            }

                            if (info.Name == "PushListener")
                            {
                                info.SetValue(fragment, backStackItem.PushListener);
                            }

                            if (info.Name == "Title")
                            {
                                info.SetValue(fragment, backStackItem.Title);
                            }
                        });
                        fields.ForEach(info =>
                        {
                            if (info.Name == key)
                            {
                                info.SetValue(fragment, callbacks[key]);
                            }

                            if (info.Name == "Adapter")
                            {
                                info.SetValue(fragment, backStackItem.Adapter);
                            }

                            if (info.Name == "RecyclerAdapter")
                            {
                                info.SetValue(fragment, backStackItem.RecyclerAdapter);
                            }

                            if (info.Name == "PushListener")
                            {
                                info.SetValue(fragment, backStackItem.PushListener);
                            }
                        });
                    }
                }

                // Commits with the same state-loss tolerance as forward navigation and records the
                // rebuilt page as current.
                transaction.Replace(Resource.Id.content_frame, fragment);
                transaction.CommitAllowingStateLoss();

                SetCurrentPage(fragment);

                return true;
            }

            // With fewer than two entries there is nothing to go back to. The navigation item is
            // still cleared.
            MainPage.ShowedNavigationItem = null;
            return false;
        }

        /// <summary>
        /// Returns to the base entry and trims the stack to it. Unlike Backward, it returns false
        /// while the activity is finishing. In every other case it returns true, whether or not
        /// there was history.
        /// </summary>
        public static bool BackwardToMainPage(bool fromConnectionError = false)
        {
            if (!CanNavigate())
                return false;

            HideKeyboard();

            if (backStack.Count >= 2)
            {
                var backStackItem = backStack[0];
                var transaction = fragmentManager.BeginTransaction();

                if (!DeviceManager.IsTablet)
                {
                    // On phones one fixed pair is used here, without a slide option; tablets fade.
                    transaction.SetCustomAnimations(2130771980, 2130771981);
                }
                else
                {
                    transaction.SetCustomAnimations(Resource.Animation.fade_in, Resource.Animation.fade_out);
                }

                var page = (Fragment)backStackItem.Activate();

                // Dashboard pages are told whether to show their no-connection dialog.
                // fromConnectionError true sets ShowNoInternetConnectionDialog to false, so that
                // dialog is not raised again on return.
                if (page is MobileDashboardPage)
                    ((MobileDashboardPage)page).ShowNoInternetConnectionDialog = !fromConnectionError;
                else if (page is TabletDashboardPage)
                    ((TabletDashboardPage)page).ShowNoInternetConnectionDialog = !fromConnectionError;

                transaction.Replace(Resource.Id.content_frame, page);

                // The stack is trimmed before the commit. With position 0, EraseBackStack removes
                // top entries until only the base remains, so [A, B, C] becomes [A].
                EraseBackStack();

                transaction.CommitAllowingStateLoss();

                SetCurrentPage(page);
                MainPage.ShowedNavigationItem = null;

                return true;
            }
            else
            {
                // With one entry or none, the history is cleared and a dashboard is shown through
                // Replace without animation. Replace records it as the only entry. The tablet or
                // mobile dashboard is chosen by DeviceManager.IsTablet.
                FullEraseBackStack();

                if (DeviceManager.IsTablet)
                    Replace(typeof(TabletDashboardPage), true);
                else
                    Replace(typeof(MobileDashboardPage), true);

                return true;
            }
        }

        /// <summary>
        /// Called before every navigation. It uses the window token of CurrentActivity, so a
        /// current activity with a window must exist.
        /// </summary>
        private static void HideKeyboard()
        {
            KeyboardManager.HideSoftKeyboard((CurrentActivity).Window.DecorView.WindowToken);
        }

        /// <summary>
        /// Every fragment shown through this class must derive from BasePage, or this cast throws
        /// InvalidCastException.
        /// </summary>
        private static void SetCurrentPage(Fragment fragment)
        {
            currentPage = (BasePage)fragment;
        }

        /// <summary>
        /// Asks cancelable pages on the stack whether they may be abandoned. True means leaving can
        /// go ahead. Every page is first asked with a plain TryCancel; a page that refuses is asked
        /// again with true, and if that returns true, the cancelable pages below it are
        /// force-cancelled.
        /// </summary>
        public async static Task<bool> TryCancelCurrentPage()
        {
            // Saved list scroll positions of the current page are reset before any page is asked.
            currentPage?.ResetSavedListsScrollPositions();

            // The most recent entry that carries a cancelable page is the first one asked.
            var lastPageItem = backStack.FindLast(o => o.CancelablePage != null);

            if (backStack.Count > 1 && lastPageItem != null)
            {
                var lastPage = lastPageItem.CancelablePage;
                var result = await lastPage.TryCancel();

                if (result)
                {
                    // Walks from the entry below the top down to index 1, so the base entry is
                    // never asked. Example: with five entries, indexes 3, 2 and 1 are asked in
                    // that order.
                    int index = backStack.Count - 2;

                    while (index >= 1)
                    {
                        var page = backStack[index].CancelablePage;

                        if (page != null)
                        {
                            result = await page.TryCancel();
                            if (!result)
                            {
                                // The second attempt passes true. If it yields true, every
                                // cancelable page below this index is force-cancelled, and that
                                // outcome is returned at once.
                                var dialogResult = await page.TryCancel(true);
                                if (dialogResult)
                                {
                                    await ForceCancelAllPages(index - 1);
                                }
                                return dialogResult;
                            }
                        }

                        // When every page agrees, the walk ends and the final result, true, is
                        // returned.
                        index--;
                    }
                }

                else
                {
                    // The first page refused the plain attempt, so it is asked again with true.
                    var dialogResult = await lastPage.TryCancel(true);

                    if (dialogResult)
                    {
                        // Example: if the refusing entry sits at index 3, the pages at indexes 2
                        // and 1 are force-cancelled.
                        await ForceCancelAllPages(backStack.IndexOf(lastPageItem) - 1);
                    }
                    return dialogResult;
                }
                return result;
            }
            else
            {
                // With one entry or no cancelable page, there is nothing to confirm, so leaving is
                // allowed.
                return true;
            }
        }

        /// <summary>
        /// Force-cancels the cancelable pages from index i down to 1, one after another and top
        /// down. The base entry is never included, and an i below 1 does nothing.
        /// </summary>
        async static Task ForceCancelAllPages(int i)
        {
            for (int index = i; index >= 1; index--)
            {
                var page = backStack[index].CancelablePage;
                if (page != null)
                {
                    await page.ForceCancel();
                }
            }
        }

        /// <summary>
        /// Removes top entries until Count is 1 + position. Example: with six entries, position 0
        /// leaves one and position 2 leaves three. The screen and the current page are not changed.
        /// </summary>
        public static void EraseBackStack(int position = 0)
        {
            while (backStack.Count >= 2 + position)
            {
                var index = backStack.Count - 1;
                backStack.RemoveAt(index);
            }
        }

        /// <summary>
        /// Removes every entry, the base one included, and tolerates a stack that Initialize has
        /// not created yet.
        /// </summary>
        public static void FullEraseBackStack()
        {
            if (backStack != null)
                backStack.Clear();
        }

        /// <summary>
        /// Marks the navigation item after Forward has finished, including any queued targets it
        /// replayed. Backward clears it again once only the base entry remains.
        /// </summary>
        public static void ForwardAndSaveStartPage(Type type, MainPage.NavPageItem navigationItem = null)
        {
            Forward(type);
            MainPage.ShowedNavigationItem = navigationItem;
        }

        /// <summary>
        /// Same as ForwardAndSaveStartPage, but the page replaces the top entry through Switch
        /// instead of being pushed.
        /// </summary>
        public static void SwitchAndSaveStartPage(Type type, MainPage.NavPageItem navigationItem)
        {
            Switch(type);
            MainPage.ShowedNavigationItem = navigationItem;
        }




        /// <summary>
        /// Adds item to navigation stack
        /// </summary>
        /// <param name="fragmentType">Fragment type that will be added to the stack</param>
        internal static void AddToBackStack(Type fragmentType)
        {
            // Records the entry without showing anything or changing the current page. It takes
            // effect only when Backward or a stack edit reaches it.
            NavigationBackStackItem backStackItem = new NavigationBackStackItem(fragmentType);
            backStack.Add(backStackItem);
        }

        /// <summary>
        /// Captures the arguments of one deferred Forward call until CheckNavQueue replays it.
        /// </summary>
        class NavTargetItem
        {
            public Type Target { get; set; }
            public bool SlideTransition { get; internal set; }
            public object Param { get; internal set; }
            public bool SkipNavigationChech { get; internal set; }
        }
        /// <summary>
        /// Defers a Forward call until the next Forward has committed its own page. Because only
        /// Forward drains the queue, a target queued here keeps waiting through the other
        /// navigation methods.
        /// </summary>
        public static void AddSubsequentTarget(Type targetType, bool slideTransition = false, object param = null, bool skipNavigationCheck = false)
        {
            NavTargetItem navTargetItem = new NavTargetItem()
            {
                Target = targetType,
                SlideTransition = slideTransition,
                Param = param,
                SkipNavigationChech = skipNavigationCheck
            };
            navQueue.Enqueue(navTargetItem);

        }
    }
}
