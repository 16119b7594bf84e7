/*
 * Survey service for Android activities: it is set up with a client id and account token, then
 * given user data, a language with a user id, and a thank-you page setup.
 */
using global::Android.App;
using MidaTo.Shared.Models;

namespace MidaTo.Shared.Services
{
    public interface ISurveyService
    {
        void Init(Activity activity, string clientId, string accountToken);
        void AllowShowing(Activity activity);
        void SetSurveyUserData(SurveyUserData userData);
        void PrepareSurvey(string lang, string userId);
        void CustomizeThankYouPage();
    }
}
