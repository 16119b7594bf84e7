/*
 * Page where the user sets a new password for the profile held by ProfileViewModel. The save
 * handler copies both entered fields into that profile and awaits SaveProfileAsync. It then shows
 * the first failed result as an alert, or returns to the previous page when none failed. A
 * progress message covers the save and is ended on both outcomes.
 */
using System;
using global::Android.Content;
using global::Android.Content.PM;
using global::Android.Graphics;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Text;
using global::Android.Views;
using global::Android.Widget;
using ZXing;
using ZXing.Mobile;
using global::Android.Views.InputMethods;
using MidaTo.Shared.ViewModels;
using MidaTo.Shared.Models;
using Java.Util;
using global::Android.Views.Animations;
using System.Net;
using MidaTo.Android.Controls;
using MidaTo.Android.Managers;

namespace MidaTo.Android.Pages
{
    public class SetNewPasswordPage : BasePage, global::Android.Views.View.IOnAttachStateChangeListener
    {
        private ScrollView content;

        private MidaToTextView messageTextView;
        private MidaToEditText newPasswordEditText;
        private MidaToEditText confirmPasswordEditText;
        private MidaToButton saveButton;

        private ProfileViewModel ViewModel => ProfileViewModel.Instance;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.SetNewPasswordLayout, null);
            view.AddOnAttachStateChangeListener(this);

            content = view.FindViewById<ScrollView>(Resource.Id.content);

            messageTextView = view.FindViewById<MidaToTextView>(Resource.Id.messageTextView);
            newPasswordEditText = view.FindViewById<MidaToEditText>(Resource.Id.newPasswordEditText);
            // The input flags mask the text as a password and turn off keyboard suggestions for
            // both fields.
            newPasswordEditText.InputType = InputTypes.ClassText | InputTypes.TextVariationPassword | InputTypes.TextFlagNoSuggestions;
            confirmPasswordEditText = view.FindViewById<MidaToEditText>(Resource.Id.confirmPasswordEditText);
            confirmPasswordEditText.InputType = InputTypes.ClassText | InputTypes.TextVariationPassword | InputTypes.TextFlagNoSuggestions;
            saveButton = view.FindViewById<MidaToButton>(Resource.Id.saveButton);

            Initialize();
            return view;
        }

        private void Initialize()
        {            
            MessageTextViewInit();
            NewPasswordEditTextInit();
            ConfirmPasswordEditTextInit();
            SaveButtonInit();
        }

        protected override void AssignEvents()
        {
            saveButton.Click += this.SaveButton_Click;
        }

        protected override void UnassignEvents()
        {
            saveButton.Click -= this.SaveButton_Click;
        }        

        /// <summary>
        /// The entered texts are copied only when a profile exists, but the save is called either
        /// way. Each result is checked in order and the first non-OK one stops the loop. An empty
        /// result list counts as success.
        /// </summary>
        protected async void SaveButton_Click(object sender, EventArgs e)
        {
            ProgressManager.Message(LocalizationManager.Translate("Saving"), false);

            var profile = ViewModel.UserProfile;
            if (profile != null)
            {
                profile.NewPassword = this.newPasswordEditText.Text;
                profile.ConfirmNewPassword = this.confirmPasswordEditText.Text;
            }

            var results = await ViewModel.SaveProfileAsync();
            foreach (var result in results)
            {
                if (result.StatusCode != HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null);
                    return;
                }
            }

            ProgressManager.End();
            // False is passed as the showCancelDialog argument, the same name the Backward
            // override in BaseCancalablePage uses.
            NavigationManager.Backward(false);
        }

        #region global::Android.Views.View.IOnAttachStateChangeListener implementation

        public void OnViewAttachedToWindow(global::Android.Views.View attachedView)
        {
        }

        public void OnViewDetachedFromWindow(global::Android.Views.View detachedView)
        {
        }

        #endregion

        #region Individual control init

        private void MessageTextViewInit()
        {            
        }

        private void NewPasswordEditTextInit()
        {
        }

        private void ConfirmPasswordEditTextInit()
        {
        }

        private void SaveButtonInit()
        {
        }

        #endregion
    }    
}
