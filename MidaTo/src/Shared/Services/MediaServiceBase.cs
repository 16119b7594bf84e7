/*
 * Keeps the user's avatar icon as bytes and announces each assignment through
 * UserAvatarIconChanged. Callers either pass bytes, which go through the subclass's optimizer at
 * once, or pass nothing, which clears the icon and starts a background download of the picture URL
 * from the saved user settings. Downloaded bytes are optimized and stored back on the view models'
 * synchronization context, and an exception from the optimizer or the download leaves the icon
 * null.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Shared.Services
{
    public abstract class MediaServiceBase
    {
        private byte[] userAvatarIcon;
        public event EventHandler<byte[]> UserAvatarIconChanged;
        /// <summary>
        /// Static, so one lock object is shared by every instance and subclass.
        /// </summary>
        protected static readonly object locker = new object();

        protected abstract byte[] UserAvatarIconOptimizer(byte[] bytes);
        public byte[] UserAvatarIcon
        {
            get => userAvatarIcon;
            // Every assignment raises the change event, even when the value is unchanged or null.
            protected set
            {
                userAvatarIcon = value;
                OnUserAvatarIconChanged(userAvatarIcon);
            }
        }

        /// <summary>
        /// Init is virtual and runs here, before any subclass constructor body, so overrides cannot
        /// rely on fields that constructor sets.
        /// </summary>
        public MediaServiceBase()
        {
            Init();
        }

        protected virtual void Init()
        {

        }

        public void DownloadUserAvatarIcon(byte[] bytes = null)
        {
            if (bytes != null)
            {                
                try
                {
                    UserAvatarIcon = UserAvatarIconOptimizer(bytes);
                }
                catch
                {
                    UserAvatarIcon = null;
                }
            }
            else
            {
                // The icon is cleared first so listeners see no stale image while the download
                // runs; the task is not awaited and the method returns at once.
                UserAvatarIcon = null;

                Task.Run(async () =>
                {
                    bytes = await DownloadImageAsync(bytes);
                });
            }
        }

        protected virtual async Task<byte[]> DownloadImageAsync(byte[] bytes)
        {
            Models.UserObject.UserObject userObjectLocal = Settings.Instance.UserObject;
            // With no user or an empty picture URL nothing is downloaded and the icon stays as it
            // is.
            if (userObjectLocal != null && userObjectLocal.User != null)
            {
                string imageUrl = userObjectLocal.User.PictureUrl;
                if (!string.IsNullOrEmpty(imageUrl))
                {
                    HttpClient client = new HttpClient();
                    try
                    {
                        bytes = await ViewModelBase.DataManager.GetBytes(imageUrl);
                        ViewModelBase.SynchronizationContext.Post((o) =>
                        {
                            try
                            {
                                UserAvatarIcon = UserAvatarIconOptimizer(bytes);
                            }
                            catch
                            {
                                UserAvatarIcon = null;
                            }
                        }, null);

                    }
                    catch (Exception ex)
                    {
                        // On a failed download the icon is cleared on the UI synchronization
                        // context.
                        ViewModelBase.SynchronizationContext.Post((o) =>
                        {
                            UserAvatarIcon = null;
                        }, null);
                    }
                }
            }

            return bytes;
        }

        protected virtual void OnUserAvatarIconChanged(byte[] e)
        {
            UserAvatarIconChanged?.Invoke(this, e);
        }

        public virtual async Task<byte[]> GetBytesAsync(string url, string[] text = null)
        {
            return null;
        }

        public virtual bool DeleteImageFile(string url)
        {
            throw new NotImplementedException();
        }
    }
}
