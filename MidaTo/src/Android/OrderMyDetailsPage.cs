/*
 * Shows and partly edits the order held by the shared OrdersViewModel. OnCreateView finds every
 * section view, and Initialize fills each one from CurrentItem and registers the page's cancel
 * callbacks. AssignEvents and UnassignEvents are a matched pair that hook and unhook the section
 * handlers. Text edits write straight into the order and toggle the save button, while row taps
 * load data and move to sub-pages or pickers. Saving takes one of two view-model calls depending
 * on whether the order is completed. A static scroll offset is stored on detach and restored on
 * attach, so the offset survives when the page is rebuilt.
 */
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Views;
using global::Android.Util;
using global::Android.Text;
using global::Android.Graphics;
using System.Threading.Tasks;
using global::Android.Content;
using global::Android.Net;
using global::Android.Widget;
using global::Android.Animation;
using System.Linq;

using System;

using MidaTo.Android.Adapters.Recycler;
using MidaTo.Shared;
using MidaTo.Shared.ViewModels;
using MidaTo.Shared.Models.Results.Orders;
using MidaTo.Shared.Models.Orders;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.Models.Goods;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Enums;
using MidaTo.Android.Pages;
using XamSvg;
using MidaTo.Shared;
using global::Android.Webkit;
using global::Android.Content.PM;
using global::Android.Util;
using global::Android.Animation;
using global::Android.Hardware.Camera2;
using global::Android.Provider;
using Java.Util;
using System.Net.Http;
using Newtonsoft.Json;
using MidaTo.Shared.Services;
using global::Android.Content.Res;
using MidaTo.Android.Services;
using global::Android.App;
using global::Android.Renderscripts;
using MidaTo.Android.Managers;

namespace MidaTo.Android
{
    /// <summary>
    /// The class registers itself as the attach-state listener of its root view, and the static
    /// scroll handlers at the end depend on that registration.
    /// </summary>
    public class  OrderMyDetailsPage : BaseCancalablePage, View.IOnAttachStateChangeListener
    {
        #region Sections
        private MidaToTextView headerTextView;
        private MidaToFieldSelectView orderNumberSection;
        private MidaToFieldMultiLineEditView commentSection;
        private MidaToFieldSingleLineEditView externalReferenceSection;
        private MidaToFieldSelectView dateSection;
        private MidaToFieldSelectView customerSection;
        private MidaToFieldSingleLineEditView contactPersonSection;
        private MidaToFieldSelectView completedBeforeSection;
        private MidaToFieldSelectWithArrowView hoursSection;
        private MidaToFieldSelectWithArrowView goodsSection;
        private MidaToFieldLinkToDocumentsEditView linkToDocumentsSection;
        private MidaToFieldPositionView positionSection;
        private MidaToFieldSingleLineEditView positionDetailsSection;
        private MidaToFieldSelectView workersSection;
        private MidaToFieldGalleryView photosSection;
        private MidaToFieldCheckView completedSection;
        private MidaToButton addWorkhoursButton;
        private MidaToButton addGoodsButton;
        private MidaToButton saveButton;
        #endregion Sections

        /// <summary>
        /// Both properties read through the singleton on each access, so every section shows
        /// whatever order the view model holds at that moment, not a copy taken when the page was
        /// created.
        /// </summary>
        public OrdersViewModel ViewModel { get { return OrdersViewModel.Instance; } }
        public Order CurrentItem { get { return ViewModel.CurrentItem; } }

        /// <summary>
        /// Initialize reads CurrentItem right away, so the view model must already hold an order
        /// when the view is created.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.OrderMyDetailsLayout, null);
            view.AddOnAttachStateChangeListener(this);

            headerTextView = view.FindViewById<MidaToTextView>(Resource.Id.headerTextView);
            orderNumberSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.orderNumberSection);
            commentSection = view.FindViewById<MidaToFieldMultiLineEditView>(Resource.Id.commentSection);
            externalReferenceSection = view.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.externalReferenceSection);
            dateSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.dateSection);
            customerSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.customerSection);
            contactPersonSection = view.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.contactPersonSection);
            completedBeforeSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.completedBeforeSection);
            hoursSection = view.FindViewById<MidaToFieldSelectWithArrowView>(Resource.Id.hoursSection);
            goodsSection = view.FindViewById<MidaToFieldSelectWithArrowView>(Resource.Id.goodsSection);
            linkToDocumentsSection = view.FindViewById<MidaToFieldLinkToDocumentsEditView>(Resource.Id.linkToDocumentsSection);
            positionSection = view.FindViewById<MidaToFieldPositionView>(Resource.Id.positionSection);
            positionDetailsSection = view.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.positionDetailsSection);
            workersSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.workersSection);
            photosSection = view.FindViewById<MidaToFieldGalleryView>(Resource.Id.photosSection);
            completedSection = view.FindViewById<MidaToFieldCheckView>(Resource.Id.completedSection);
            completedSection.IsAutoCheckDisabled = true;
            addWorkhoursButton = view.FindViewById<MidaToButton>(Resource.Id.addWorkhoursButton);
            addGoodsButton = view.FindViewById<MidaToButton>(Resource.Id.addGoodsButton);
            saveButton = view.FindViewById<MidaToButton>(Resource.Id.saveButton);

            Initialize();

            return view;
        }

        /// <summary>
        /// Fills the sections in a fixed order and is also called again by Reload. The cancel
        /// callbacks differ only in their first argument: false for the try path and true for the
        /// forced path.
        /// </summary>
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
            WorkersSection();
            PhotosSection();
            CompletedSection();
            ButtonsSection();


            TryCancelModelCallback = new Func<Task<BaseResult>>(() => ViewModel.CancelCurrentItemAsync(false, true));
            ForceCancelModelCallback = new Func<Task<BaseResult>>(() => ViewModel.CancelCurrentItemAsync(true, true));
        }

        protected void HeaderSection()
        {
            headerTextView.Text = CurrentItem.Name;
        }

        /// <summary>
        /// Each section follows the same pattern: ChangeState(true, …) on the view, copy the order
        /// value, then PermissionForEdit. With its default of false, PermissionForEdit disables the
        /// view.
        /// </summary>
        protected void OrderNumberSection()
        {
            ChangeState(true, orderNumberSection);
            orderNumberSection.Value = CurrentItem.Number;
            PermissionForEdit(orderNumberSection);
        }

        protected void CommentSection()
        {
            ChangeState(true, commentSection);
            commentSection.Value = CurrentItem.Comments;
            // Comments and ExternalReference pass true and stay enabled, and they are the only
            // fields whose ValueChanged handlers write back into the order.
            PermissionForEdit(commentSection, true);
        }

        protected void DateSection()
        {
            ChangeState(true, dateSection);
            dateSection.Value = TimeHelper.DisplayDateFormat(CurrentItem.CreatedDate);
            PermissionForEdit(dateSection);
        }

        /// <summary>
        /// Sections backed by a Show flag (customer, hours, goods) pass false to ChangeState when
        /// the flag is off and set no value.
        /// </summary>
        protected void CustomerSection()
        {
            if (CurrentItem.ShowCustomer)
            {
                ChangeState(true, customerSection);
                // When the order has no customer, the value is cleared to null rather than left
                // stale.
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
                // A nullable int is rendered by the interpolation: CompletedBefore = 5 gives "5 "
                // followed by the translated "Days" word.
                completedBeforeSection.Value = $"{CurrentItem.CompletedBefore} {LocalizationManager.Translate("Days")}";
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
            PermissionForEdit(externalReferenceSection,true);
        }

        protected void HoursSection()
        {
            if (CurrentItem.ShowWorkhours)
            {
                ChangeState(true, hoursSection);
                // SumHours is read as a number of hours: 1.5 becomes a TimeSpan of 1 h 30 min
                // before TimeHelper formats it.
                hoursSection.Value = TimeHelper.DisplayTimeRegistrationFormat(TimeSpan.FromHours(CurrentItem.SumHours));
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
                // The decimal is formatted with the culture object exposed by CultureManager
                // rather than the thread's current culture.
                goodsSection.Value = CurrentItem.SumGoods.ToString(CultureManager.CultureNumberDecimalSeparatorComma);
            }
            else
            {
                ChangeState(false, goodsSection);
            }
        }

        /// <summary>
        /// The link section is shown only for a non-empty link. Its text is filled in and CanEdit
        /// is set false; opening the link goes through LinkToDocumentsSection_GoToButtonClick.
        /// </summary>
        protected void LinkToDocumentsSection()
        {
            if (!string.IsNullOrEmpty(CurrentItem.LinkToDocuments))
            {
                ChangeState(true, linkToDocumentsSection);
                linkToDocumentsSection.Value = CurrentItem.LinkToDocuments;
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
            // Coordinates cannot be typed here; PositionSection_SetPositionClicked opens the GPS
            // page instead.
            positionSection.CanEdit = false;

            LocationPoint position = CurrentItem.Position;
            if (position != null)
            {
                positionSection.SetCoordinates(position.Lat, position.Lon);
            }
            else
            {
                // A missing position clears any coordinates left from an earlier Initialize.
                positionSection.Erase();
            }
        }

        protected void PositionDetailsSection()
        {
            ChangeState(true, positionDetailsSection);
            positionDetailsSection.Value = CurrentItem.PositionDetails;
            PermissionForEdit(positionDetailsSection);
        }

        protected void WorkersSection()
        {
            ChangeState(true, workersSection);
            // The value is reset first and then replaced by count: 0 workers gives null value and
            // hint, 1 gives that worker's name, and 3 gives the translated "CountSelected" format
            // filled with 3.
            workersSection.Value = string.Empty;
            int count = CurrentItem.Workers.Count;

            if (count == 0)
            {
                workersSection.ValueHint = null;
                workersSection.Value = null;
            }
            else if (count == 1)
            {
                workersSection.Value = CurrentItem.Workers[0].Name;
            }
            else
            {
                workersSection.Value = string.Format(LocalizationManager.Translate("CountSelected"), count);
            }
        }

        protected void PhotosSection()
        {
            ChangeState(true, photosSection);
            var count = CurrentItem.Images.Count;
          
            // An empty image list shows no value rather than "0".
            photosSection.Value = count > 0 ? count.ToString() : null;
        }

        protected void CompletedSection()
        {
            ChangeState(true, completedSection);
            if (CurrentItem.Completed)
            {
                // The parentheses wrap the translated word and the whole string is lower-cased,
                // for example "(billable)". Open orders get no text.
                completedSection.ValueText = $"({(CurrentItem.Billable ? LocalizationManager.Translate("Billable") : LocalizationManager.Translate("NotBillable"))})".ToLower();
            }
            else
            {
                completedSection.ValueText = null;
            }
            completedSection.Value = CurrentItem.Completed;
        }

    

        protected void ButtonsSection()
        {
            // Add-hours appears only when both ShowInRegistrations and ShowWorkhours are set, and
            // add-goods only needs ShowInRegistrations. Save starts enabled only if the order
            // already reports Changed.
            if (CurrentItem.ShowInRegistrations)
            {
                if (CurrentItem.ShowWorkhours)
                {
                    ChangeState(true, addWorkhoursButton);
                }
                else
                {
                    ChangeState(false, addWorkhoursButton);
                }
                ChangeState(true, addGoodsButton);
            }
            else
            {
                ChangeState(false, addWorkhoursButton);
                ChangeState(false, addGoodsButton);
            }
            saveButton.Enabled = CurrentItem.Changed;
        }

        /// <summary>
        /// Each subscription here has a matching removal in UnassignEvents. The handlers that
        /// navigate away rely on that pairing to detach the page and to reattach it when they stay.
        /// The EditStateChanged hook is skipped when no order is loaded.
        /// </summary>
        protected override void AssignEvents()
        {
            hoursSection.RowClicked += HoursSection_RowClicked;
            goodsSection.RowClicked += GoodsSection_RowClicked;
            linkToDocumentsSection.GoToButtonClick += LinkToDocumentsSection_GoToButtonClick;
            positionSection.SetPositionClicked += PositionSection_SetPositionClicked;
            workersSection.RowClicked += WorkersSection_RowClicked;
            photosSection.RowClicked += PhotosSection_RowClicked;
            commentSection.ValueChanged += CommentSection_ValueChanged;
            completedSection.ValueChanged += CompletedSection_ValueChanged;
            externalReferenceSection.ValueChanged += ExternalReferenceSection_ValueChanged;

            addWorkhoursButton.Click += AddWorkhoursButton_Click;
            addGoodsButton.Click += AddGoodsButton_Click;
            saveButton.Click += SaveButton_Click;

            if (CurrentItem != null)
            {
                CurrentItem.EditStateChanged += CurrentItem_EditStateChanged;
            }
        }

        /// <summary>
        /// Copies the typed text into the order, then asks the order's parameterless Equals. Save
        /// is enabled exactly when that call returns false. The comment handler below follows the
        /// same steps.
        /// </summary>
        private void ExternalReferenceSection_ValueChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            CurrentItem.ExternalReference = externalReferenceSection.Value;

            bool changed = CurrentItem.Equals();
            PermissionForEdit(saveButton, !changed);
        }

        private void CommentSection_ValueChanged(object sender, TextChangedEventArgs e)
        {
            CurrentItem.Comments = commentSection.Value;

            bool changed = CurrentItem.Equals();
            PermissionForEdit(saveButton, !changed);
        }

        protected override void UnassignEvents()
        {
            hoursSection.RowClicked -= HoursSection_RowClicked;
            goodsSection.RowClicked -= GoodsSection_RowClicked;
            linkToDocumentsSection.GoToButtonClick -= LinkToDocumentsSection_GoToButtonClick;
            positionSection.SetPositionClicked -= PositionSection_SetPositionClicked;
            workersSection.RowClicked -= WorkersSection_RowClicked;
            photosSection.RowClicked -= PhotosSection_RowClicked;
            commentSection.ValueChanged -= CommentSection_ValueChanged;
            completedSection.ValueChanged -= CompletedSection_ValueChanged;
            externalReferenceSection.ValueChanged -= ExternalReferenceSection_ValueChanged;

            addWorkhoursButton.Click -= AddWorkhoursButton_Click;
            addGoodsButton.Click -= AddGoodsButton_Click;
            saveButton.Click -= SaveButton_Click;


            if (CurrentItem != null)
            {
                CurrentItem.EditStateChanged -= CurrentItem_EditStateChanged;
            }
        }

        /// <summary>
        /// The order passes its changed flag by reference, and the flag is copied directly onto the
        /// save button.
        /// </summary>
        private void CurrentItem_EditStateChanged(ref bool changed)
        {
            saveButton.Enabled = changed;
        }

        /// <summary>
        /// Shows a loading message, then loads the hours. On any status other than OK it ends the
        /// progress and shows the result's title and error. On success it moves to
        /// OrderHoursDetailsPage without calling ProgressManager.End here. The goods handler below
        /// follows the same steps.
        /// </summary>
        protected async void HoursSection_RowClicked(object sender, EventArgs e)
        {
            ProgressManager.Message(LocalizationManager.Translate("Loading"), false);
            BaseResult result = await ViewModel.GetOrderHoursAsync();

            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null);
                return;
            }

            NavigationManager.Forward(typeof(OrderHoursDetailsPage));
        }

        protected async void GoodsSection_RowClicked(object sender, EventArgs e)
        {
            ProgressManager.Message(LocalizationManager.Translate("Loading"), false);
            BaseResult result = await ViewModel.GetOrderGoodsAsync();

            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null);
                return;
            }

            NavigationManager.Forward(typeof(OrderGoodsDetailsPage));
        }

        protected void LinkToDocumentsSection_GoToButtonClick(object sender, EventArgs e)
        {
            var url = string.Empty;
            if (!string.IsNullOrEmpty(CurrentItem.LinkToDocuments))
            {
                url = CurrentItem.LinkToDocuments.Trim();
            }

            if(global::Android.Util.Patterns.WebUrl.Matcher(url).Matches())
            {
                if(!url.StartsWith("http://") && !url.StartsWith("https://"))
                {
                    url = $"http://{url}";
                }

                var intent = new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(url));
                StartActivity(intent);
            }
            else
            {
                AlertManager.Show(LocalizationManager.Translate("Warning"), LocalizationManager.Translate("InvalidUrl"), LocalizationManager.Translate("Ok"), null);
            }
        }

        /// <summary>
        /// Hands the GPS page the order's current position, which may be null, with null as the
        /// first argument.
        /// </summary>
        protected void PositionSection_SetPositionClicked(object sender, EventArgs e)
        {
            NavigationManager.ForwardToUniversalGPSPage(null, CurrentItem.Position);
        }

        /// <summary>
        /// Wires the gallery page to the view model. Adds, deletes and change notices go to
        /// AppendImage, RemoveImage and SaveImages. Soft cancel calls ResetImages(false) and forced
        /// cancel uses its default argument; both results are wrapped in completed tasks to fit the
        /// page's async cancel signature. The adapter is built over the order's own Images list.
        /// </summary>
        protected void PhotosSection_RowClicked(object sender, EventArgs e)
        {
            Action anythingChangedCallback = new Action(() => ViewModel.SaveImages());
            Action<ImageMetaData> addCallback = new Action<ImageMetaData>(result => ViewModel.AppendImage(result));
            Action<int> deleteCallback = new Action<int>(result => ViewModel.RemoveImage(result));
            Func<Task<BaseResult>> softCancelCallback = new Func<Task<BaseResult>>(() => Task.FromResult(ViewModel.ResetImages(false)));
            Func<Task<BaseResult>> forceCancelCallback = new Func<Task<BaseResult>>(() => Task.FromResult(ViewModel.ResetImages()));
            var adapter = new GalleryAdapterRecycle(this.Activity, ViewModel.CurrentItem.Images);

            NavigationManager.ForwardToGalleryPageWRecycler(adapter, addCallback, deleteCallback, anythingChangedCallback, softCancelCallback, forceCancelCallback);
        }

        protected void WorkersSection_RowClicked(object sender, EventArgs e)
        {
            UniversalMultiSelectPage(OrdersCollectionContext.Workers);
        }

        /// <summary>
        /// The view model's collection context and notification type are replaced only when a
        /// context other than None is passed; otherwise the previous context stays. The commit
        /// callback commits the selection and then always calls SaveOrderWorkersAsync, whichever
        /// context is active. The search callback stores the term and returns the view model's
        /// collection. The refresh callback alerts on a failed reload but still returns the current
        /// collection to the list.
        /// </summary>
        protected void UniversalMultiSelectPage(OrdersCollectionContext collectionContext = OrdersCollectionContext.None, NotificationType notificationType = NotificationType.None)
        {
            if (collectionContext != OrdersCollectionContext.None)
            {
                ViewModel.CollectionContext = collectionContext;
          
                ViewModel.CurrentNotificationType = notificationType;
            }

            Action<int> selectCallback = new Action<int>(position => ViewModel.ContextAwareSelectedIndex = position);            
            // The async lambda is an Action, so the picker page starts it without awaiting the
            // save. ProgressManager.End is called here only when the save fails.
            Action commitCallback = new Action(async () =>
            {
                ViewModel.CommitMultiContextAwareCollection();

                ProgressManager.Message(LocalizationManager.Translate("Loading"), false);
                BaseResult result = await ViewModel.SaveOrderWorkersAsync();

                if (result.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null);
                }
            });

            Action softCancelCallback = new Action(() => ViewModel.ContextAwareCollectionReset());
            SearchTermCallback searchCallback = new SearchTermCallback((string searchTerm) => {
                ViewModel.ContextAwareSearchTerm = searchTerm;
                return ViewModel.ContextAwareCollection;
            });
            
            RefreshCallback refreshCallback = new RefreshCallback(async () =>
            {
                BaseResult result = await ViewModel.RefreshContextAwareCollectionAsync();

                if (result.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null);
                }

                return ViewModel.ContextAwareCollection;
            });
            UniversalMultiSelectAdapter adapter = new UniversalMultiSelectAdapter(this.Activity, ViewModel.ContextAwareCollection);

            NavigationManager.ForwardToUniversalMultiSelectPage(selectCallback, commitCallback, adapter, searchCallback, refreshCallback, softCancelCallback, ViewModel, LocalizationManager.Translate("Save"));
        }

        /// <summary>
        /// A tap forces the check to true while the popup asks how the order was completed. The
        /// billable and not-billable choices mark the order completed, set Billable and redraw the
        /// section. Cancel unchecks the view and marks the order not completed. Back or close
        /// restores the check from the order's current Completed value.
        /// </summary>
        protected void CompletedSection_ValueChanged(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            completedSection.Value = true;
            OrderCompletedPopup completedPopup = new OrderCompletedPopup(this.Activity);
            completedPopup.BillableSelectedCallback = new Action(() =>
            {
                CurrentItem.Completed = true;
                CurrentItem.Billable = true;
                CompletedSection();
            });

            completedPopup.NotBillableSelectedCallback = new Action(() =>
            {
                CurrentItem.Completed = true;
                CurrentItem.Billable = false;
                CompletedSection();
            });

            completedPopup.CancelSelectedCallback = new Action(() =>
            {
                completedSection.Value = false; 
                CurrentItem.Completed = false;
                CompletedSection();
            });

            completedPopup.BackOrCloseCallback = new Action(() => completedSection.Value = CurrentItem.Completed);
            completedPopup.ShowAsDropDown();
        }

        /// <summary>
        /// The button is disabled first so a second tap cannot start another save. The uploading
        /// message is chosen when any image has a status other than Web or Offline. A completed
        /// order is sent through SetCurrentOrderComplited and any other order through
        /// SaveCurrentItemAsync. Only the second path turns the button back on when saving fails.
        /// </summary>
        protected async void SaveButton_Click(object sender, EventArgs e)
        {
            saveButton.Enabled = false;
            ProgressManager.Message(
                string.Format(ViewModel.CurrentItem.Images.Any(x => x.Status != ImageStatus.Web && x.Status != ImageStatus.Offline)
                    ? ViewModelBase.StringService.SavingUploadingFormatted
                    : ViewModelBase.StringService.SavingFormatted,
                    ViewModelBase.StringService.Order), false);

            if (ViewModel.CurrentItem.Completed)
            {
                BaseResult itemResult = await ViewModel.SetCurrentOrderComplited();

                if (itemResult.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    ProgressManager.End();
                    AlertManager.Show(itemResult.Title, itemResult.Error, LocalizationManager.Translate("Ok"), null);
                    return;
                }

                // After a 200 ms delay the progress ends, and the success toast navigates back
                // when its callback runs. View may be null if the page was already taken down, and
                // then the toast is skipped.
                View?.PostDelayed(new Action(() =>
                {
                    ProgressManager.End();
                    ToasterManager.Show(ToasterType.Successful, LocalizationManager.Translate("OrderUpdated"), new Action(() => NavigationManager.Backward()));               
                }), 200);
            }
            else
            {
                SaveOrderResult result = await ViewModel.SaveCurrentItemAsync();

                if (result.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    saveButton.Enabled = true;

                    ProgressManager.End();
                    AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null);
                    return;
                }

                View?.PostDelayed(new Action(() =>
                {
                    ProgressManager.End();
                    ToasterManager.Show(ToasterType.Successful, result.Message, new Action(() => NavigationManager.Backward()));                  
                }), 200);
            }
        }

        /// <summary>
        /// Handlers are removed before asking the current page to cancel, and restored if it
        /// refuses. ItemSaved is removed and re-added so repeated taps leave one subscription.
        /// After initialising, a consumption item is created for this order's Id, and on success
        /// the page moves to ConsumptionRegistrationPage with its handlers left detached. A failure
        /// at either step restores handlers and shows the error of whichever call failed.
        /// </summary>
        protected async void AddGoodsButton_Click(object sender, EventArgs e)
        {
            UnassignEvents();
            ProgressManager.Message(LocalizationManager.Translate("Loading"), false);

            if (!await NavigationManager.TryCancelCurrentPage())
            {
                AssignEvents();
                ProgressManager.End();
                return;
            }

            GoodsViewModel.Instance.ItemSaved -= Instance_ItemSaved;
            GoodsViewModel.Instance.ItemSaved += Instance_ItemSaved;

            BaseResult itemResult = await GoodsViewModel.Instance.GetInitializeAsync();

            if (itemResult.StatusCode == System.Net.HttpStatusCode.OK)
            {
                itemResult = await GoodsViewModel.Instance.CreateNewAsync(GoodsMode.EditConsumptionMode, ViewModel.CurrentItem.Id);

                if (itemResult.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    ConsumptionRegistrationPage.ScrollPosition = 0; // move scroll to 0 in one more sub-cycle of ondraw
                    var hoursPageItem = MainPage.Instance.NavigationItems.Find((item) => item.Id == NavId.ConsumptionRegistration);
                    NavigationManager.ForwardAndSaveStartPage(typeof(ConsumptionRegistrationPage), hoursPageItem);
                    return;
                }
            }

            AssignEvents();

            ProgressManager.End();
            AlertManager.Show(itemResult.Title, itemResult.Error, LocalizationManager.Translate("Ok"), null);
        }

        /// <summary>
        /// Follows the add-goods steps, but creates an hours item dated today for this order and
        /// moves to HourRegistrationPage.
        /// </summary>
        protected async void AddWorkhoursButton_Click(object sender, EventArgs e)
        {
            UnassignEvents();
            ProgressManager.Message(LocalizationManager.Translate("Loading"), false);

            if (!await NavigationManager.TryCancelCurrentPage())
            {
                AssignEvents();
                ProgressManager.End();
                return;
            }

            WorkHoursViewModel.Instance.ItemSaved -= Instance_ItemSaved;
            WorkHoursViewModel.Instance.ItemSaved += Instance_ItemSaved;

            BaseResult itemResult = await WorkHoursViewModel.Instance.GetInitializeAsync();

            if (itemResult.StatusCode == System.Net.HttpStatusCode.OK)
            {
                itemResult = await WorkHoursViewModel.Instance.CreateWorkoutItemAsync(HoursRegistrationType.Hours, DateTime.Today, ViewModel.CurrentItem.Id, null);

                if (itemResult.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    HourRegistrationPage.ScrollPosition = 0; // move scroll to 0 in one more sub-cycle of ondraw
                    var hoursPageItem = MainPage.Instance.NavigationItems.Find((item) => item.Id == HourRegistrationPage.PageNavigationId);
                    NavigationManager.ForwardAndSaveStartPage(typeof(HourRegistrationPage), hoursPageItem);
                    return;
                }
            }

            AssignEvents();

            ProgressManager.End();
            AlertManager.Show(itemResult.Title, itemResult.Error, LocalizationManager.Translate("Ok"), null);
        }

        /// <summary>
        /// Fires when a goods or hours item registered from this page is saved. The same order is
        /// handed back to SetCurrentItemAsync so the view model takes it up again.
        /// </summary>
        private async void Instance_ItemSaved(object sender, EventArgs e)
        {
            if (ViewModel.CurrentItem != null)
            {
                await ViewModel.SetCurrentItemAsync(ViewModel.CurrentItem);
            }
        }

        /// <summary>
        /// Handlers are removed while the sections are refilled, so values written by Initialize do
        /// not run the edit handlers. The scroll to the top is posted so it runs after the refilled
        /// layout.
        /// </summary>
        public void Reload()
        {
            UnassignEvents();
            Initialize();
            if (this.View is ScrollView scroll)
            {
                scroll.Post(() => scroll.SmoothScrollTo(0, 0));
            }
            AssignEvents();
        }

        /// <summary>
        /// Any view, including the save button, is disabled unless true is passed.
        /// </summary>
        protected void PermissionForEdit(View view, bool enabled = false)
        {
            view.Enabled = enabled;
        }

        #region Static
        /// <summary>
        /// Static, so one offset is shared by every instance: a detached view stores its ScrollY
        /// and the next attached view restores it. The restore is posted so it runs after layout.
        /// </summary>
        public static int ScrollPosition { get; set; } = 0;
        public void OnViewAttachedToWindow(View attachedView)
        {
            attachedView.Post(() => attachedView.ScrollTo(0, ScrollPosition));
        }

        public void OnViewDetachedFromWindow(View detachedView)
        {
            ScrollPosition = detachedView.ScrollY;
        }

        /// <summary>
        /// Resets the shared offset so the next attached page opens at the top.
        /// </summary>
        public static void Erase()
        {
            OrderMyDetailsPage.ScrollPosition = 0;
        }

        #endregion Static
    }
}
