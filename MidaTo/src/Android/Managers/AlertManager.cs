/*
 * Shows the app's modal alerts on the main thread and routes failed results either to connection
 * dialogs or to a generic alert. Each Show variant posts its work to the application
 * synchronization context; when that work runs, it checks that the activity is not finishing and
 * that no token-failure alert is pending before it touches a dialog. Two cached dialogs are
 * shared: one for single-button alerts, and one reused by the two-button, three-button and image
 * variants. Each is rebuilt when the current activity changes. A static flag, set by any alert
 * marked as a token failure, blocks later posted alerts; within this class it is cleared only when
 * the shared multi-button dialog is dismissed. An owner token makes only the newest alert's back
 * handler act.
 */
using global::Android.App;
using global::Android.Content;
using global::Android.Content.Res;
using global::Android.Graphics.Drawables;
using global::Android.Views;
using MidaTo.Android.Pages.Popups;
using MidaTo.Shared;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Results;
using System;
using System.Collections.Generic;
using System.Threading;
using Vector.Xamarin.Droid;

namespace MidaTo.Android.Managers
{
    public class AlertManager : BaseManager
    {
        /// <summary>
        /// Holds the last date-change popup so a new request can dismiss it before showing a
        /// replacement.
        /// </summary>
        static DateChangeRequestPopup dateChangeRequestPopup;

        /// <summary>
        /// Cached single-button dialog, reused by Show and ShowSingleInstance as long as it belongs
        /// to the current activity.
        /// </summary>
        static MidaToAlertDialog alertSimpleView;
        /// <summary>
        /// Cached dialog shared by the two-button, three-button and image alerts, so showing one of
        /// them overwrites whichever of them was built before.
        /// </summary>
        static MidaToAlertDialog alertWithCancelView;
        /// <summary>
        /// Token of the most recent alert shown on the shared dialog; back-press handlers left over
        /// from earlier alerts compare against it and do nothing once a newer alert has replaced
        /// it.
        /// </summary>
        static object alertWithCancelOwner;

        /// <summary>
        /// While true, the posted bodies of Show, ShowSingleInstance, ShowWithThreeButtons and
        /// ShowWithImage return without showing anything, so a token-failure alert stays the last
        /// one on screen.
        /// </summary>
        public static bool IsAccessTokenFailed { get; set; } = false;

        /// <summary>
        /// Must run after offline storage has handled the result. A gateway timeout or
        /// service-unavailable status becomes the no-internet dialog, but only when the user is not
        /// impersonated and offline support is on. Every other case falls through to a plain alert
        /// with the result's title and error.
        /// </summary>
        public static void Show(BaseResult result)
        {
            //call this method after offlinestorage
            if (result.StatusCode == System.Net.HttpStatusCode.GatewayTimeout
                || result.StatusCode == System.Net.HttpStatusCode.ServiceUnavailable)
                if (!MidaTo.Shared.Settings.Instance.IsImpersonated && RegistrationRules.Instance.OfflineSupport)
                {
                    // The connection dialog replaces the generic alert, and returning here keeps
                    // both from appearing.
                    AppStateManager.ShowNoInternetConnectionDialog(CurrentActivity);
                    return;
                }

            // The button text is translated at call time, so the alert follows the current
            // language.
            Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
        }

        /// <summary>
        /// Same status and settings test as Show(BaseResult); only the connection dialog differs,
        /// using the navigation variant.
        /// </summary>
        public static void ShowFromNavigation(BaseResult result)
        {
            //call this method after offlinestorage
            if (result.StatusCode == System.Net.HttpStatusCode.GatewayTimeout
                || result.StatusCode == System.Net.HttpStatusCode.ServiceUnavailable)
                if (!MidaTo.Shared.Settings.Instance.IsImpersonated && RegistrationRules.Instance.OfflineSupport)
                {
                    AppStateManager.ShowNoInternetConnectionDialogFromNavigation(CurrentActivity);
                    return;
                }

            Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
        }

        /// <summary>
        /// On a timeout or unavailable status with offline support, okCallback is handed to the
        /// poor-internet dialog's first action. In the fallback branch the plain alert is shown
        /// without a callback.
        /// </summary>
        public static void ShowFromRegistration(BaseResult result, Action okCallback)
        {
            //call this method after offlinestorage
            if (result.StatusCode == System.Net.HttpStatusCode.GatewayTimeout
                || result.StatusCode == System.Net.HttpStatusCode.ServiceUnavailable)
                if (!MidaTo.Shared.Settings.Instance.IsImpersonated && RegistrationRules.Instance.OfflineSupport)
                {
                    // The lambda reads okCallback when the dialog action fires, and the
                    // null-conditional call tolerates a null callback. The second action is passed
                    // as null.
                    AppStateManager.ShowPoorInternetDialog(CurrentActivity, () =>
                    {
                        okCallback?.Invoke();
                    }, null);
                    return;
                }

            Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
        }

        /// <summary>
        /// Same status and settings test as the other result helpers, routed to the registration
        /// variant of the no-internet dialog.
        /// </summary>
        public static void ShowFromRegistrationEdit(BaseResult result, Action okCallback = null)
        {
            //call this method after offlinestorage
            if (result.StatusCode == System.Net.HttpStatusCode.GatewayTimeout
                || result.StatusCode == System.Net.HttpStatusCode.ServiceUnavailable)
                if (!MidaTo.Shared.Settings.Instance.IsImpersonated && RegistrationRules.Instance.OfflineSupport)
                {
                    AppStateManager.ShowNoInternetConnectionDialogFomRegistration(CurrentActivity);
                    return;
                }

            Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
        }

        /// <summary>
        /// An alert with one button; a null okCallback here means no callback, not a cancel button.
        /// </summary>
        public static void Show(string title, string message, string okButton, System.Action okCallback)
        {
            // Calls the five-parameter overload with isTokenFailed false, so a plain one-button
            // alert never sets the token-failure flag.
            Show(title, message, okButton, okCallback, false);
        }

        /// <summary>
        /// Callable from any thread. Everything after the Post runs later on the main thread, so
        /// the finishing, flag and dialog checks see the state at that moment, not at the time of
        /// the call.
        /// </summary>
        public static void Show(string title, string message, string okButton, System.Action okCallback = null, bool isTokenFailed = false)
        {
            global::Android.App.Application.SynchronizationContext.Post(new SendOrPostCallback((result) =>
            {
                if (Vector.Xamarin.Resolver.Resolve<ActivityLifecycleListener>().IsActivityFinishing) //prevent "Activity android.widget.LinearLayout has leaked window that was originally added here" while BackgroundMoving
                    return;

                // Once a token-failure alert has been flagged, every later request is dropped
                // until the flag is cleared.
                if(IsAccessTokenFailed)
                    return;

                // The non-short-circuit & still evaluates both sides. The flag changes only when
                // this call is itself a token failure, and the alert it shows becomes the one that
                // blocks later alerts.
                if (!IsAccessTokenFailed & isTokenFailed)
                    IsAccessTokenFailed = true;

                // The cached dialog is rebuilt whenever CurrentActivity differs from the context
                // it was created with, so it always attaches to the activity now in front.
                if(alertSimpleView == null || alertSimpleView.Context != CurrentActivity)
                {
                    alertSimpleView = new MidaToAlertDialog(CurrentActivity);
                    // Touching outside does not close the alert, so it must be closed through its
                    // button.
                    alertSimpleView.SetCanceledOnTouchOutside(false);
                }

                alertSimpleView.SetTitle(title);
                alertSimpleView.SetMessage(message);
                // The button is set on every call, so a reused dialog runs the callback of the
                // latest request.
                alertSimpleView.SetButton(okButton, (s, e) =>
                {
                    okCallback?.Invoke();
                });
                alertSimpleView.Show();
            }), null);
        }

        /// <summary>
        /// Unpacks the result's title and error into the string overload, keeping the caller's
        /// button text, callback and token-failure marking.
        /// </summary>
        public static void Show(BaseResult result, string okButton, System.Action okCallback = null, bool isTokenFailed = false)
        {
            Show(result.Title, result.Error, okButton, okCallback, isTokenFailed);
        }

        /// <summary>
        /// Not posted through the synchronization context and not gated by the token-failure flag.
        /// It closes any previous date popup and both cached alerts, then shows a fresh popup on
        /// the UI thread.
        /// </summary>
        public static void ShowDateRefreshSuggestion(Context context,
                                                     string title,
                                                     string message,
                                                     string yesButton,
                                                     string noButton,
                                                     System.Action okAction = null,
                                                     System.Action noAction = null)
        {
            if (dateChangeRequestPopup != null)
            {
                try
                {
                    // Dismiss is repeated until IsShowing reports false. Any exception is
                    // swallowed, so the new popup is still created.
                    while (dateChangeRequestPopup.IsShowing)
                        dateChangeRequestPopup.Dismiss();
                }
                catch (Exception) { }
            }

            // RunOnUiThread runs at once when already on the UI thread and queues the work
            // otherwise, so HideAll and the popup's creation always happen on the UI thread.
            CurrentActivity.RunOnUiThread(() =>
            {
                // Closes both cached alerts so the date popup is the only dialog left on screen.
                HideAll();
                dateChangeRequestPopup = new DateChangeRequestPopup(CurrentActivity,
                                                                    title,
                                                                    message,
                                                                    yesButton,
                                                                    noButton,
                                                                    okAction,
                                                                    noAction);
                dateChangeRequestPopup.Show();
            });
        }

        /// <summary>
        /// Like the one-button Show, except that a request arriving while the single-button dialog
        /// is already visible is dropped instead of overwriting its text and callback.
        /// </summary>
        public static void ShowSingleInstance(string title, string message, string okButton, System.Action okCallback = null, bool isTokenFailed = false)
        {
            global::Android.App.Application.SynchronizationContext.Post(new SendOrPostCallback((result) =>
            {
                if (Vector.Xamarin.Resolver.Resolve<ActivityLifecycleListener>().IsActivityFinishing) //prevent "Activity android.widget.LinearLayout has leaked window that was originally added here" while BackgroundMoving
                    return;

                if (IsAccessTokenFailed)
                    return;

                if (!IsAccessTokenFailed & isTokenFailed)
                    IsAccessTokenFailed = true;

                // This check comes after the flag update, so a dropped request marked as a token
                // failure still sets IsAccessTokenFailed and blocks later alerts.
                if (alertSimpleView != null && alertSimpleView.IsShowing)
                    return;

                if (alertSimpleView == null || alertSimpleView.Context != CurrentActivity)
                {
                    alertSimpleView = new MidaToAlertDialog(CurrentActivity);
                    alertSimpleView.SetCanceledOnTouchOutside(false);
                }

                alertSimpleView.SetTitle(title);
                alertSimpleView.SetMessage(message);
                alertSimpleView.SetButton(okButton, (s, e) =>
                {
                    okCallback?.Invoke();
                });
                alertSimpleView.Show();
            }), null);
        }

        /// <summary>
        /// Two-button alert on the shared dialog. Cancel, the back key on the newest alert and the
        /// cancel button all run cancelCallback, and any dismissal clears the token-failure flag.
        /// </summary>
        public static void Show(string title, string message, string okButton, string cancelButton, System.Action okCallback = null, System.Action cancelCallback = null, bool isTokenFailed = false)
        {
            global::Android.App.Application.SynchronizationContext.Post(new SendOrPostCallback((result) =>
            {
                if (Vector.Xamarin.Resolver.Resolve<ActivityLifecycleListener>().IsActivityFinishing) //prevent "Activity android.widget.LinearLayout has leaked window that was originally added here" while BackgroundMoving
                    return;

                if (IsAccessTokenFailed)
                    return;

                if (!IsAccessTokenFailed & isTokenFailed)
                    IsAccessTokenFailed = true;

                // Shares the cached instance with the three-button and image variants, so
                // whichever of them runs last decides the content.
                if (alertWithCancelView == null || alertWithCancelView.Context != CurrentActivity)
                {
                    alertWithCancelView = new MidaToAlertDialog(CurrentActivity);
                    alertWithCancelView.SetCanceledOnTouchOutside(false);
                }

                alertWithCancelView.SetTitle(title);
                alertWithCancelView.SetMessage(message);

                // SetButton sets the positive button and SetButton2 the negative one, and both are
                // reassigned on every call.
                alertWithCancelView.SetButton(okButton, (s, e) =>
                {
                    okCallback?.Invoke();
                });
                alertWithCancelView.SetButton2(cancelButton, (s, e) =>
                {
                    cancelCallback?.Invoke();
                });

                // This adds handlers to a reused dialog without removing the old ones, so each back
                // handler only runs while its alert is still the current one.
                var owner = new object();
                alertWithCancelOwner = owner;
                alertWithCancelView.BackPressed += (sender, e) =>
                {
                    if (owner == alertWithCancelOwner)
                        cancelCallback?.Invoke();
                };

                // Any dismissal of this dialog, by button or by back, clears the token-failure
                // flag and lets later alerts through again.
                alertWithCancelView.DismissEvent += (sender, e) =>
                {
                    IsAccessTokenFailed = false;
                };
                alertWithCancelView.Show();
            }), null);
        }

        /// <summary>
        /// Three-button variant whose content comes from an inflated layout rather than a text
        /// title and message. Its back key, like the cancel button, runs cancelCallback.
        /// </summary>
        public static void ShowWithThreeButtons(string title, string message, string okButton, string cancelButton, string thirdButton, 
                                                System.Action okCallback = null, System.Action cancelCallback = null,
                                                System.Action thirdCallback = null, bool isTokenFailed = false)
        {
            global::Android.App.Application.SynchronizationContext.Post(new SendOrPostCallback((result) =>
            {
                // Both the finishing activity and a pending token failure are tested in one
                // condition here, with the same effect as the separate checks in Show.
                if (Vector.Xamarin.Resolver.Resolve<ActivityLifecycleListener>().IsActivityFinishing || IsAccessTokenFailed) //prevent "Activity android.widget.LinearLayout has leaked window that was originally added here" while BackgroundMoving
                    return;

                if (!IsAccessTokenFailed & isTokenFailed)
                    IsAccessTokenFailed = true;

                if (alertWithCancelView == null || alertWithCancelView.Context != CurrentActivity)
                {
                    alertWithCancelView = new MidaToAlertDialog(CurrentActivity);
                    alertWithCancelView.SetCanceledOnTouchOutside(false);
                }

                // A fresh token marks this as the newest alert, so back handlers added by earlier
                // alerts on the shared dialog stop acting.
                var owner = new object();
                alertWithCancelOwner = owner;
                // The layout is inflated with the application context and no parent, then set as
                // the dialog's custom view.
                View signInMessage = LayoutInflater.From(global::Android.App.Application.Context).Inflate(Resource.Layout.sing_in_message, null);
                alertWithCancelView.SetView(signInMessage);

                alertWithCancelView.SetButton(okButton, (s, e) =>
                {
                    okCallback?.Invoke();
                });
                alertWithCancelView.SetButton2(cancelButton, (s, e) =>
                {
                    cancelCallback?.Invoke();
                });
                // SetButton3 adds the neutral button, the third slot of the dialog.
                alertWithCancelView.SetButton3(thirdButton, (s, e) =>
                {
                    thirdCallback?.Invoke();
                });

                alertWithCancelView.BackPressed += (sender, e) =>
                {
                    if (owner == alertWithCancelOwner)
                        cancelCallback?.Invoke();
                };

                // Clears the token-failure flag on every dismissal, as in the two-button variant.
                alertWithCancelView.DismissEvent += (sender, e) =>
                {
                    IsAccessTokenFailed = false;
                };
                alertWithCancelView.Show();
            }), null);
        }

        /// <summary>
        /// The actions array maps button text to callbacks. With one entry, that entry gets the
        /// negative button and the back key. With exactly two, the second entry also gets the
        /// positive button and the image is animated. For example, [("No", a)] shows one button
        /// with a still image, and [("No", a), ("Yes", b)] shows both buttons with the animation.
        /// An empty array adds no buttons, and a third entry is never used, because the second is
        /// only read when the length is exactly 2.
        /// </summary>
        public static void ShowWithImage(string title, string message, KeyValuePair<string, System.Action>[] actions, bool isTokenFailed = false)
        {
            global::Android.App.Application.SynchronizationContext.Post(new SendOrPostCallback((result) =>
            {
                if (Vector.Xamarin.Resolver.Resolve<ActivityLifecycleListener>().IsActivityFinishing || IsAccessTokenFailed) //prevent "Activity android.widget.LinearLayout has leaked window that was originally added here" while BackgroundMoving
                    return;

                if (!IsAccessTokenFailed & isTokenFailed)
                    IsAccessTokenFailed = true;

                if (alertWithCancelView == null || alertWithCancelView.Context != CurrentActivity)
                {
                    alertWithCancelView = new MidaToAlertDialog(CurrentActivity);
                    alertWithCancelView.SetCanceledOnTouchOutside(false);
                }

                var owner = new object();
                alertWithCancelOwner = owner;
                // The content view is built with the application context and carries the title and
                // message, instead of the dialog's own title and message.
                var dialogView = new MidaToAlertViewWithContent(global::Android.App.Application.Context);
                dialogView.Title = title;
                dialogView.Question = message;
                alertWithCancelView.SetView(dialogView);

                if (actions.Length >= 1)
                {
                    var fstText = actions[0].Key;
                    var fstAction = actions[0].Value;
                    // The first action goes to the negative button slot, which keeps it next to
                    // where a cancel button would sit.
                    alertWithCancelView.SetButton2(fstText, (s, e) =>
                    {
                        fstAction?.Invoke();
                    });

                    // The back key runs the first action only while this alert still owns the
                    // shared dialog.
                    alertWithCancelView.BackPressed += (sender, e) =>
                    {
                        if (owner == alertWithCancelOwner)
                            fstAction?.Invoke();
                    };

                    if (actions.Length == 2)
                    {
                        alertWithCancelView.SetButton(actions[1].Key, (s, e) =>
                        {
                            // actions[1] is read when the button is clicked, from the captured
                            // array.
                            actions[1].Value?.Invoke();
                        });
                        // The animated image is enabled only when a second, positive action
                        // exists.
                        dialogView.IsShowGif = true;
                    }
                }

                alertWithCancelView.DismissEvent += (sender, e) =>
                {
                    IsAccessTokenFailed = false;
                };
                alertWithCancelView.Show();
            }), null);
        }

        /// <summary>
        /// Dismisses whichever cached alert is currently visible. The date-change popup is left
        /// alone.
        /// </summary>
        public static void HideAll()
        {
            if (alertSimpleView != null && alertSimpleView.IsShowing)
                alertSimpleView.Dismiss();

            if (alertWithCancelView != null && alertWithCancelView.IsShowing)
                alertWithCancelView.Dismiss();
        }
    }
}
