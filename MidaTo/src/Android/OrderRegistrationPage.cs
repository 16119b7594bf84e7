/*
 * Shows a form for entering a new order or editing an existing one. The form edits the order held
 * as CurrentItem by the shared OrdersViewModel singleton. OnCreateView looks up every field view
 * and calls Initialize, which copies the order's values into the fields. AssignEvents attaches
 * handlers that write each edit straight back into the same order. Selection fields open picker
 * pages that work through the view model's CollectionContext and context-aware collection. Saving
 * calls the view model: a validation failure scrolls to the field that failed, and a success
 * either returns to the previous page or reloads the form for another order.
 */
using global::Android.OS;
using global::Android.Text;
using global::Android.Views;
using global::Android.Widget;
using System;
using System.Linq;
using System.Threading.Tasks;
using MidaTo.Android.Adapters.Recycler;
using MidaTo.Shared;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Orders;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Results.Orders;
using MidaTo.Shared.Enums;
using MidaTo.Shared.ViewModels;
using MidaTo.Shared;
using MidaTo.Shared.Helpers;
using MidaTo.Android.Pages;
using MidaTo.Android.Managers;


namespace MidaTo.Android
{
    /// <summary>
    /// Listens for its own root view being attached and detached so it can save and restore the
    /// scroll position and the reminder panel state. It also receives the time chosen in the time
    /// picker dialog.
    /// </summary>
    public class OrderRegistrationPage : BaseCancalablePage, global::Android.Views.View.IOnAttachStateChangeListener, global::Android.App.TimePickerDialog.IOnTimeSetListener
	{
        /// <summary>
        /// Raw resource ids used instead of Resource.Id entries for two lookups. They must equal
        /// the ids the inflated layout assigns, or FindViewById returns null and the first use of
        /// that field throws.
        /// </summary>
        const int containerPanelId = 2131231465;
        const int orderTypeSectionId = 2131231233;

        #region Variables

        /// <summary>
        /// Static, so the value outlives any single page instance: it is written on detach, read on
        /// attach and set back to 0 by Erase.
        /// </summary>
        public static int ScrollPosition { get; set; }
        /// <summary>
        /// Static like ScrollPosition: captured from the reminder panel on detach and applied again
        /// on attach, after Initialize has collapsed the panel.
        /// </summary>
        public static bool SmsReminderExpanded { get; set; }
        /// <summary>
        /// Static flag that decides whether TimeSection shows the reminder's time of day. OnTimeSet
        /// sets it and TimeSection_EraseClicked clears it. Because it is static, a page created
        /// later still sees the last value.
        /// </summary>
        static bool showTime = false;

        private MidaToTextView headerTextView;
        private MidaToFieldFindNumberEditView orderNumberSection;
        private MidaToFieldSingleLineEditView orderNameSection;
        private MidaToFieldSelectView orderTypeSection;
        private MidaToFieldSelectView orderRecipientsDepartmentSection;
        private MidaToFieldSelectView orderRecipientsSection;
        private MidaToFieldCheckView smsToRecipientsSection;
        private MidaToFieldExpandableView smsRemidnerExpandableView;
        private MidaToFieldSelectView dateSection;
        private MidaToFieldSelectView timeSection;
        private MidaToFieldSelectView customerSection;
        private MidaToFieldSingleLineEditView contactPersonSection;
        private MidaToFieldCheckView smsToCustomerSection;
        private MidaToFieldCheckView emailToCustomerSection;
        private MidaToFieldSingleLineEditView completedBeforeSection;
        private MidaToFieldSingleLineEditView externalReferenceSection;
        private MidaToFieldMultiLineEditView commentSection;
        private MidaToFieldLinkToDocumentsEditView linkToDocumentsSection;
        private MidaToFieldSelectView permissionsSection;
        private MidaToFieldGalleryView photosSection;
        private MidaToFieldPositionView positionSection;
        private MidaToFieldSingleLineEditView positionDetailsSection;
        private FrameLayout footerPanelSection;
        private MidaToStackTableView stackTableView;
        private MidaToButton saveButton;

        /// <summary>
        /// Created once in OnCreateView and reused for every tap on the time row; its hour and
        /// minute are refreshed from the order before each Show.
        /// </summary>
        private MidaToTimePickerDialog timePicker;

        #endregion

        #region Properties

        /// <summary>
        /// Every read goes through OrdersViewModel.Instance, so this page and any picker page it
        /// opens share one view model and one current order.
        /// </summary>
        public OrdersViewModel ViewModel
        {
            get => OrdersViewModel.Instance;
        }

        /// <summary>
        /// An order counts as already saved when its Id is positive. For example, Id 0 gives the
        /// registration header and shows the find-number button, while Id 42 gives the edit header
        /// and hides that button.
        /// </summary>
        public bool IsEditing
        {
            get => CurrentItem.Id > 0;
        }

        /// <summary>
        /// No null check here: the section methods dereference this directly, so Initialize needs
        /// the view model to hold a current order.
        /// </summary>
        public Order CurrentItem
        {
            get => ViewModel.CurrentItem;
        }

        #endregion

        #region OnCreateView

        /// <summary>
        /// Builds the view tree, looks up the field views, then fills them. Event handlers are not
        /// attached here; AssignEvents does that.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.mobilePageOrder, null);
            // Registers this page as the root view's attach listener, so the saved scroll position
            // and panel state come back each time the view is shown.
            view.AddOnAttachStateChangeListener(this);

            headerTextView = view.FindViewById<MidaToTextView>(Resource.Id.mobilePageOrder_header_tv);
            stackTableView = view.FindViewById<MidaToStackTableView>(containerPanelId);

            orderNumberSection = view.FindViewById<MidaToFieldFindNumberEditView>(Resource.Id.mobilePageOrder_OrderNumber_tv);
            orderNameSection = view.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.mobilePageOrder_name_tv);
            // The flag is added with OR so the input type bits the field already has are kept.
            orderNameSection.InputType |= InputTypes.TextFlagCapSentences;

            orderTypeSection = view.FindViewById<MidaToFieldSelectView>(orderTypeSectionId);
            orderRecipientsDepartmentSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.mobilePageOrder_OrderRecipientsDepartments_tv);
            orderRecipientsSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.mobilePageOrder_recipient_tv);
            smsToRecipientsSection = view.FindViewById<MidaToFieldCheckView>(Resource.Id.mobilePageOrder_smstoresipient_tv);
            smsRemidnerExpandableView = view.FindViewById<MidaToFieldExpandableView>(Resource.Id.mobilePageOrder_smsReminder_tv);

            dateSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.mobilePageOrder_Date_tv);
            timeSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.mobilePageOrder_Time_tv);
            customerSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.mobilePageOrder_customer_tv);
            contactPersonSection = view.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.mobilePageOrder_ContactPerson_tv);
            smsToCustomerSection = view.FindViewById<MidaToFieldCheckView>(Resource.Id.mobilePageOrder_smstocustomer_tv);
            emailToCustomerSection = view.FindViewById<MidaToFieldCheckView>(Resource.Id.mobilePageOrder_emailtocustomer_tv);
            completedBeforeSection = view.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.mobilePageOrder_CompletedBefore_tv);
            externalReferenceSection = view.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.mobilePageOrder_externalreference_tv);
            commentSection = view.FindViewById<MidaToFieldMultiLineEditView>(Resource.Id.mobilePageOrder_comment_tv);
            linkToDocumentsSection = view.FindViewById<MidaToFieldLinkToDocumentsEditView>(Resource.Id.mobilePageOrder_orderlink_et);
            permissionsSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.mobilePageOrder_setpermissions_tv);
            photosSection = view.FindViewById<MidaToFieldGalleryView>(Resource.Id.mobilePageOrder_photaos_tv);
            positionSection = view.FindViewById<MidaToFieldPositionView>(Resource.Id.mobilePageOrder_placeorder_tv);
            positionDetailsSection = view.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.mobilePageOrder_positiondetails_tv);
            positionDetailsSection.InputType |= InputTypes.TextFlagCapSentences;

            footerPanelSection = view.FindViewById<FrameLayout>(Resource.Id.mobilePageOrder_buttom_panel_fl);
            saveButton = view.FindViewById<MidaToButton>(Resource.Id.mobilePageOrder_complete_bt);

            // Passes this page as the listener so OnTimeSet receives the chosen time. The initial
            // hour and minute of zero are replaced by UpdateTime before the dialog is shown.
            timePicker = new MidaToTimePickerDialog(Activity, 3, this, 0, 0, true);

            // Runs only after every FindViewById above, because each section method writes into
            // one of those fields.
            Initialize();

            return view;
        }

        #endregion

        #region OnViewAttachedDetached

        /// <summary>
        /// Restores the saved state in two steps. Expansion is applied at once and again on the
        /// next turn of the UI message loop. The scroll is posted one turn later still, so it runs
        /// after the re-applied expansion can have changed the content height.
        /// </summary>
        public void OnViewAttachedToWindow(View attachedView)
        {
            smsRemidnerExpandableView.IsExpanded = SmsReminderExpanded;

            smsRemidnerExpandableView.Post(() =>
            {
                smsRemidnerExpandableView.IsExpanded = SmsReminderExpanded;

                attachedView.Post(() =>
                {
                    attachedView.ScrollTo(0, ScrollPosition);
                });
            });
        }

        /// <summary>
        /// ScrollY of the root view is what OnViewAttachedToWindow later passes to ScrollTo, so
        /// both methods work in the same coordinates.
        /// </summary>
        public void OnViewDetachedFromWindow(View detachedView)
        {
            ScrollPosition = detachedView.ScrollY;
            SmsReminderExpanded = smsRemidnerExpandableView.IsExpanded;
        }

        #endregion

        #region Initialize

        /// <summary>
        /// Refreshes every field from CurrentItem in layout order. It then hands the base page two
        /// cancel hooks that call the view model's cancel method; the forced hook passes true.
        /// </summary>
        protected void Initialize()
        {
            HeaderSection();
            OrderNumberSection();
            OrderNameSection();
            OrderTypeSection();
            OrderRecipientsDepartmentSection();
            OrderRecipientsSection();
            SmsToRecipientsSection();
            SmsRemidnerExpandableViewSection();
            DateSection();
            TimeSection();
            CustomerSection();
            ContactPersonSection();
            SmsToCustomerSection();
            EmailToCustomerSection();
            CompletedBeforeSection();
            ExternalReferenceSection();
            CommentSection();
            LinkToDocumentsSection();
            PermissionsSection();
            PhotosSection();
            PositionSection();
            PositionDetailsSection();
            FooterSection();

            // The plain hook calls CancelCurrentItemAsync with its default argument, and
            // ForceCancelModelCallback below calls it with true.
            TryCancelModelCallback = () =>
            {
                return ViewModel.CancelCurrentItemAsync();
            };

            ForceCancelModelCallback = () =>
            {
                return ViewModel.CancelCurrentItemAsync(true);
            };
        }

        #endregion

        #region AssignEvents & UnassignEvents

        /// <summary>
        /// Each subscription here has a matching removal in UnassignEvents; when a handler is added
        /// or removed in one method, do the same in the other, or handlers fire twice or stay
        /// attached.
        /// </summary>
        protected override void AssignEvents()
        {
            orderNumberSection.ValueChanged += OrderNumberSection_ValueChanged;
            orderNumberSection.FindNumberAction += OrderNumberSection_FindNumberAction;
            orderNameSection.ValueChanged += OrderNameSection_ValueChanged;
            orderTypeSection.RowClicked += OrderTypeSection_RowClicked;
            orderRecipientsDepartmentSection.RowClicked += OrderRecipientsDepartmentSection_RowClicked;
            orderRecipientsSection.RowClicked += OrderRecipientsSection_RowClicked;
            smsToRecipientsSection.ValueChanged += SmsToRecipientsSection_ValueChanged;
            dateSection.RowClicked += DateSection_RowClicked;
            dateSection.EraseClicked += DateSection_EraseClicked;
            timeSection.RowClicked += TimeSection_RowClicked;
            timeSection.EraseClicked += TimeSection_EraseClicked;
            customerSection.RowClicked += CustomerSection_RowClicked;
            contactPersonSection.ValueChanged += ContactPersonSection_ValueChanged;
            smsToCustomerSection.ValueChanged += SmsToCustomerSection_ValueChanged;
            emailToCustomerSection.ValueChanged += EmailToCustomerSection_ValueChanged;
            completedBeforeSection.ValueChanged += CompletedBeforeSection_ValueChanged;
            externalReferenceSection.ValueChanged += ExternalReferenceSection_ValueChanged;
            commentSection.ValueChanged += CommentSection_ValueChanged;
            linkToDocumentsSection.ValueChanged += LinkToDocumentsSection_ValueChanged;
            permissionsSection.RowClicked += PermissionsSection_RowClicked;
            photosSection.RowClicked += PhotosSection_Click;
            positionSection.SetPositionClicked += PositionSection_SetPositionClicked;
            positionDetailsSection.ValueChanged += PositionDetailsSection_ValueChanged;
            saveButton.Click += SaveButton_Click;
            // The edit-state handler attaches to whichever order is current at this moment.
            // UnassignEvents detaches from whichever order is current when it runs, so both calls
            // must see the same order.
            if (CurrentItem != null)
            {
                CurrentItem.EditStateChanged += ViewModel_CurrentItem_EditStateChanged;
            }
        }

        protected override void UnassignEvents()
        {
            orderNumberSection.ValueChanged -= OrderNumberSection_ValueChanged;
            orderNumberSection.FindNumberAction -= OrderNumberSection_FindNumberAction;
            orderNameSection.ValueChanged -= OrderNameSection_ValueChanged;
            orderTypeSection.RowClicked -= OrderTypeSection_RowClicked;
            orderRecipientsDepartmentSection.RowClicked -= OrderRecipientsDepartmentSection_RowClicked;
            orderRecipientsSection.RowClicked -= OrderRecipientsSection_RowClicked;
            smsToRecipientsSection.ValueChanged -= SmsToRecipientsSection_ValueChanged;
            dateSection.RowClicked -= DateSection_RowClicked;
            dateSection.EraseClicked -= DateSection_EraseClicked;
            timeSection.RowClicked -= TimeSection_RowClicked;
            timeSection.EraseClicked -= TimeSection_EraseClicked;
            customerSection.RowClicked -= CustomerSection_RowClicked;
            contactPersonSection.ValueChanged -= ContactPersonSection_ValueChanged;
            smsToCustomerSection.ValueChanged -= SmsToCustomerSection_ValueChanged;
            emailToCustomerSection.ValueChanged -= EmailToCustomerSection_ValueChanged;
            completedBeforeSection.ValueChanged -= CompletedBeforeSection_ValueChanged;
            externalReferenceSection.ValueChanged -= ExternalReferenceSection_ValueChanged;
            commentSection.ValueChanged -= CommentSection_ValueChanged;
            linkToDocumentsSection.ValueChanged -= LinkToDocumentsSection_ValueChanged;
            permissionsSection.RowClicked -= PermissionsSection_RowClicked;
            photosSection.RowClicked -= PhotosSection_Click;
            positionSection.SetPositionClicked -= PositionSection_SetPositionClicked;
            positionDetailsSection.ValueChanged -= PositionDetailsSection_ValueChanged;
            saveButton.Click -= SaveButton_Click;

            if (CurrentItem != null)
            {
                CurrentItem.EditStateChanged -= ViewModel_CurrentItem_EditStateChanged;
            }
        }

        /// <summary>
        /// Detaches the handlers before Initialize, so that writing the order's values into the
        /// fields does not fire the ValueChanged handlers and write those values back into the
        /// order. It then scrolls to the top and attaches the handlers again.
        /// </summary>
        public void Reload()
        {
            UnassignEvents();

            Initialize();

            // The root view is scrolled only when it is a ScrollView; otherwise the
            // null-conditional call skips the scroll.
            ScrollView scrollView = View as ScrollView;

            // Posted rather than called directly, so the scroll runs after the fields refilled by
            // Initialize have gone through layout.
            scrollView?.Post(new Action(() =>
            {
                scrollView.SmoothScrollTo(0, 0);
            }));

            AssignEvents();
        }

        #endregion

        #region Update Sections

        protected void HeaderSection()
        {
            // Header text depends only on IsEditing: an existing order shows the edit title and a
            // new one shows the registration title.
            if (IsEditing)
            {
                headerTextView.Text = LocalizationManager.Translate("OrderEdit");
            }
            else
            {
                headerTextView.Text = LocalizationManager.Translate("OrderRegistration");
            }
        }

        protected void OrderNumberSection()
        {
            ChangeState(true, orderNumberSection);
            // A number can be looked up only for a new order; on an existing order the button is
            // hidden.
            orderNumberSection.ShowFindNumberButton = !IsEditing;
            // The hint key comes from the view model for the Number member and is then translated.
            orderNumberSection.ValueHint = LocalizationManager.Translate(ViewModel.Get(() => CurrentItem.Number));
            // A null or empty number both become an empty string in the field.
            orderNumberSection.Value = !string.IsNullOrEmpty(CurrentItem.Number) ? CurrentItem.Number : string.Empty;
        }

        protected void OrderNameSection()
        {
            ChangeState(true, orderNameSection);
            orderNameSection.ValueHint = LocalizationManager.Translate("Enter");
            orderNameSection.Value = CurrentItem.Name;
        }

        protected void OrderTypeSection()
        {
            ChangeState(true, orderTypeSection);
            orderTypeSection.ValueHint = LocalizationManager.Translate(ViewModel.Get(() => CurrentItem.OrderType));
            // With no order type chosen the field shows no value, so its hint is visible.
            orderTypeSection.Value = CurrentItem.OrderType != null ? CurrentItem.OrderType.Name : null;
        }

        /// <summary>
        /// Shows how many departments are selected: none, one name, or a formatted count.
        /// </summary>
        protected void OrderRecipientsDepartmentSection()
        {
            ChangeState(true, orderRecipientsDepartmentSection);

            int count = CurrentItem.Departments.Count;

            // With no departments the field shows "All" only when the view model's
            // DepartmentsFilter is also empty. Otherwise the field keeps whatever text it already
            // had.
            if (count == 0)
            {
                if (ViewModel.DepartmentsFilter.Count == 0)
                {
                    orderRecipientsDepartmentSection.Value = LocalizationManager.Translate("All");
                }
            }
            else if(count == 1)
            {
                orderRecipientsDepartmentSection.Value = CurrentItem.Departments[0].Name;
            }
            else
            {
                // For example, three selected departments produce the translated CountSelected
                // pattern formatted with 3.
                orderRecipientsDepartmentSection.Value = string.Format(LocalizationManager.Translate("CountSelected"), count);
            }
        }

        /// <summary>
        /// Same display rule as departments, but an empty list clears the value and shows a hint
        /// instead of "All".
        /// </summary>
        protected void OrderRecipientsSection()
        {
            ChangeState(true, orderRecipientsSection);

            int count = CurrentItem.Recipients.Count;

            if (count == 0)
            {
                // The hint is set only on this branch, so with one or more recipients the field
                // keeps any hint set earlier.
                orderRecipientsSection.ValueHint = LocalizationManager.Translate(ViewModel.Get(() => CurrentItem.Recipients));
                orderRecipientsSection.Value = null;
            }
            else if (count == 1)
            {
                orderRecipientsSection.Value = CurrentItem.Recipients[0].Name;
            }
            else
            {
                orderRecipientsSection.Value = string.Format(LocalizationManager.Translate("CountSelected"), count);
            }
        }

        protected void SmsToRecipientsSection()
        {
            ChangeState(true, smsToRecipientsSection);
            smsToRecipientsSection.Value = CurrentItem.SmsToRecipients;
        }

        protected void SmsRemidnerExpandableViewSection()
        {
            // Always collapses on initialize; the saved SmsReminderExpanded state is applied again
            // when the view attaches.
            smsRemidnerExpandableView.IsExpanded = false;
        }

        protected void DateSection()
        {
            ChangeState(true, dateSection);
            dateSection.ValueHint = "";
            // Any reminder not later than one day past DateTime.MinValue counts as having no date.
            // Erasing the date stores MinValue plus the old time of day. For example, erasing at
            // 14:30 gives 0001-01-01 14:30, which is below the 0001-01-02 threshold, so the field
            // shows nothing.
            dateSection.Value = CurrentItem.SmsReminder > DateTime.MinValue.AddDays(1) ? TimeHelper.DisplayDateFormat(CurrentItem.SmsReminder) : null;
            dateSection.IsErasable = true;
        }

        protected void TimeSection()
        {
            ChangeState(true, timeSection);
            timeSection.ValueHint = "";
            // The time is shown only when the static showTime flag is set, so the result depends
            // on the last time pick or erase on any instance of this page.
            timeSection.Value = showTime ? TimeHelper.DisplayTimeFormat(CurrentItem.SmsReminder.TimeOfDay) : null;
            timeSection.IsErasable = true;
        }

        protected void CustomerSection()
        {
            // The hint is cleared in both branches, so the customer field never shows a hint.
            customerSection.ValueHint = null;

            // ShowCustomer on the order controls the customer field and both customer notification
            // checkboxes below. Gone removes them from the layout.
            if (CurrentItem.ShowCustomer)
            {
                ChangeState(true, customerSection);
                customerSection.Value = CurrentItem.Customer != null ? CurrentItem.Customer.Name : null;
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
        }

        protected void SmsToCustomerSection()
        {
            if (CurrentItem.ShowCustomer)
            {
                ChangeState(true, smsToCustomerSection);
                smsToCustomerSection.Value = CurrentItem.SmsToCustomer;
            }
            else
            {
                ChangeState(false, smsToCustomerSection);
            }
        }

        protected void EmailToCustomerSection()
        {
            if (CurrentItem.ShowCustomer)
            {
                ChangeState(true, emailToCustomerSection);
                emailToCustomerSection.Value = CurrentItem.EmailToCustomer;
            }
            else
            {
                ChangeState(false, emailToCustomerSection);
            }
        }

        protected void CompletedBeforeSection()
        {
            ChangeState(true, completedBeforeSection);
            completedBeforeSection.ValueHint = LocalizationManager.Translate(ViewModel.Get(() => CurrentItem.CompletedBefore));
            // CompletedBefore is a nullable int: null shows an empty field, and a value is
            // formatted by NumbersManager. The ValueChanged handler parses the text back with
            // ConvertToNullable.
            completedBeforeSection.Value = CurrentItem.CompletedBefore.HasValue ? NumbersManager.Convert<int>(CurrentItem.CompletedBefore.Value) : string.Empty;
        }

        protected void ExternalReferenceSection()
        {
            ChangeState(true, externalReferenceSection);
            externalReferenceSection.Value = CurrentItem.ExternalReference;
        }

        protected void CommentSection()
        {
            ChangeState(true, commentSection);
            commentSection.Value = CurrentItem.Comments;
        }

        protected void LinkToDocumentsSection()
        {
            ChangeState(true, linkToDocumentsSection);
            linkToDocumentsSection.Value = CurrentItem.LinkToDocuments;
            // Each initialize returns the link field to its non-editing state, whatever it was
            // before.
            linkToDocumentsSection.IsEditing = false;
        }

        protected void PermissionsSection()
        {
            ChangeState(true, permissionsSection);

            // Same count-based display as recipients: none, one name, or the formatted count. The
            // hint is always cleared.
            int count = CurrentItem.Permissions.Count;

            permissionsSection.ValueHint = null;

            if (count == 0)
            {
                permissionsSection.Value = null;
            }
            else if (count == 1)
            {
                permissionsSection.Value = CurrentItem.Permissions[0].Name;
            }
            else
            {
                permissionsSection.Value = string.Format(LocalizationManager.Translate("CountSelected"), count);
            }
        }

        protected void PhotosSection()
        {
            ChangeState(true, photosSection);
            int count = CurrentItem.Images.Count;
            // The number of attached images is shown as plain text; with no images the field is
            // empty.
            photosSection.Value = count > 0 ? count.ToString() : null;
        }

        protected void PositionSection()
        {
            ChangeState(true, positionSection);
            // The position field stays editable. It shows the order's coordinates when there is a
            // position and is cleared when there is none, so a reload does not keep the previous
            // order's position.
            positionSection.CanEdit = true;

            if (CurrentItem.Position != null)
            {
                positionSection.SetCoordinates(CurrentItem.Position.Lat, CurrentItem.Position.Lon);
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
        }

        protected void FooterSection()
        {
            saveButton.Text = LocalizationManager.Translate("Save");
            ChangeState(true, footerPanelSection);
            // Save starts enabled only when the order has unsaved changes; afterwards
            // ViewModel_CurrentItem_EditStateChanged keeps the button in step.
            saveButton.Enabled = CurrentItem.Changed;
        }

        #endregion

        #region ChangeState

        protected void ChangeState(bool isAvailable, View section)
        {
            // Gone, unlike Invisible, also removes the section's space from the layout.
            section.Visibility = isAvailable ? ViewStates.Visible : ViewStates.Gone;
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Opens the shared multi-select page over the view model's context-aware collection. The
        /// context and notification type change only when a context is passed. Callers that pass
        /// none must set CollectionContext themselves before calling, because the adapter below is
        /// built from whatever collection is current at that point.
        /// </summary>
        protected void UniversalMultiSelectPage(OrdersCollectionContext collectionContext = OrdersCollectionContext.None, NotificationType notificationType = NotificationType.None)
        {
            if (collectionContext != OrdersCollectionContext.None)
            {
                ViewModel.CollectionContext = collectionContext;
                ViewModel.CurrentNotificationType = notificationType;
            }

            Action<int> onSelectionChanged = (position) =>
            {
                ViewModel.ContextAwareSelectedIndex = position;
            };

            Action onMultipleSelectedCallback = () =>
            {
                ViewModel.CommitMultiContextAwareCollection();
            };

            Action onResetCallback = () =>
            {
                ViewModel.ContextAwareCollectionReset();
            };

            // The search callback stores the term on the view model and returns the collection,
            // which the view model is expected to have filtered by that term.
            SearchTermCallback searchTermCallback = (string searchTerm) =>
            {
                ViewModel.ContextAwareSearchTerm = searchTerm;
                return ViewModel.ContextAwareCollection;
            };

            // A failed refresh shows an alert but still returns the collection, so the list page
            // always gets something to show.
            RefreshCallback refreshCallback = async () =>
            {
                BaseResult result = await ViewModel.RefreshContextAwareCollectionAsync();

                if (result.StatusCode != global::System.Net.HttpStatusCode.OK)
                {
                    AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                }

                return ViewModel.ContextAwareCollection;
            };

            // Built from the collection for the context just set; changing CollectionContext after
            // this line would not change what the adapter lists.
            UniversalMultiSelectAdapter secondarySelectAdapter = new UniversalMultiSelectAdapter(Activity, ViewModel.ContextAwareCollection);

            NavigationManager.ForwardToUniversalMultiSelectPage(onSelectionChanged, onMultipleSelectedCallback, secondarySelectAdapter, searchTermCallback, refreshCallback, onResetCallback, pushListener: ViewModel);
        }

        /// <summary>
        /// Single-choice version of the picker, with the same context and callback rules. The id
        /// marks the entry that starts out selected, and -1 is passed when nothing is selected yet.
        /// </summary>
        protected void UniversalSelectPage(int id, OrdersCollectionContext collectionContext = OrdersCollectionContext.None, NotificationType notificationType = NotificationType.None, string title = "", Action plusClickCallback = null)
        {
            if (collectionContext != OrdersCollectionContext.None)
            {
                ViewModel.CollectionContext = collectionContext;
                ViewModel.CurrentNotificationType = notificationType;
            }

            Action<int> onSelectionChanged = (position) =>
            {
                ViewModel.ContextAwareSelectedIndex = position;
            };

            SearchTermCallback searchTermCallback = (string searchTerm) =>
            {
                ViewModel.ContextAwareSearchTerm = searchTerm;
                return ViewModel.ContextAwareCollection;
            };

            RefreshCallback refreshCallback = async () =>
            {
                BaseResult result = await ViewModel.RefreshContextAwareCollectionAsync();

                if (result.StatusCode != global::System.Net.HttpStatusCode.OK)
                {
                    AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                }

                return ViewModel.ContextAwareCollection;
            };

            UniversalSelectAdapter secondarySelectAdapter = new UniversalSelectAdapter(Activity, ViewModel.ContextAwareCollection, 2131427808);
            // Passing the current id lets the adapter highlight the entry already selected.
            secondarySelectAdapter.SelectedId = id;

            NavigationManager.ForwardToUniversalSelectPage(onSelectionChanged, secondarySelectAdapter, searchTermCallback, refreshCallback, pushListener: ViewModel, headerString: title, plusClickCallback: plusClickCallback);
        }

        #endregion

        #region Event Handlers

        protected void OrderNumberSection_ValueChanged(object sender, TextChangedEventArgs e)
        {
            // Every text and checkbox handler writes the new value straight into the order. That
            // is why Reload detaches these handlers before refilling the fields.
            CurrentItem.Number = orderNumberSection.Value;
        }

        /// <summary>
        /// Asks the view model for an order number while showing a progress message. Both branches
        /// end the progress before showing anything else.
        /// </summary>
        protected async void OrderNumberSection_FindNumberAction(object sender, EventArgs e)
        {
            ProgressManager.Message(LocalizationManager.Translate("Loading"), false);
            BaseResult result = await ViewModel.GetOrderNumberAsync();

            if (result.StatusCode != global::System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
            }
            else
            {
                ProgressManager.End();
                // The view model has already stored the number in the order. Setting the field
                // fires ValueChanged, which writes the same value back.
                orderNumberSection.Value = CurrentItem.Number;
            }
        }

        protected void OrderNameSection_ValueChanged(object sender, TextChangedEventArgs e)
        {
            CurrentItem.Name = orderNameSection.Value;
        }

        protected void OrderTypeSection_RowClicked(object sender, EventArgs e)
        {
            // Order types use their own selection page, which reads this context, rather than the
            // universal picker.
            ViewModel.CollectionContext = OrdersCollectionContext.OrderTypes;
            NavigationManager.Forward(typeof(OrderTypeSelectPage));
        }

	    protected void OrderRecipientsDepartmentSection_RowClicked(object sender, EventArgs e)
        {
            // Departments pass both the context and a notification type, so the picker's push
            // listener is set up for department updates.
            UniversalMultiSelectPage(OrdersCollectionContext.Departments, NotificationType.OrderDepartment);
        }

	    protected void OrderRecipientsSection_RowClicked(object sender, EventArgs e)
        {
            // The context is set here because UniversalMultiSelectPage called with no arguments
            // leaves the context and the notification type as they were.
            ViewModel.CollectionContext = OrdersCollectionContext.Recipients;
            UniversalMultiSelectPage();
        }

        protected void SmsToRecipientsSection_ValueChanged(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            CurrentItem.SmsToRecipients = e.IsChecked;
        }

        protected void CustomerSection_RowClicked(object sender, EventArgs e)
        {
            // The plus button on the customer picker creates a new customer in the view model
            // first, then opens the page that edits it.
            Action plusClickAction = async () =>
            {
                await ViewModel.CreateNewCustomerAsync();
                NavigationManager.Forward(typeof(NewCustomerPage<OrdersViewModel>));
            };

            UniversalSelectPage(CurrentItem.Customer != null ? CurrentItem.Customer.Id : -1, OrdersCollectionContext.Customers, NotificationType.Customer, LocalizationManager.Translate("Customers"), plusClickAction);
        }

        protected void ContactPersonSection_ValueChanged(object sender, TextChangedEventArgs e)
        {
            CurrentItem.ContactPerson = contactPersonSection.Value;
        }

        protected void EmailToCustomerSection_ValueChanged(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            CurrentItem.EmailToCustomer = e.IsChecked;
        }

        protected void SmsToCustomerSection_ValueChanged(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            CurrentItem.SmsToCustomer = e.IsChecked;
        }

        protected void CompletedBeforeSection_ValueChanged(object sender, TextChangedEventArgs e)
        {
            // The text is parsed into a nullable int, so an empty field clears CompletedBefore
            // rather than setting it to 0.
            CurrentItem.CompletedBefore = NumbersManager.ConvertToNullable<int>(completedBeforeSection.Value);
        }

        protected void ExternalReferenceSection_ValueChanged(object sender, TextChangedEventArgs e)
        {
            CurrentItem.ExternalReference = externalReferenceSection.Value;
        }

        protected void DateSection_RowClicked(object sender, EventArgs e)
        {
            // Keeps the reminder's time of day and takes only the date from the calendar. For
            // example, day D chosen while the reminder holds 14:30 gives D at 14:30:00.
            ResultDateTimeCallback saveCallback = async (DateTime result) =>
            {
                TimeSpan time = CurrentItem.SmsReminder.TimeOfDay;
                CurrentItem.SmsReminder = new DateTime(result.Year, result.Month, result.Day, time.Hours, time.Minutes, 0);
            };

            // The calendar opens on the reminder's current date, which is DateTime.MinValue's date
            // when no date has been set.
            NavigationManager.ForwardToUniversalSingleChoiceCalendarPage(CurrentItem.SmsReminder.Date, saveCallback);
        }

        protected void DateSection_EraseClicked(object sender, EventArgs e)
        {
            // Resets the date to DateTime.MinValue but keeps the hour and minute, so DateSection
            // reads the date as empty and the chosen time survives.
            CurrentItem.SmsReminder = DateTime.MinValue.AddHours(CurrentItem.SmsReminder.Hour).AddMinutes(CurrentItem.SmsReminder.Minute);
            dateSection.Value = null;
        }

        protected void TimeSection_RowClicked(object sender, EventArgs e)
        {
            // The dialog opens at the reminder's current time of day, which is 00:00 when no time
            // has been chosen.
            TimeSpan time = CurrentItem.SmsReminder.TimeOfDay;
            timePicker.UpdateTime(time.Hours, time.Minutes);
            timePicker.SetTitle(string.Empty);
            timePicker.Show();
        }

        public void OnTimeSet(TimePicker view, int hourOfDay, int minute)
        {
            // Acts only when the picker view is on screen.
            if (view.IsShown)
            {
                // Setting this static flag is what makes TimeSection show the time on later
                // initializes.
                showTime = true;

                TimeSpan time = new TimeSpan(hourOfDay, minute, 0);
                timeSection.Value = TimeHelper.DisplayTimeFormat(time);
                DateTime dateTime = CurrentItem.SmsReminder;
                // Keeps the reminder's date and replaces the time. For example, 09:05 on day D
                // gives D at 09:05:00.
                CurrentItem.SmsReminder = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, time.Hours, time.Minutes, 0);
                timeSection.IsErasable = true;
            }
        }

        protected void TimeSection_EraseClicked(object sender, EventArgs e)
        {
            showTime = false;

            // Subtracting the hour and minute moves the reminder to midnight on the same date. For
            // example, D at 14:30 becomes D at 00:00, so the date field is unaffected.
            CurrentItem.SmsReminder = CurrentItem.SmsReminder.AddHours(-CurrentItem.SmsReminder.Hour).AddMinutes(-CurrentItem.SmsReminder.Minute);
            timeSection.Value = null;
        }

        protected void LinkToDocumentsSection_ValueChanged(object sender, TextChangedEventArgs e)
        {
            CurrentItem.LinkToDocuments = linkToDocumentsSection.Value;
        }

        protected void PermissionsSection_RowClicked(object sender, EventArgs e)
        {
            // Like recipients, the context must be set before opening the picker, because the
            // picker is opened with no context argument.
            ViewModel.CollectionContext = OrdersCollectionContext.Permissions;
            UniversalMultiSelectPage();
        }

        protected void PhotosSection_Click(object sender, EventArgs e)
        {
            // Hands the gallery page callbacks that save, add and remove images on the view model.
            // Cancelling resets the images with false; the forced cancel uses ResetImages' default
            // argument.
            Action onModelSaved = () =>
            {
                ViewModel.SaveImages();
            };

            Action<ImageMetaData> onImageAdded = (result) =>
            {
                ViewModel.AppendImage(result);
            };

            Action<int> onImageRemoved = (result) =>
            {
                ViewModel.RemoveImage(result);
            };

            Func<Task<BaseResult>> cancelCallback = () =>
            {
                return Task.FromResult(ViewModel.ResetImages(false));
            };

            Func<Task<BaseResult>> forceCancelCallback = () =>
            {
                return Task.FromResult(ViewModel.ResetImages());
            };

            // The adapter works on the order's own image list, the same list PhotosSection counts.
            GalleryAdapterRecycle galleryAdapter = new GalleryAdapterRecycle(Activity, ViewModel.CurrentItem.Images);

            NavigationManager.ForwardToGalleryPageWRecycler(galleryAdapter, onImageAdded, onImageRemoved, onModelSaved, cancelCallback, forceCancelCallback);
        }

        protected void PositionSection_SetPositionClicked(object sender, EventArgs e)
        {
            NavigationManager.ForwardToUniversalGPSPage((result, selectedFromMap) =>
            {
                // The position changes only when the user picked it on the map. If the result is
                // not a LocationPoint, the cast gives null and the order's position is cleared.
                if (selectedFromMap)
                {
                    CurrentItem.Position = result as LocationPoint;
                }
            }, CurrentItem.Position);
        }

        protected void PositionDetailsSection_ValueChanged(object sender, TextChangedEventArgs e)
        {
            CurrentItem.PositionDetails = positionDetailsSection.Value;
        }

        protected void CommentSection_ValueChanged(object sender, TextChangedEventArgs e)
        {
            CurrentItem.Comments = commentSection.Value;
        }

		 /// <summary>
		 /// Mirrors the order's changed state onto the save button whenever the order reports a
		 /// change.
		 /// </summary>
		 public void ViewModel_CurrentItem_EditStateChanged(ref bool changed)
        {
            saveButton.Enabled = changed;
        }

        protected async void SaveButton_Click(object sender, EventArgs e)
        {
            // Disabled first so a second tap cannot start another save while this one is in
            // progress.
            saveButton.Enabled = false;
            // The uploading wording is used when any image has a status other than Web or Offline;
            // otherwise the plain saving wording is used.
            ProgressManager.Message(string.Format(ViewModel.CurrentItem.Images.Any(x => x.Status != ImageStatus.Web && x.Status != ImageStatus.Offline) ? ViewModelBase.StringService.SavingUploadingFormatted : ViewModelBase.StringService.SavingFormatted, ViewModelBase.StringService.Order), true);

            SaveOrderResult result = await ViewModel.SaveCurrentItemAsync();

            if (result.StatusCode != global::System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                saveButton.Enabled = true;

                // NotAcceptable is treated as a validation failure: a toast shows the error, and
                // its callback scrolls to the field named by InvalidMemberType and sets that
                // field's alarm. Any other failure shows a plain alert.
                if (result.StatusCode == global::System.Net.HttpStatusCode.NotAcceptable)
                {
                    ToasterManager.Show(ToasterType.Alarm, result.Error, () =>
                    {
                        ScrollView view = View as ScrollView;
                        // Field Top values are relative to their parent, so the stack table's own
                        // Top is added to get a position inside the scroll content.
                        int positionOffset = stackTableView.Top;

                        if (view != null)
                        {
                            View invalidView = null;

                            switch (result.InvalidMemberType)
                            {
                                case OrderValidationErrorCode.NumberIsRequired:
                                case OrderValidationErrorCode.NumberExists:
                                    invalidView = orderNumberSection;
                                    break;
                                case OrderValidationErrorCode.NameIsRequired:
                                    invalidView = orderNameSection;
                                    break;
                                case OrderValidationErrorCode.TypeIsRequired:
                                case OrderValidationErrorCode.OrderTypeNotFound:
                                    invalidView = orderTypeSection;
                                    break;
                                case OrderValidationErrorCode.RecipientsAreRequired:
                                    invalidView = orderRecipientsSection;
                                    break;
                                case OrderValidationErrorCode.CompletedInDaysIsRequired:
                                    invalidView = completedBeforeSection;
                                    break;
                                case OrderValidationErrorCode.CustomerIsNotFound:
                                    invalidView = customerSection;
                                    break;
                                case OrderValidationErrorCode.CouldNotUpdateUserAccess:
                                    invalidView = permissionsSection;
                                    break;
                                case OrderValidationErrorCode.SmsReminderDateInvalid:
                                    smsRemidnerExpandableView.IsExpanded = true;
                                    // The reminder date sits inside the expandable panel, so the
                                    // panel is expanded and its Top is added too. For example, a
                                    // stack table at 40, the panel at 900 and the date at 60 give
                                    // a scroll to 1000.
                                    positionOffset += smsRemidnerExpandableView.Top;
                                    invalidView = dateSection;
                                    break;
                            }

                            // Error codes not listed above leave invalidView null, so the toast
                            // shows without any scroll or field alarm.
                            if (invalidView != null)
                            {
                                view.SmoothScrollTo(0, positionOffset + invalidView.Top);
                                (invalidView as IValidationField).Alarm(true);
                            }
                        }

                    }, dismissDelay: 2000);
                }
                else
                {
                    AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                }
            }
            else
            {
                ProgressManager.End();

                // The success toast is posted 200 ms later, and View? skips it when the page no
                // longer has a view.
                View?.PostDelayed(new Action(() =>
                {
                    if (IsEditing)
                    {
                        ToasterManager.Show(ToasterType.Successful, LocalizationManager.Translate("OrderUpdated"), () =>
                        {
                            // After an update the page goes back; after a new order, Reload below
                            // refills the form for the next entry.
                            NavigationManager.Backward();
                        }, 2000);
                    }
                    else
                    {
                        ToasterManager.Show(ToasterType.Successful, LocalizationManager.Translate("OrderSaved"), () =>
                        {
                            Reload();
                        }, 2000);
                    }
                }), 200);
            }
        }

		/// <summary>
        /// Erases static variables
        /// </summary>
        public static void Erase()
        {
            // Resetting these makes the next attach scroll to the top and leave the reminder panel
            // collapsed, because OnViewAttachedToWindow reads both values.
            ScrollPosition = 0;
            SmsReminderExpanded = false;
        }

        #endregion
    }
}
