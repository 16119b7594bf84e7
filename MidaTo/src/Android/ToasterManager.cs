/*
 * Shows a popup message that drops down from an anchor view, with its layout chosen per message
 * type. Initialize must be called with an anchor before any Show, which otherwise throws. Every
 * Show overload shares the one static popup and callback. Each swaps in freshly inflated content,
 * stores the callback, shows the popup and may schedule a delayed dismissal, and tapping the
 * content also dismisses it. Dismissal runs the stored callback once and clears it, so only the
 * callback from the latest Show runs.
 */
using System;
using System.Collections.Generic;
using global::Android.App;
using global::Android.Graphics;
using global::Android.Graphics.Drawables;
using global::Android.Views;
using global::Android.Widget;

namespace MidaTo.Android
{
	public static class ToasterManager
	{
		private static PopupWindow popup;
        private static Action callback;
        private static View anchorView;

        /// <summary>
        /// Calling again replaces the popup and the anchor, and subscribes the dismiss handler on
        /// the new popup.
        /// </summary>
        public static void Initialize(View view)
        {
            anchorView = view;
			popup = new PopupWindow();
			popup.Width = ViewGroup.LayoutParams.MatchParent;
			popup.Height = ViewGroup.LayoutParams.MatchParent;
			popup.SetBackgroundDrawable(new BitmapDrawable());
			popup.Focusable = true;
			popup.OutsideTouchable = true;
			popup.AnimationStyle = 0;
		    popup.AnimationStyle = Resource.Drawable.anim_slide_top;


			popup.DismissEvent += Popup_DismissEvent;
		}

        /// <summary>
        /// None, and any type other than Successful and Alarm, uses the information layout. The
        /// message goes into the layoutToasterTxtHeader view, and the header into the
        /// layoutToasterTxtSubHeader view when the layout has one. A dismissDelay of zero or less
        /// keeps the popup up until it is tapped.
        /// </summary>
        public static void Show(ToasterType type, string message = null, Action callback = null, int dismissDelay = 2000, string header = null)
		{
		    if (popup == null)
		    {
		        throw new Exception("Please call Initialize method first.");
		    }


		    // Overwrites any callback from an earlier Show that has not yet been dismissed.
		    ToasterManager.callback = callback;

		    LayoutInflater inflater = LayoutInflater.FromContext(Application.Context);
		    View v = null;

		    switch (type)
		    {
		        case ToasterType.Successful:
		            v = inflater.Inflate(Resource.Layout.view_toaster_successful_type, null);
		            break;
		        case ToasterType.Alarm:
		            v = inflater.Inflate(Resource.Layout.view_toaster_alarm_type, null);
		            break;
                default:
		            v = inflater.Inflate(Resource.Layout.view_toaster_information_type, null);
                    break;
		    }

			// For None only the layoutBgProgress child dismisses on tap, so taps elsewhere in the
			// content do nothing.
			if (type != ToasterType.None)
			{
                v.Click += (sender, e) => { popup.Dismiss(); };
			}
			else
			{
				var bgCheckProgress = v.FindViewById<FrameLayout>(Resource.Id.layoutBgProgress);
				bgCheckProgress.Click += (sender, e) => { popup.Dismiss(); };
			}

		    if (!string.IsNullOrEmpty(message))
		    {
                var tvDescription = v.FindViewById<MidaToTextView>(Resource.Id.layoutToasterTxtHeader);
                tvDescription.Text = message;
		    }

		    if (!string.IsNullOrEmpty(header))
		    {
		        var tvHeader = v.FindViewById<MidaToTextView>(Resource.Id.layoutToasterTxtSubHeader);

		        if (tvHeader != null)
		        {
                    tvHeader.Text = header;
                }

                
		    }

			popup.ContentView = v;
			popup.ContentView.SetLayerType(LayerType.Hardware, null);
			popup.ShowAsDropDown(anchorView, 0, 0);

			// The delayed check skips dismissal when the view's Java peer is gone or the view is
			// no longer shown, for example after a later Show replaced the content, so an old
			// timer cannot close a newer toast.
			if (dismissDelay > 0)
			{
				v?.PostDelayed(() =>
				{
					if (v.Handle != IntPtr.Zero && v.IsShown)
						popup.Dismiss();
				}, dismissDelay);
			}
		}


      
        /// <summary>
        /// Without additions it shows the success layout and closes after 2 seconds. With additions
        /// it shows the two-line alarm layout, adds one small text row per entry and stays up until
        /// tapped. There is no header parameter.
        /// </summary>
        public  static void Show( string message = null, Action callback = null,List<string> additions =null)
        {
            if (popup == null)
            {
                throw new Exception("Please call Initialize method first.");
            }


   
            ToasterManager.callback = callback;

            LayoutInflater inflater = LayoutInflater.FromContext(Application.Context);
            View v = null;


            // The type is chosen only by whether additions is null.
            switch (additions ==null ? ToasterType.Successful : ToasterType.Alarm)
            {
                case ToasterType.Successful:
                    v = inflater.Inflate(Resource.Layout.view_toaster_successful_type, null);
                    v.Click += (sender, e) => { popup.Dismiss(); };
                    break;
                case ToasterType.Alarm:
                    if (additions != null)
                    {
                        v = inflater.Inflate(Resource.Layout.view_toaster_alarm_type_two_lines, null);
                        var contentLinearLayout = v.FindViewById<LinearLayout>(Resource.Id.layoutContent);
                        var lineCount = additions.Count;
                        for (int i = 0; i < lineCount; i++)
                        {
                            var addedHeaderTextView = (MidaToTextView)inflater.Inflate(Resource.Layout.view_toaster_alarm_successful_small_header, null);
                            addedHeaderTextView.Text = additions[i];
                            contentLinearLayout.AddView(addedHeaderTextView);

                        }
                    }
                    else
                    {
                        v = inflater.Inflate(Resource.Layout.view_toaster_alarm_type, null);
                    }
                    v.Click += (sender, e) => { popup.Dismiss(); };
                    break;
           
            }

          

            if (!string.IsNullOrEmpty(message))
            {
                var tvDescription = v.FindViewById<MidaToTextView>(Resource.Id.layoutToasterTxtHeader);
                tvDescription.Text = message;
            }

            

            popup.ContentView = v;
            popup.ContentView.SetLayerType(LayerType.Hardware, null);
            popup.ShowAsDropDown(anchorView, 0, 0);


            if (additions == null)
            {
              
                v?.PostDelayed(() =>
                {
                    if (v.Handle != IntPtr.Zero && v.IsShown)
                        popup.Dismiss();
                }, 2 * 1000);
             
            }
        }



        /// <summary>
        /// Same as the type-based Show, except that the popup drops down from viewToShow, falling
        /// back to the Initialize anchor when viewToShow is null.
        /// </summary>
        public static void Show(View viewToShow,ToasterType type, string message = null, Action callback = null, int dismissDelay = 2000, string header = null)
        {
            if (popup == null)
            {
                throw new Exception("Please call Initialize method first.");
            }


            ToasterManager.callback = callback;

            LayoutInflater inflater = LayoutInflater.FromContext(Application.Context);
            View v = null;

            switch (type)
            {
                case ToasterType.Successful:
                    v = inflater.Inflate(Resource.Layout.view_toaster_successful_type, null);
                    break;
                case ToasterType.Alarm:
                    v = inflater.Inflate(Resource.Layout.view_toaster_alarm_type, null);
                    break;
                default:
                    v = inflater.Inflate(Resource.Layout.view_toaster_information_type, null);
                    break;
            }

            if (type != ToasterType.None)
            {
                v.Click += (sender, e) => { popup.Dismiss(); };
            }
            else
            {
                var bgCheckProgress = v.FindViewById<FrameLayout>(Resource.Id.layoutBgProgress);
                bgCheckProgress.Click += (sender, e) => { popup.Dismiss(); };
            }

            if (!string.IsNullOrEmpty(message))
            {
                var tvDescription = v.FindViewById<MidaToTextView>(Resource.Id.layoutToasterTxtHeader);
                tvDescription.Text = message;
            }

            if (!string.IsNullOrEmpty(header))
            {
                var tvHeader = v.FindViewById<MidaToTextView>(Resource.Id.layoutToasterTxtSubHeader);

                if (tvHeader != null)
                {
                    tvHeader.Text = header;
                }
            }

            popup.ContentView = v;
            popup.ContentView.SetLayerType(LayerType.Hardware,null);


            popup.ShowAsDropDown(viewToShow ??anchorView, 0, 0);

            if (dismissDelay > 0)
            {
                v?.PostDelayed(() =>
                {
                    if (v.Handle != IntPtr.Zero && v.IsShown)
                        popup.Dismiss();
                }, dismissDelay);
            }
        }



        /// <summary>
        /// Clearing after the call makes each stored callback run at most once.
        /// </summary>
        static void Popup_DismissEvent(object sender, EventArgs e)
		{
			if (callback != null)
			{
				callback();
				callback = null;
			}
		}
	}
}
