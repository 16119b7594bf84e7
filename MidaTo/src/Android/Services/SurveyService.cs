/*
 * Wraps a single Wootric survey SDK instance behind ISurveyService. Init must run first to create
 * the instance; until then every other method only writes a verbose log line and changes nothing.
 * AllowShowing is the call that displays the survey in the given activity, while the other methods
 * configure the instance beforehand.
 */
using System;
using MidaTo.Shared.Services;
using global::Android.Util;
using global::Android.Net;
using global::Android.App;
using MidaTo.Shared.Models;
using Newtonsoft.Json;

namespace MidaTo.Android.Services
{
    public class SurveyService : ISurveyService
    {
        Com.Wootric.Androidsdk.Wootric _wootricInstance;
        public void AllowShowing(Activity activity)
        {
            if(_wootricInstance != null)
            {
                _wootricInstance.ShowSurveyInActivity(activity);
            }
            else
            {
                LogVerbose();
            }
        }

        public void CustomizeThankYouPage()
        {
            // The thank-you object is built even when no instance exists, and in that case it is
            // simply dropped.
            var customThankYou = new Com.Wootric.Androidsdk.Objects.WootricCustomThankYou();
            customThankYou.SetLinkText("RATE OUR APP!");
            customThankYou.SetLinkUri(global::Android.Net.Uri.Parse("https://play.google.com/store/apps/details?id=no.midato&hl=en"));
            if (_wootricInstance != null)
            {
                _wootricInstance.SetCustomThankYou(customThankYou);
            }
            else
            {
                LogVerbose();
            }
        }

        public void Init(Activity activity,string clientId, string accountToken)
        {
            _wootricInstance =  Com.Wootric.Androidsdk.Wootric.Init(activity, clientId, accountToken);
        }

        public void PrepareSurvey(string lang, string userId)
        {
            if (_wootricInstance != null){
                // The user id is handed to the SDK as the end-user email.
                _wootricInstance.SetEndUserEmail(userId);
                _wootricInstance.SetLanguageCode(lang);
            }
            else
            {
                LogVerbose();
            }
        }

        public void SetSurveyUserData(SurveyUserData userData)
        {
            // A null userData also takes the else branch, so the log line reports an uninitialized
            // instance even when the instance exists.
            if (_wootricInstance != null && userData != null)
            {
                // Serializes the object to JSON and reads it back as a Dictionary<string, string>,
                // turning its top-level properties into the string-keyed map that SetProperties
                // takes.
                var jsonString = JsonConvert.SerializeObject(userData);
                var dictionary = JsonConvert.DeserializeObject<System.Collections.Generic.Dictionary<string, string>>(jsonString);
                _wootricInstance.SetProperties(dictionary);
            }
            else
            {
                LogVerbose();
            }
        }

        private void LogVerbose()
        {
            Log.Verbose("Wootric_MidaTo", "The instance has not initialized");
        }
    }
}
