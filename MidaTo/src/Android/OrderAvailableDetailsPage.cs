/*
 * Shows the details of an available order, read from the shared OrdersViewModel's CurrentItem, and
 * lets the user accept it. OnCreateView inflates the layout, looks up every section view and then
 * calls Initialize, which fills each section from CurrentItem, hides the sections the order flags
 * out, and disables most of them so they only display values. Row and button handlers either load
 * hours or goods through the view model before navigating, open the documents link in a browser,
 * or move to the GPS and gallery pages. The scroll offset lives in a static property that is saved
 * on detach and restored on attach, and Erase resets it. Accepting calls the server and, on
 * success, shows a popup that offers where to go next.
 */
using MidaTo.Shared;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Orders;
using MidaTo.Shared.ViewModels;
using System;
using global::Android.Views;
using global::Android.OS;
using global::Android.Runtime;
using MidaTo.Android.Adapters.Recycler;
using global::Android.Text;
using global::Android.Content;
using global::Android.Net;
using global::Android.Util;
using MidaTo.Shared.Helpers;
using MidaTo.Android.Managers;

namespace MidaTo.Android
{
    /// <summary>
    /// Registers itself as the attach-state listener of its own root view, which is how the scroll
    /// offset is saved and restored.
    /// </summary>
    public class OrderAvailableDetailsPage : BasePage, View.IOnAttachStateChangeListener
    {
        private MidaToTextView headerTextView;
        private MidaToFieldSelectView orderNumberSection;
        private MidaToFieldMultiLineEditView commentSection;
        private MidaToFieldSelectView dateSection;
        private MidaToFieldSelectView customerSection;
        private MidaToFieldSingleLineEditView contactPersonSection;
        private MidaToFieldSelectView completedBeforeSection;
        private MidaToFieldSingleLineEditView externalReferenceSection;
        private MidaToFieldSelectWithArrowView hoursSection;
        private MidaToFieldSelectWithArrowView goodsSection;
        private MidaToFieldLinkToDocumentsEditView linkToDocumentsSection;
        private MidaToFieldPositionView positionSection;
        private MidaToFieldSingleLineEditView positionDetailsSection;
        private MidaToFieldSelectView photosSection;
        private MidaToButton acceptButton;

        /// <summary>
        /// Static, so the value is shared by every instance of this page and survives the page
        /// being recreated. It is written on detach, applied on attach, and set back to 0 by Erase.
        /// </summary>
        public static int ScrollPosition { get; set; }

        /// <summary>
        /// Every section method and handler reads CurrentItem through this singleton, so the order
        /// must already be set on the view model before the page is created.
        /// </summary>
        public OrdersViewModel ViewModel => OrdersViewModel.Instance;
        public Order CurrentItem => ViewModel.CurrentItem;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The root view gets this page as its attach-state listener before the sections are
            // looked up.
            var view = inflater.Inflate(Resource.Layout.OrderAvailableDetailsPageContent, null);
            view.AddOnAttachStateChangeListener(this);

            headerTextView = view.FindViewById<MidaToTextView>(Resource.Id.HeaderTextView);
            orderNumberSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.OrderNumberSection);
            commentSection = view.FindViewById<MidaToFieldMultiLineEditView>(Resource.Id.CommentSection);
            dateSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.DateSection);
            customerSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.CustomerSection);
            contactPersonSection = view.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.ContactPersonSection);
            completedBeforeSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.CompletedBeforeSection);
            externalReferenceSection = view.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.ExternalReferenceSection);
            hoursSection = view.FindViewById<MidaToFieldSelectWithArrowView>(Resource.Id.HoursSection);
            goodsSection = view.FindViewById<MidaToFieldSelectWithArrowView>(Resource.Id.GoodsSection);
            linkToDocumentsSection = view.FindViewById<MidaToFieldLinkToDocumentsEditView>(Resource.Id.LinkToDocumentSection);
            positionSection = view.FindViewById<MidaToFieldPositionView>(Resource.Id.PositionSection);
            positionDetailsSection = view.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.PositionDetailsSection);
            photosSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.PhotosSection);
            acceptButton = view.FindViewById<MidaToButton>(Resource.Id.AcceptButton);
            // Runs only after all the lookups above, because each section method writes to these
            // fields; a missing id would leave a field null and fail inside Initialize.
            Initialize();
            return view;
        }

        public void OnViewAttachedToWindow(View attachedView)
        {
            // Post defers the scroll to the view's message queue instead of scrolling during the
            // attach callback itself.
            attachedView.Post(() =>
            {
                attachedView.ScrollTo(0, ScrollPosition);
            });
        }

        public void OnViewDetachedFromWindow(View detachedView)
        {
            // Captures the offset while the view still holds it, so the next attach can restore
            // the same position.
            ScrollPosition = detachedView.ScrollY;
        }

        protected void Initialize()
        {
            HeaderSection();
            OrderNumberSection();
            CommentSection();
            DateSection();
            CustomerSection();
            ContactPersonSection();
            CompletedBeforeSection();
            ExternalReferenceSection();
            HoursSection();
            GoodsSection();
            LinkToDocumentsSection();
            PositionSection();
            PositionDetailsSection();
            PhotosSection();
        }

        /// <summary>
        /// Each of these seven subscriptions has a matching removal in UnassignEvents; a handler
        /// added here but not removed there would stay attached to the section view.
        /// </summary>
        protected override void AssignEvents()
        {
            hoursSection.RowClicked += HoursSection_RowClicked;
            goodsSection.RowClicked += GoodsSection_RowClicked;
            linkToDocumentsSection.GoToButtonClick += LinkToDocumentsSection_GoToButtonClick;
            positionSection.SetPositionClicked += PositionSection_SetPositionClicked;
            photosSection.RowClicked += PhotosSection_RowClicked;
            externalReferenceSection.ValueChanged += ExternalReferenceSection_ValueChanged;
            acceptButton.Click += AcceptButton_Click;
        }

        protected override void UnassignEvents()
        {
            hoursSection.RowClicked -= HoursSection_RowClicked;
            goodsSection.RowClicked -= GoodsSection_RowClicked;
            linkToDocumentsSection.GoToButtonClick -= LinkToDocumentsSection_GoToButtonClick;
            positionSection.SetPositionClicked -= PositionSection_SetPositionClicked;
            photosSection.RowClicked -= PhotosSection_RowClicked;
            externalReferenceSection.ValueChanged -= ExternalReferenceSection_ValueChanged;
            acceptButton.Click -= AcceptButton_Click;
        }

        protected void HeaderSection()
        {
            headerTextView.Text = CurrentItem.Name;
        }

        protected void OrderNumberSection()
        {
            // Most sections follow the same order: make the section visible, set its value, then
            // disable it with PermissionForEdit.
            ChangeState(true, orderNumberSection);
            orderNumberSection.Value = CurrentItem.Number;
            PermissionForEdit(orderNumberSection);
        }

        protected void CommentSection()
        {
            ChangeState(true, commentSection);
            commentSection.Value = CurrentItem.Comments;
            PermissionForEdit(commentSection);
        }

        protected void DateSection()
        {
            ChangeState(true, dateSection);
            dateSection.Value = TimeHelper.DisplayDateFormat(CurrentItem.CreatedDate);
            PermissionForEdit(dateSection);
        }

        protected void CustomerSection()
        {
            if (CurrentItem.ShowCustomer)
            {
                ChangeState(true, customerSection);
                // A missing customer leaves the value null instead of failing on Name.
                customerSection.Value = CurrentItem.Customer != null ? CurrentItem.Customer.Name : null;
                PermissionForEdit(customerSection);
            }
            else
            {
                ChangeState(false, customerSection);
            }
        }

        protected void ContactPersonSection()
        {
            ChangeState(true, contactPersonSection);
            contactPersonSection.Value = CurrentItem.ContactPerson;
            PermissionForEdit(contactPersonSection);
        }


        protected void CompletedBeforeSection()
        {
            ChangeState(true, completedBeforeSection);

            if (CurrentItem.CompletedBefore.HasValue)
            {
                // The nullable value is formatted as its number followed by the translated unit;
                // for example, 5 gives "5" plus a space and the translation of "Days".
                completedBeforeSection.Value = string.Format("{0} {1}", CurrentItem.CompletedBefore, LocalizationManager.Translate("Days"));
            }
            else
            {
                completedBeforeSection.Value = null;
            }

            PermissionForEdit(completedBeforeSection);
        }

        protected void ExternalReferenceSection()
        {
            ChangeState(true, externalReferenceSection);
            externalReferenceSection.Value = CurrentItem.ExternalReference;
            PermissionForEdit(externalReferenceSection);
        }

        protected void HoursSection()
        {
            if (CurrentItem.ShowWorkhours)
            {
                ChangeState(true, hoursSection);
                // SumHours is read as a count of hours; for example, 1.5 becomes a TimeSpan of 1
                // hour 30 minutes before TimeHelper formats it.
                hoursSection.Value = TimeHelper.DisplayTimeRegistrationFormat(System.TimeSpan.FromHours(CurrentItem.SumHours));
            }
            else
            {
                ChangeState(false, hoursSection);
            }
        }

        protected void GoodsSection()
        {
            if (CurrentItem.ShowGoods)
            {
                ChangeState(true, goodsSection);
                // Formatted with the culture object that CultureManager supplies instead of the
                // device's current culture.
                goodsSection.Value = CurrentItem.SumGoods.ToString(CultureManager.CultureNumberDecimalSeparatorComma);
            }
            else
            {
                ChangeState(false, goodsSection);
            }
        }

        protected void LinkToDocumentsSection()
        {
            if (!string.IsNullOrEmpty(CurrentItem.LinkToDocuments))
            {
                ChangeState(true, linkToDocumentsSection);
                linkToDocumentsSection.Value = CurrentItem.LinkToDocuments;
                // Unlike the other text sections, this one is not passed through
                // PermissionForEdit; it is configured through CanEdit and IsEditing instead.
                linkToDocumentsSection.CanEdit = false;
                linkToDocumentsSection.IsEditing = true;
            }
            else
            {
                ChangeState(false, linkToDocumentsSection);
            }
        }

        protected void PositionSection()
        {
            ChangeState(true, positionSection);
            // The position section is always shown. A null position clears it with Erase instead
            // of leaving old coordinates.
            positionSection.CanEdit = false;

            var position = CurrentItem.Position;
            if (position != null)
            {
                positionSection.SetCoordinates(position.Lat, position.Lon);
            }
            else
            {
                positionSection.Erase();
            }
        }

        protected void PositionDetailsSection()
        {
            ChangeState(true, positionDetailsSection);
            positionDetailsSection.Value = CurrentItem.PositionDetails;
            PermissionForEdit(positionDetailsSection);
        }

        protected void PhotosSection()
        {
            ChangeState(true, photosSection);

            // Images is read without a null check, so the order must carry a list, even an empty
            // one.
            var photoCount = CurrentItem.Images.Count;
            if (photoCount > 0)
            {
                // With at least one photo the row stays enabled so its click can open the gallery,
                // and FakeDisable is set alongside.
                photosSection.Enabled = true;
                photosSection.FakeDisable = true;
                photosSection.Value = photoCount.ToString();
            }
            else
            {
                // With no photos the row is disabled and shows "0".
                photosSection.Enabled = false;
                photosSection.Value = "0";
            }
        }

        protected void ChangeState(bool isAvailable, View section)
        {
            // Gone removes the section from the layout entirely, so the hidden sections take up no
            // space.
            section.Visibility = isAvailable ? ViewStates.Visible : ViewStates.Gone;
        }

        protected void PermissionForEdit(View view)
        {
            // Every section passed here is disabled after its value is set, which makes it
            // display-only on this page.
            view.Enabled = false;
        }

        /// <summary>
        /// An async void event handler. On a non-OK result it ends the progress indicator and shows
        /// the error. On success it navigates without calling ProgressManager.End here.
        /// </summary>
        protected async void HoursSection_RowClicked(object sender, EventArgs e)
        {
            ProgressManager.Message(LocalizationManager.Translate("Loading"));
            var result = await ViewModel.GetOrderHoursAsync(false);

            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                return;
            }

            NavigationManager.Forward(typeof(Pages.OrderHoursDetailsPage));
        }

        /// <summary>
        /// Follows the same load, check and navigate sequence as the hours handler, but for goods.
        /// </summary>
        protected async void GoodsSection_RowClicked(object sender, EventArgs e)
        {
            ProgressManager.Message(LocalizationManager.Translate("Loading"));
            var result = await ViewModel.GetOrderGoodsAsync(false);

            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                return;
            }

            NavigationManager.Forward(typeof(Pages.OrderGoodsDetailsPage));
        }

        protected void LinkToDocumentsSection_GoToButtonClick(object sender, EventArgs e)
        {
            // Starts empty, so an order without a link fails the pattern check below and shows the
            // invalid URL warning.
            var url = string.Empty;

            if (!string.IsNullOrEmpty(CurrentItem.LinkToDocuments))
            {
                // Trimming first keeps surrounding spaces from making an otherwise valid link fail
                // the match.
                url = CurrentItem.LinkToDocuments.Trim();
            }

            if (Patterns.WebUrl.Matcher(url).Matches())
            {
                if (!url.StartsWith("http://", StringComparison.InvariantCulture) && !url.StartsWith("https://", StringComparison.InvariantCulture))
                {
                    url = string.Format("http://{0}", url);
                }

                var uri = global::Android.Net.Uri.Parse(url);
                var intent = new Intent(Intent.ActionView, uri);
                StartActivity(intent);
            }
            else
            {
                AlertManager.Show(LocalizationManager.Translate("Warning"), LocalizationManager.Translate("InvalidUrl"), LocalizationManager.Translate("Ok"));
            }
        }

        protected void PositionSection_SetPositionClicked(object sender, EventArgs e)
        {
            // Passes the order's position, which may be null, to the GPS page.
            NavigationManager.ForwardToUniversalGPSPage(null, CurrentItem.Position);
        }

        protected void PhotosSection_RowClicked(object sender, EventArgs e)
        {
            foreach (var item in CurrentItem.Images)
            {
                // Writes each image URL to the console before the gallery opens.
                System.Console.WriteLine(item.Url);
            }

            // The adapter receives the same Images list that the photos row counted.
            NavigationManager.ForwardToGalleryPageWRecycler(new GalleryAdapterRecycle(Activity, ViewModel.CurrentItem.Images));
        }

        private void ExternalReferenceSection_ValueChanged(object sender, TextChangedEventArgs e)
        {
            // Copies every text change straight into the shared order object; nothing here sends
            // it to the server.
            CurrentItem.ExternalReference = externalReferenceSection.Value;
        }

        protected async void AcceptButton_Click(object sender, EventArgs e)
        {
            // Disabling the button keeps a second accept from starting while the request runs. It
            // is re-enabled only on failure, so after success it stays disabled.
            acceptButton.Enabled = false;

            ProgressManager.Message(LocalizationManager.Translate("Loading"));
            var result = await ViewModel.AcceptOrderAsync(CurrentItem.Id);
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                acceptButton.Enabled = true;
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                return;
            }

            ProgressManager.End();
            // If the page's view no longer exists, the null-conditional call skips the popup.
            // Otherwise the popup appears 200 ms after the progress indicator ends.
            View?.PostDelayed(new Action(() =>
            {
                var view = new ActionSuccessNavigationPopup(Activity);
                view.Title = LocalizationManager.Translate("Accepted");
                // The popup's buttons are indexed in the order they are added: 0 goes to the
                // accepted order, and 1 exists only when other orders are still available.
                view.AddButton(LocalizationManager.Translate("GoToAcceptedOrder"));

                if (ViewModel.AvailableOrders.Count > 0)
                {
                    // The label carries the remaining count; for example, 3 available orders
                    // append " (3)".
                    view.AddButton(string.Format("{0} ({1})", LocalizationManager.Translate("GoToAvailableOrdersList"), ViewModel.AvailableOrders.Count));
                }

                view.ItemClickedCallback += new Action<int>(async (position) =>
                {
                    ProgressManager.Message(LocalizationManager.Translate("Loading"));
                    var viewModel = OrdersViewModel.Instance;
                    // Both choices first reload the view model, and the outer result variable is
                    // reused for this call and the next one.
                    result = await viewModel.GetInitializeAsync();

                    if (result.StatusCode != System.Net.HttpStatusCode.OK)
                    {
                        ProgressManager.End();
                        AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                        return;
                    }

                    switch (position)
                    {
                        case 0:
                            // Sets the order as the view model's current item before switching; a
                            // failure stops here with an alert and no navigation.
                            result = await viewModel.SetCurrentItemAsync(CurrentItem);
                            if (result.StatusCode != System.Net.HttpStatusCode.OK)
                            {
                                ProgressManager.End();
                                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                                return;
                            }

                            // Resets the target page's static state so it opens fresh.
                            OrderMyDetailsPage.Erase();
                            NavigationManager.Switch(typeof(OrderMyDetailsPage));
                            break;
                        case 1:
                            // Navigates backward instead of switching pages, returning toward the
                            // available orders list.
                            NavigationManager.Backward(false, 1);
                            break;
                        default:
                            break;
                    }
                });

                view.ShowAsDropDown();
            }), 200);
        }

        /// <summary>
        /// Static, so other pages can call it without an instance, in the same way this page calls
        /// OrderMyDetailsPage.Erase. The next time this page is attached it scrolls to the top.
        /// </summary>
        public static void Erase()
        {
            ScrollPosition = 0;
        }
    }
}
