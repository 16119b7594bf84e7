/*
 * Provides the shared base for text-based guide slides: subclasses inflate a layout, call
 * InjectViews to bind and blank its title, message and button views, then fill them with
 * translated text. Every slide reads the one shared guide view model through ViewModel.
 */
using Android;
using AndroidX.Fragment.App;
using global::Android.OS;
using global::Android.Widget;
using global::Android.Views;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Results;

namespace MidaTo.Android
{
    public class BaseSlide :  Fragment
    {
        protected MidaTo.Shared.ViewModels.UserGuideViewModel ViewModel
        {
            get
            {
                // Returns the shared Instance, so values one slide sets are seen by the page and
                // by every other slide.
                return MidaTo.Shared.ViewModels.UserGuideViewModel.Instance;
            }
        }

        protected MidaToTextView _titleTextView;
        protected MidaToTextView _message1TextView;
        protected MidaToTextView _message2TextView;
        protected MidaToTextView _message3TextView;
        protected MidaToButton _okButton;


        public void InjectViews(View view)
        {
            _titleTextView = view.FindViewById<MidaToTextView>(Resource.Id.titleTextView);
            _message1TextView = view.FindViewById<MidaToTextView>(Resource.Id.message1TextView);
            _message2TextView = view.FindViewById<MidaToTextView>(Resource.Id.message2TextView);
            _message3TextView = view.FindViewById<MidaToTextView>(Resource.Id.message3TextView);
            _okButton = view.FindViewById<MidaToButton>(Resource.Id.okButton);

            // Each view is null-checked because a layout may lack some ids; subclasses that set
            // text afterwards without checks need those ids present in their layouts.
            if(_titleTextView!=null)
                _titleTextView.Text = "";
            if (_message1TextView != null)
                _message1TextView.Text = "";
            if (_message2TextView != null)
                _message2TextView.Text = "";
            if (_message3TextView != null)
                _message3TextView.Text = "";
            if (_okButton != null)
                _okButton.Text = "";
        }


    }
}
