/*
 * Builds a process form page from a layout and plugs it into the base page's cancel and
 * event-subscription hooks. OnCreateView inflates the layout, registers the page as its own attach
 * listener, looks up the field views and save button, then calls Initialize. Initialize runs one
 * method per field and installs cancel callbacks that report success. Reload refills the fields
 * between UnassignEvents and AssignEvents and scrolls a ScrollView root to the top. The scroll
 * offset lives in a static property that detach writes, attach reads and Erase resets.
 */
using System;
using System.Threading.Tasks;
using global::Android.OS;
using global::Android.Text;
using global::Android.Views;
using global::Android.Widget;
using AndroidX.RecyclerView.Widget;
using MidaTo.Shared.Enums;
using MidaTo.Shared.ViewModels;
using Google.Android.Material.Tabs;
using MidaTo.Android.Adapters;
using MidaTo.Android.Adapters.Recycler;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Services;
using MidaTo.Android.Pages;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.Helpers;
using String = System.String;

namespace MidaTo.Android
{
    /// <summary>
    /// Process form with the same page lifecycle as the deviation report. Its section and handler
    /// methods have empty bodies, so no field reads from or writes to any model.
    /// </summary>
    public class ProcessFormPage : BaseCancalablePage, View.IOnAttachStateChangeListener
    {
        MidaToStackTableView stackTableView;
        MidaToFieldSingleLineEditView subprojectSection;
        /// <summary>
        /// The three mail copy options use the sub-view check type while the SMS and follow-up
        /// options use the plain check view; all five raise ValueChanged with
        /// CheckedChangeEventArgs.
        /// </summary>
        MidaToFieldCheckSubView mailCopyToMeSection;
        MidaToFieldCheckSubView mailCopyToProjectManagerSection;
        MidaToFieldCheckSubView mailCopyToSubmitterSection;
        MidaToFieldCheckView sendSmsToSubmitterSection;
        MidaToFieldMultiLineEditView descriptionSection;
        MidaToFieldCheckView followedUpSection;
        MidaToButton saveButton;
        /// <summary>
        /// Being static, this offset is kept per class rather than per page instance. It is
        /// separate from DeviationReportPage.ScrollPosition because each class declares its own
        /// property. It starts at 0, the top.
        /// </summary>
        public static int ScrollPosition { get; set; } = 0;
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The layout is inflated without a parent. The attach listener saves the scroll offset
            // on detach and restores it on attach.
            var view = inflater.Inflate(Resource.Layout.page_process_form, null);

            view.AddOnAttachStateChangeListener(this);
           
            stackTableView = view.FindViewById<MidaToStackTableView>(Resource.Id.stackTableView);
            subprojectSection = view.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.subprojectSection);
            mailCopyToMeSection = view.FindViewById<MidaToFieldCheckSubView>(Resource.Id.mailCopyToMeSection);
            mailCopyToProjectManagerSection = view.FindViewById<MidaToFieldCheckSubView>(Resource.Id.mailCopyToProjectManagerSection);
            mailCopyToSubmitterSection = view.FindViewById<MidaToFieldCheckSubView>(Resource.Id.mailCopyToSubmitterSection);
            sendSmsToSubmitterSection = view.FindViewById<MidaToFieldCheckView>(Resource.Id.sendSmsToSubmitterSection);
            descriptionSection = view.FindViewById<MidaToFieldMultiLineEditView>(Resource.Id.descriptionSection);
            followedUpSection = view.FindViewById<MidaToFieldCheckView>(Resource.Id.followedUpSection);
            saveButton = view.FindViewById<MidaToButton>(Resource.Id.saveButton);

            // Initialize runs before the view is returned but subscribes no handlers; AssignEvents
            // does that, and Reload calls it after refilling.
            Initialize();

            return view;
        }
        public void OnViewAttachedToWindow(View attachedView)
        {
            // The restore is posted so it runs after layout. Scrolling earlier could be clamped to
            // the height of unmeasured content.
            attachedView.Post(() =>
                   attachedView.ScrollTo(0, ScrollPosition));
        }
        public void OnViewDetachedFromWindow(View detachedView)
        {
            // ScrollY is read at detach, so the value saved is the offset the user last left the
            // page at; the next attach of any instance of this class restores it.
            ScrollPosition = detachedView.ScrollY;
        }

        /// <summary>
        /// Reload calls this again, so everything it sets, including the two cancel callbacks, is
        /// replaced each time rather than added to.
        /// </summary>
        protected void Initialize()
        {
            SubprojectSection();
            MailCopyToMeSection();
            MailCopyToProjectManagerSection();
            MailCopyToSubmitterSection();
            SendSmsToSubmitterSection();
            DescriptionSection();
            FollowedUpSection();

            // Both cancel callbacks always report OK at once, so cancelling never waits on or
            // changes any model.
            TryCancelModelCallback = () => Task.FromResult(new BaseResult
            {
                StatusCode = System.Net.HttpStatusCode.OK
            });
            ForceCancelModelCallback = () => Task.FromResult(new BaseResult
            {
                StatusCode = System.Net.HttpStatusCode.OK
            });
        }

        /// <summary>
        /// Eight handlers are subscribed here, one per field plus the save button, and
        /// UnassignEvents removes the same eight, so the two lists must change together.
        /// </summary>
        protected override void AssignEvents()
        {
            subprojectSection.ValueChanged += SubprojectSection_ValueChanged;
            mailCopyToMeSection.ValueChanged += MailCopyToMeSection_ValueChanged;
            mailCopyToProjectManagerSection.ValueChanged += MailCopyToProjectManagerSection_ValueChanged;
            mailCopyToSubmitterSection.ValueChanged += MailCopyToSubmitterSection_ValueChanged;
            sendSmsToSubmitterSection.ValueChanged += SendSmsToSubmitterSection_ValueChanged;
            descriptionSection.ValueChanged += DescriptionSection_ValueChanged;
            followedUpSection.ValueChanged += FollowedUpSection_ValueChanged;
            saveButton.Click += SaveButton_Click;
        }

        protected override void UnassignEvents()
        {
            subprojectSection.ValueChanged -= SubprojectSection_ValueChanged;
            mailCopyToMeSection.ValueChanged -= MailCopyToMeSection_ValueChanged;
            mailCopyToProjectManagerSection.ValueChanged -= MailCopyToProjectManagerSection_ValueChanged;
            mailCopyToSubmitterSection.ValueChanged -= MailCopyToSubmitterSection_ValueChanged;
            sendSmsToSubmitterSection.ValueChanged -= SendSmsToSubmitterSection_ValueChanged;
            descriptionSection.ValueChanged -= DescriptionSection_ValueChanged;
            followedUpSection.ValueChanged -= FollowedUpSection_ValueChanged;
            saveButton.Click -= SaveButton_Click;
        }

        /// <summary>
        /// Handlers are removed while Initialize runs so that refilling the fields raises no
        /// value-change events. The page then scrolls to the top and handlers are subscribed again.
        /// </summary>
        public void Reload()
        {
            // Removing first keeps subscriptions balanced, because AssignEvents at the end adds
            // every handler again.
            UnassignEvents();
            Initialize();

            // When the root view is not a ScrollView the scroll step is skipped, but the handlers
            // are still reattached below.
            if (View is ScrollView scrollView)
                scrollView.Post(() => scrollView.SmoothScrollTo(0, 0));

            AssignEvents();
        }


        private void SubprojectSection()
        {
        }

        private void MailCopyToMeSection()
        {
        }

        private void MailCopyToProjectManagerSection()
        {
        }

        private void MailCopyToSubmitterSection()
        {
        }

        private void SendSmsToSubmitterSection()
        {
        }

        private void DescriptionSection()
        {
        }

        private void FollowedUpSection()
        {
        }

        private void SubprojectSection_ValueChanged(object sender, TextChangedEventArgs e)
        {
        }

        private void MailCopyToMeSection_ValueChanged(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
        }

        private void MailCopyToProjectManagerSection_ValueChanged(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
        }

        private void MailCopyToSubmitterSection_ValueChanged(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
        }

        private void SendSmsToSubmitterSection_ValueChanged(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
        }

        private void DescriptionSection_ValueChanged(object sender, TextChangedEventArgs e)
        {
        }

        private void FollowedUpSection_ValueChanged(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
        }

        /// <summary>
        /// Subscribed to saveButton.Click in AssignEvents; as an async void handler its caller
        /// cannot await it.
        /// </summary>
        protected async void SaveButton_Click(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Resets the static scroll offset that is shared by every instance of this page.
        /// </summary>
        public static void Erase()
        {
            // The next OnViewAttachedToWindow then posts ScrollTo(0, 0), so a page attached
            // afterwards opens at the top.
            ScrollPosition = 0;
        }
    }
}
