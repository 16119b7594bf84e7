/*
 * Cancellation flow for pages whose model may refuse to cancel. A subclass supplies
 * TryCancelModelCallback, which is awaited first, and ForceCancelModelCallback, which runs only if
 * the user confirms after a failed try. Backward routes navigation through TryCancel, so leaving
 * the page first asks the model. TryCancelInProgress is shared by both dialog paths, and the
 * returned task finishes only once the user answers any dialog that is shown.
 */
using System;
using MidaTo.Shared;
using MidaTo.Shared.ViewModels;
using System.Threading.Tasks;
using MidaTo.Android.Managers;

namespace MidaTo.Android.Pages
{
    public abstract class BaseCancalablePage : BasePage, ICancelablePage
    {
        /// <summary>
        /// Set while a cancel attempt or its dialog is pending, so that a second TryCancel call
        /// skips the model callback.
        /// </summary>
        public bool TryCancelInProgress { get; protected set; } = false;

        protected Func<Task<Shared.Models.Results.BaseResult>> TryCancelModelCallback;
        protected Func<Task<Shared.Models.Results.BaseResult>> ForceCancelModelCallback;

        /// <summary>
        /// Resolves true when the page may be left and false when it must stay. The callback's
        /// result decides the outcome: OK gives true at once. A non-OK result with showDialog set
        /// shows its Title and Error with Yes/No. Yes force-cancels and gives true, and No gives
        /// false. A non-OK result with showDialog clear gives false at once.
        /// </summary>
        public virtual async Task<bool> TryCancel(bool showDialog = true)
        {
            // The task source lets the alert callbacks, which run later, decide the awaited
            // result.
            var tcs = new TaskCompletionSource<bool>();
            if (TryCancelModelCallback != null && !TryCancelInProgress)
            {
                TryCancelInProgress = true;
                var result = await TryCancelModelCallback();
                if (result.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    if (showDialog)
                    {
                        AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Yes"), LocalizationManager.Translate("No"),
                            async () =>
                            {
                                ProgressManager.Message(LocalizationManager.Translate("Loading"), false);
                                await ForceCancelModelCallback();
                                TryCancelInProgress = false;
                                tcs.SetResult(true);
                            },
                            () => {
                                TryCancelInProgress = false;
                                tcs.SetResult(false);
                            });
                    }
                    else
                    {
                        TryCancelInProgress = false;
                        tcs.SetResult(false);
                    }

                }
                else
                {
                    TryCancelInProgress = false;
                    tcs.SetResult(true);
                }
            }
            else
            {
                // With no callback, or with an attempt already pending, leaving is allowed and the
                // flag is cleared.
                TryCancelInProgress = false;
                tcs.SetResult(true);
            }
            return await tcs.Task;
        }

        public override async Task<bool> Backward(bool showCancelDialog = true)
        {
            return await TryCancel(showCancelDialog);
        }        

        /// <summary>
        /// Always reports true, whether or not a force callback exists.
        /// </summary>
        public virtual async Task<bool> ForceCancel()
        {
            if (ForceCancelModelCallback != null)
            {
                await ForceCancelModelCallback();
            }
            return true;
        }

        /// <summary>
        /// Unlike TryCancel, this skips the model check and always shows the fixed unsaved-changes
        /// warning. On Yes, okAction runs before ForceCancel. On No, noAction runs and the result
        /// is false.
        /// </summary>
        public async Task<bool> TryCancelWithDefaultAlertDialog(Action okAction = null, Action noAction = null)
        {
            TryCancelInProgress = true;
            var tcs = new TaskCompletionSource<bool>();
            AlertManager.Show(
                LocalizationManager.Translate("Warning"),
                LocalizationManager.Translate("RegisterNotSavedAlert"),
                LocalizationManager.Translate("Yes"),
                LocalizationManager.Translate("No"),
                async () => {
                    ProgressManager.Message(LocalizationManager.Translate("Loading"), false);
                    okAction?.Invoke();
                    await ForceCancel();
                    TryCancelInProgress = false;
                    tcs.SetResult(true);
                },
                () => {
                    noAction?.Invoke();                    
                    TryCancelInProgress = false;
                    tcs.SetResult(false);                    
                });
            return await tcs.Task;
        }

    }
}
