/*
 * Manages one feedback form as a lazily created singleton. GetInitializeAsync checks the network,
 * loads the profile, and then fills a FeedBack record with app, device, company and user details.
 * SendFeedbackAsync submits that record and starts a new one when the send succeeds. Loading is
 * raised while either async path runs. GetInitializeAsync has to complete successfully before
 * sending, because only CreateNew sets currentItem.
 */
using System;
using MidaTo.Shared.Models.Feedback;
using System.Net;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Internals;
using System.Threading.Tasks;

namespace MidaTo.Shared.ViewModels
{
    public class FeedbackViewModel : PushListenerViewModel
    {
        private static FeedbackViewModel instance;
        public static FeedbackViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    // Double-checked locking: the second null test inside the lock stops two
                    // threads that both saw null from each creating an instance.
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new FeedbackViewModel();
                        }
                    }
                }
                return instance;
            }
        }

        private FeedbackViewModel() { }

        private FeedBack currentItem;
        public FeedBack CurrentItem
        {
            get => currentItem;
            private set => SetProperty(ref currentItem, value);
        }

        public async Task<BaseResult> GetInitializeAsync()
        {
            Loading = true;
            var result = new BaseResult();
            // With no connection this returns GatewayTimeout before the profile loads or a record
            // is made, so CurrentItem keeps its earlier value.
            if (await NetMon.CheckInternetWithPulse() == false)
            {
                result.StatusCode = HttpStatusCode.GatewayTimeout;
                result.Title = StringService.Error;
                result.Error = StringService.NoInternet;
                Loading = false;
                return result;
            }
            // The profile has to load first because CreateNew reads Email and Language from
            // UserProfile.
            await ProfileViewModel.Instance.GetInitializeAsync(false);
            result.StatusCode = HttpStatusCode.OK;
            CreateNew();
            Loading = false;
            return result;
        }

        private void CreateNew()
        {
            CurrentItem = new FeedBack()
            {
                AppVersion = SystemInfo.ApplicationVersion,
                CompanyName = Settings.Instance.UserObject.Company.Name,
                Email = ProfileViewModel.Instance.UserProfile.Email,
                Language = ProfileViewModel.Instance.UserProfile.Language,
                Platform = DevicePlatform.PlatformName,
                Version = SystemInfo.SystemVersion,
                Username = Settings.Instance.UserObject.User.Username,
                Role = Settings.Instance.UserObject.User.Role,
                SubmissionTime = DateTime.Now,
                Comment = string.Empty
            };
        }

        public override void Clear() { }
        public override void Refresh() { }
        public override void ResetIntermidiateViewState() { }

        public async Task<BaseResult> SendFeedbackAsync()
        {
            var result = new BaseResult();
            // IsNullOrWhiteSpace already covers null and empty, so a comment like "   " is
            // rejected with NotAcceptable before Loading is set.
            if (string.IsNullOrEmpty(currentItem.Comment) || string.IsNullOrWhiteSpace(currentItem.Comment))
            {
                result.StatusCode = HttpStatusCode.NotAcceptable;
                result.Title = StringService.Error;
                result.Error = string.Format(StringService.CannotBeEmpty, StringService.Feedback);
                return result;
            }
            Loading = true;
            result = await dManager.SendFeedbackAsync(currentItem);
            // The record is replaced only on OK; after a failed send the typed comment is kept for
            // a retry.
            if (result.StatusCode == HttpStatusCode.OK)
            {
                CreateNew();
            }
            Loading = false;
            return result;
        }

        /// <summary>
        /// Static lock shared by all threads that reach the Instance getter.
        /// </summary>
        private static object syncRoot = new object();
    }
}
