/*
 * Ad screen shown before login, localised by the device language. OnCreate asks
 * LocalizationManager for the ad URLs and a possibly adjusted language code. It builds a culture
 * from the matching locale and labels the login button from it. Initialize loads language-specific
 * drawables into the two image views. Taps on the logo or either image open URLs in another app,
 * while the login button or back press marks the ad as seen and closes the screen.
 */
using System;
using System.Globalization;
using XamSvg;
using global::Android.App;
using global::Android.Content;
using global::Android.Net;
using global::Android.Widget;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Views;
using Bumptech.Glide;
using Bumptech.Glide.Load.Resource.Drawable;
using Bumptech.Glide.Request;
using Bumptech.Glide.Request.Target;
using MidaTo.Shared;

namespace MidaTo.Android.Pages
{
    [Activity(Label = "PreLoginAdActivity")]
    public class PreLoginAdActivity : Activity
    {
        private CultureInfo culture;
        private MidaToButton loginButton;
        private SvgImageView logoSvgImageView;
        private ImageView sdImageView;
        private ImageView demoImageView;
        private string sdUrl;
        private string demoUrl;
        private string twoLettersLang;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            var androidLocale = Java.Util.Locale.Default;            
            this.twoLettersLang = androidLocale.Language.ToLower();
            // Passed by ref, so the language code may be replaced before it is used to pick the
            // locale below.
            LocalizationManager.GetAdUrls(ref twoLettersLang, out sdUrl, out demoUrl);
            base.OnCreate(savedInstanceState);

            if (!DeviceManager.IsTablet)
            {
                RequestedOrientation = global::Android.Content.PM.ScreenOrientation.Portrait;
            }

            SetContentView(Resource.Layout.PreLoginAdLayout);

            LocalizationManager.TryGetLocale(twoLettersLang, out string locale);
            // The culture drives both the button text and the drawable names chosen in Initialize.
            culture = CultureInfo.CreateSpecificCulture(locale);

            loginButton = FindViewById<MidaToButton>(Resource.Id.loginButton);
            // Looked up in the culture found above, so the label follows the ad language rather
            // than the app's current UI language.
            loginButton.Text = Language.ResourceManager.GetString("LogIn", culture).ToUpper();
            logoSvgImageView = FindViewById<SvgImageView>(Resource.Id.svgImageView);
            sdImageView = FindViewById<ImageView>(Resource.Id.sdImageView);
            demoImageView = FindViewById<ImageView>(Resource.Id.demoImageView);
            
            Initialize();
            AssignEvents();
        }

        private void Initialize()
        {
            
            // Drawables are looked up by name, e.g. "midato_" plus the two-letter language of
            // the culture; GetIdentifier returns 0 when no such drawable exists in the package.
            int resId = this.Resources.GetIdentifier("midato_" + culture.TwoLetterISOLanguageName, "drawable", "no.midato");
            int demoResId = this.Resources.GetIdentifier("demo_" + culture.TwoLetterISOLanguageName, "drawable", "no.midato");

            // On phones, FitCenter scales each image to fill the view while keeping its aspect
            // ratio. On tablets, CenterInside only shrinks images that are too large and never
            // enlarges them.
            if (!DeviceManager.IsTablet)
            {
                Glide
                    .With(this)
                    .Load(resId)
                    .Apply(RequestOptions.FitCenterTransform())
                    .Into(sdImageView);

                Glide
                    .With(this)
                    .Load(demoResId)
                    .Apply(RequestOptions.FitCenterTransform())
                    .Into(demoImageView);
            }
            else
            {

                Glide
                    .With(this)
                    .Load(resId)
                    .Apply(RequestOptions.CenterInsideTransform())
                    .Into(sdImageView);

                Glide
                    .With(this)
                    .Load(demoResId)
                    .Apply(RequestOptions.CenterInsideTransform())
                    .Into(demoImageView);
            }            
        }        

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Handlers are removed after the base call, mirroring AssignEvents.
            UnAssignEvents();
        }

        private void AssignEvents()
        {
            loginButton.Click += LoginButton_Click;
            logoSvgImageView.Click += LogoSvgImageView_Click;
            sdImageView.Click += this.SdImageView_Click;
            demoImageView.Click += this.DemoImageView_Click;
        }

        private void UnAssignEvents()
        {
            loginButton.Click -= LoginButton_Click;
            logoSvgImageView.Click -= LogoSvgImageView_Click;
            sdImageView.Click -= this.SdImageView_Click;
            demoImageView.Click -= this.DemoImageView_Click;
        }

        public override void OnBackPressed()
        {
            base.OnBackPressed();
            CloseAd();
        }
        /// <summary>
        /// Marks the ad as seen in shared settings, then closes this activity.
        /// </summary>
        private void CloseAd()
        {
            Shared.Settings.Instance.BeenThereSawThat = true;
            Finish();
        }

        private void LoginButton_Click(object sender, EventArgs e)
        {
            CloseAd();
        }

        private void LogoSvgImageView_Click(object sender, EventArgs e)
        {
            OpenUrl(sdUrl);
        }

        private void SdImageView_Click(object sender, EventArgs e)
        {
            OpenUrl(sdUrl);
        }

        /// <summary>
        /// Opens the ad URL with the demo part appended, e.g. a base address plus a path segment.
        /// </summary>
        private void DemoImageView_Click(object sender, EventArgs e)
        {
            OpenUrl(sdUrl + demoUrl);
        }

        /// <summary>
        /// Sends an ACTION_VIEW intent, so whichever installed app handles the URI opens it.
        /// </summary>
        private void OpenUrl(string url)
        {
            var uri = global::Android.Net.Uri.Parse(url);
            var intent = new Intent(Intent.ActionView);
            intent.SetData(uri);
            StartActivity(intent);
        }
    }
}
