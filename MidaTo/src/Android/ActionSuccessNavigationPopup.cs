/*
 * Builds a full-screen popup that lists button titles and reports which one the user picked.
 * Callers set Title, add titles with AddButton, assign ItemClickedCallback and then call the
 * parameterless ShowAsDropDown. That method turns the collected titles into an adapter and anchors
 * the popup to MainPage.MenuView. A tap on a button or on the surrounding layout waits 200 ms,
 * passes a zero-based index to the callback, then dismisses the popup.
 */
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Graphics.Drawables;
using global::Android.Runtime;
using global::Android.Views;
using global::Android.Widget;
using global::Android.Util;
using global::Android.Text;

using System;
using System.Collections.Generic;

using MidaTo.Android.Adapters;
using MidaTo.Shared.ViewModels;
using MidaTo.Shared.Models;
using MidaTo.Shared;
using MidaTo.Shared.Models.Orders;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Results.Orders;
using MidaTo.Shared.Enums;
using MidaTo.Android.Adapters.Recycler;
using MidaTo.Android.Pages;

using XamSvg;
using MidaTo.Shared.Helpers;
using global::Android.Animation;
using global::Android.Graphics.Drawables.Shapes;
using static System.Net.Mime.MediaTypeNames;
using System.Net.Http;
using Newtonsoft.Json;
using MidaTo.Shared.Services;
using MidaTo.Android;
using static global::Android.Widget.ArrayAdapter;

namespace MidaTo.Android
{
    public class ActionSuccessNavigationPopup : PopupWindow
    {
        /// <summary>
        /// Receives the zero-based position of the chosen button. A tap outside the buttons passes
        /// the last position instead.
        /// </summary>
        public Action<int> ItemClickedCallback;

        private MidaToTextView titleTextView;
        private MidaToMultiItemSimpleView buttonsSection;
        protected LayoutInflater inflater;
        protected Context context;
        /// <summary>
        /// Titles in the order AddButton received them, so the index of a title here is the index
        /// the callback reports. The list is read only when ShowAsDropDown builds the adapter.
        /// </summary>
        protected List<string> source;

        public string Title
        {
            get => titleTextView.Text;
            set => titleTextView.Text = value;
        }

        public ActionSuccessNavigationPopup(Context context) : base(context)
        {
            source = new List<string>();
            this.context = context;
            // The popup covers the whole window, so a tap anywhere outside the buttons lands on
            // the root view and reaches View_Click.
            Width = ViewGroup.LayoutParams.MatchParent; 
            Height = ViewGroup.LayoutParams.MatchParent;
            SetBackgroundDrawable(new BitmapDrawable());
            Focusable = true;
            SoftInputMode = SoftInput.AdjustNothing;
            OutsideTouchable = true;
            AnimationStyle = 0;

            inflater = LayoutInflater.FromContext(context);
            // Inflated with no parent; the size comes from the popup's own Width and Height set
            // above.
            var view = inflater.Inflate(Resource.Layout.PopupOrderActionLayout, null);

            titleTextView = view.FindViewById<MidaToTextView>(Resource.Id.titleTextView);
            buttonsSection = view.FindViewById<MidaToMultiItemSimpleView>(Resource.Id.buttonsSection);
            view.Click += View_Click;
            ContentView = view;
            ContentView.SetLayerType(LayerType.Hardware, null);
            AnimationStyle = Resource.Style.BottomActionAnimation;
        }

        public void AddButton(string title)
        {
            source.Add(title);
        }

        /// <summary>
        /// A background tap counts as choosing the last button: with three titles the callback gets
        /// 2. The 200 ms delay runs before the callback, and Dismiss follows it.
        /// </summary>
        protected void View_Click(object sender, EventArgs e)
        {
            ContentView?.PostDelayed(new Action(() =>
            {
                this.ItemClickedCallback?.Invoke(buttonsSection.Adapter.Count - 1);
                Dismiss();
            }), 200);
        }

        protected void ButtonsSection_ItemClicked(object sender, int position)
        {
            ContentView?.PostDelayed(new Action(() =>
            {
                this.ItemClickedCallback?.Invoke(position);
                Dismiss();
                
            }), 200);
        }

        /// <summary>
        /// Builds a new adapter from the titles collected so far on each call, so a title added
        /// after this call shows only when the method is called again. The popup is anchored under
        /// MainPage.MenuView with zero offsets through the base PopupWindow overload.
        /// </summary>
        public void ShowAsDropDown()
        {
            var buttonsAdapter = new ActionSuccessNavigationPopupAdapter(context, source);

            buttonsAdapter.ItemClicked += ButtonsSection_ItemClicked;
            buttonsSection.Adapter = buttonsAdapter;
            ShowAsDropDown(MainPage.MenuView, 0, 0);
        }
    }
}
