/*
 * Edits one goods consumption record, the shared view model's current item, as a form of field
 * rows, and sends the user to selection, calendar, gallery, signature and commodity pages to
 * change them. OnCreateView finds every view and calls Initialize, which captures the item in
 * Source and runs the Set...Section methods to fill each row and show or hide it. AssignEvents and
 * UnassignEvents attach and detach the row handlers, which write straight into Source or the view
 * model; the item's EditStateChanged event keeps the save and cancel buttons in step. Saving
 * detaches the handlers, awaits the view model, and on a validation failure scrolls to and alarms
 * the bad row; on success it goes back or re-runs Initialize through Reload. The scroll offset is
 * kept in a static property across detach and attach.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using global::Android.App;
using global::Android.Content;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Text;
using global::Android.Views;
using global::Android.Widget;
using AndroidX.RecyclerView.Widget;
using MidaTo.Android.Adapters;
using MidaTo.Android.Adapters.Recycler;
using MidaTo.Android.Controls;
using MidaTo.Shared;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Goods;
using MidaTo.Shared.Models.Goods.Consumption;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.ViewModels;
using XamSvg;
using StringResources = MidaTo.Android.StringResources;
using MidaTo.Android.Managers;

namespace MidaTo.Android
{
    /// <summary>
    /// Implements the time-set listener so timePicker reports back to this page. Implements the
    /// attach-state listener so the root view's scroll offset is saved on detach and restored on
    /// attach.
    /// </summary>
    public class ConsumptionRegistrationPage : Pages.BaseCancalablePage, global::Android.App.TimePickerDialog.IOnTimeSetListener, View.IOnAttachStateChangeListener
    {
        /// <summary>
        /// Returns the static GoodsViewModel.Instance, so this page and every page it opens read
        /// and write the same current item and collections.
        /// </summary>
        public GoodsViewModel ViewModel
        {
            get
            {
                return GoodsViewModel.Instance;
            }
        }

        /// <summary>
        /// Set in Initialize from the current item with an "as" cast, so it is null when the
        /// current item is not a GoodsConsumption. Most Set methods dereference it unchecked, so
        /// the page needs a consumption item as the current item.
        /// </summary>
        private GoodsConsumption Source;
        /// <summary>
        /// Computed from the view model item's Id: a positive Id means an already stored record,
        /// and 0 or below means a new one. Other sections read Source.IsEditing, a separate
        /// property of the item.
        /// </summary>
        public bool IsEditing
        {
            get { return ViewModel.CurrentItem.Id > 0; }
        }

        /// <summary>
        /// Reads the view model on every access rather than the Source snapshot, so it reflects a
        /// current item replaced after Initialize.
        /// </summary>
        public GoodsConsumption CurrentItem
        {
            get
            {
                return ViewModel.CurrentItem as GoodsConsumption;
            }
        }

        /// <summary>
        /// True while the change log content is expanded; flipped by ChangeLogSection_Click.
        /// </summary>
        private bool changeLogOpened;
        /// <summary>
        /// Built only by SetCommoditySection, for a new item that already has commodities.
        /// </summary>
        private ConsumptionCommodityListAdapter adapter;

        private MidaToButton saveButton;
        private MidaToButton cancelButton;
        private MidaToFieldMultiLineEditView commentSection;
        private MidaToFieldSingleLineEditView noSection;
        private MidaToFieldSelectView dateSection;
        private MidaToFieldSelectView typeSection;
        private MidaToFieldSelectView projectSection;
        private MidaToFieldSelectView subprojectSection;
        private MidaToFieldSelectView flowSection;
        private MidaToFieldSelectView locationSection;
        private MidaToFieldSelectView productCategorySection;
        private MidaToFieldSelectView productSection;
        private MidaToFieldSelectView signSection;
        private MidaToFieldGalleryView photosSection;
        private SvgImageView notesView;
        private MidaToFieldSingleLineEditView quontitySection;
        private MidaToTextView headerTextView;
        private MidaToStackTableView fieldsStackTableView;
        /// <summary>
        /// Created in OnCreateView with a five-minute step; ShowTimePicker can change the step.
        /// </summary>
        private MidaToTimePickerDialog timePicker;
        /// <summary>
        /// Remembers which time field ShowTimePicker was opened for.
        /// </summary>
        private TransportationRegistrationTimePickerType currentTimePickerType;
        private MidaToExpandableWithIconAndArrowField changeLogSection;
        private MidaToMultiItemSimpleView changeLogMultiItemSimpleView;
        private ListView commoditylistView;
        private View commodityFootertView;
        private FrameLayout signedInfoSection;
        private MidaToCommodityLinerLayout commodityListSection;
        private MidaToFieldSelectView commoditySection;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Inflated with a null root, so the layout is not attached to container here; the base
            // fragment machinery adds the returned view.
            var view = inflater.Inflate(Resource.Layout.consumption_registration_page, null);
            // Registering this page as the attach-state listener drives OnViewAttachedToWindow and
            // OnViewDetachedFromWindow, which restore and save ScrollPosition.
            view.AddOnAttachStateChangeListener(this);
            headerTextView = view.FindViewById<MidaToTextView>(Resource.Id.goods_registration_head_text);
            notesView = view.FindViewById<SvgImageView>(Resource.Id.goods_registration_notes);
            dateSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.goods_registration_date_section);
            typeSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.goods_registration_consumption_type_section);
            noSection = view.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.goods_registration_dcc_number_section);
            projectSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.consumption_registration_project_section);
            subprojectSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.goods_registration_subproject_section);
            flowSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.goods_registration_flow_section);
            locationSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.goods_registration_location_section);
            productCategorySection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.consumption_registration_productcategory_section);
            productSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.consumption_registration_product_section);
            quontitySection = view.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.consumption_registration_quontity_section);
            headerTextView = view.FindViewById<MidaToTextView>(Resource.Id.goods_registration_head_text);
            commentSection = view.FindViewById<MidaToFieldMultiLineEditView>(Resource.Id.consumption_registration_comment_section);
            photosSection = view.FindViewById<MidaToFieldGalleryView>(Resource.Id.consumption_registration_photos_section);
            signSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.consumption_registration_sign_section);
            saveButton = view.FindViewById<MidaToButton>(Resource.Id.consumption_registration_save_button);
            cancelButton = view.FindViewById<MidaToButton>(Resource.Id.cancel_button);
            fieldsStackTableView = view.FindViewById<MidaToStackTableView>(Resource.Id.consumption_registration_fields_stack_table);
            changeLogSection = view.FindViewById<MidaToExpandableWithIconAndArrowField>(Resource.Id.goods_registration_consumption_changelog);
            changeLogMultiItemSimpleView = view.FindViewById<MidaToMultiItemSimpleView>(Resource.Id.goods_registration_consumption_changelog_content);

            commoditylistView = view.FindViewById<ListView>(Resource.Id.commodity_picker_list);
            commodityFootertView = view.FindViewById<View>(Resource.Id.commodity_picker_footer);
            signedInfoSection = view.FindViewById<FrameLayout>(Resource.Id.consumption_registration_is_signed_section);
            commodityListSection = view.FindViewById<MidaToCommodityLinerLayout>(Resource.Id.consumption_registration_commodity_list_section);
            commoditySection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.consumption_registration_commodity_section);
            // Opens as a 24-hour dialog at 0:00. With MinutesInterval 5, OnTimeSet multiplies the
            // reported minute by the interval: a picked minute value of 3 becomes 15 minutes.
            timePicker = new MidaToTimePickerDialog(Activity, TimePickerDialog.ThemeHoloLight, this, 0, 0, true)
            {
                MinutesInterval = 5
            };

            // Must run after every FindViewById above, because each Set method writes into these
            // fields.
            Initialize();

            return view;
        }

        /// <summary>
        /// Source is captured first because every Set method reads it. Reload also calls this
        /// method after detaching handlers, so the same order rebuilds the form from the current
        /// item.
        /// </summary>
        protected void Initialize()
        {

            Source = ViewModel.CurrentItem as GoodsConsumption;
            HeaderStateSection();
            SetDateSection();
            SetTypeSection();
            SetNoSection();
            SetProjectSection();
            SetSubProjectSection();
            SetFlowSection();
            SetStorageLocationSection();
            SetProductCategorySection();
            SetProductSection();
            SetQuantitySection();
            SetCommentSection();
            SetPhotosSection();
            SetSignSection();
            SetChangeLogSection();
            SetCommoditySection();
            SignedInfoSection();
            FooterSection();

            // Both callbacks call CancelCurrentItemAsync with true as the first argument; they
            // differ only in the second flag, false for the try variant and true for the forced
            // one.
            TryCancelModelCallback = () => ViewModel.CancelCurrentItemAsync(true, false);
            ForceCancelModelCallback = () => ViewModel.CancelCurrentItemAsync(true, true);
        }

        protected void SignedInfoSection()
        {
            // The only Set method here that tolerates a null Source.
            if (Source != null && Source.IsSigned)
            {
                signedInfoSection.Visibility = ViewStates.Visible;
            }
            else
            {
                signedInfoSection.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// The label follows IsEditing, so it uses Id &gt; 0. The save button is enabled, and the
        /// cancel button shown, only when Source.Changed is true; after this,
        /// ViewModel_CurrentItem_EditStateChanged keeps both in step.
        /// </summary>
        protected void FooterSection()
        {
            if (IsEditing)
            {
                saveButton.Text = LocalizationManager.Translate(StringResources.SaveChanges);
            }
            else
            {
                saveButton.Text = LocalizationManager.Translate(StringResources.Save);
            }
            saveButton.Enabled = Source.Changed;

            cancelButton.Visibility = (Source.Changed ? ViewStates.Visible : ViewStates.Gone);
        }

        private void SetDateSection()
        {
            // DateTime.MinValue counts as "no date". In that case today is written back into the
            // item, so a new item always carries a date after Initialize.
            var date = DateTime.Today;
            if (ViewModel.CurrentItem.Date != DateTime.MinValue)
            {
                date = ViewModel.CurrentItem.Date;
            }
            else
            {
                ViewModel.CurrentItem.Date = date;
            }

            dateSection.Value = Shared.Helpers.TimeHelper.DisplayDateFormat(date);
            // A signed item cannot have its date changed.
            dateSection.Enabled = !Source.IsSigned;
        }

        private void SetTypeSection()
        {
            // The row is shown or hidden first; its value is filled only when types are shown.
            ChangeState(Source.ShowType, typeSection);
            if (Source.ShowType)
            {
                typeSection.Value = Source.Type != null ? Source.Type.Name : null;
            }
        }

        private void SetNoSection()
        {
            // The DCC number row appears only when types are shown and the item is not Ordinary.
            // The hint is cleared, so an empty row shows no prompt.
            ChangeState(Source.ShowType && !Source.Ordinary, noSection);
            noSection.ValueHint = "";
            if (Source.ShowType && !Source.Ordinary)
            {
                noSection.Value = Source.DccNumber != null ? Source.DccNumber : null;
            }
        }

        private void SetProjectSection()
        {
            projectSection.ValueHint = LocalizationManager.Translate(ViewModel.Get<GoodsItem>(() => Source.Product));
            projectSection.Value = Source.Project != null ? Source.Project.Name : null;
        }

        private void SetSubProjectSection()
        {
            // The subproject row needs three things: subprojects enabled on the item, a selected
            // project, and that project not being an order. ProjectSection_Click applies a looser
            // test without the order check.
            ChangeState(Source.ShowSubProject && Source.Project != null && !Source.Project.IsOrder, subprojectSection);

            // Hint cascade. With 3 subprojects and a mandatory selection the hint is "Select".
            // With 3 and no mandatory selection it is empty. With a null or empty list it is the
            // "no subproject registered" text.
            subprojectSection.ValueHint = ViewModel.CurrentSubprojects != null && ViewModel.CurrentSubprojects.Count > 0
                && this.CurrentItem.MandatorySubProjectSelection
                ? LocalizationManager.Translate(StringResources.Select)
                : ViewModel.CurrentSubprojects != null && ViewModel.CurrentSubprojects.Count > 0
                ? string.Empty
                : LocalizationManager.Translate(StringResources.NoSubprojectRegistered);

            subprojectSection.Value = Source.SubProject != null
                ? Source.SubProject.Name
                : null;

            // The erase control appears only when the global rules do not require a subproject and
            // one is currently set.
            subprojectSection.IsErasable = !RegistrationRules.Instance.MandatorySubProjectSelection && Source.SubProject != null;
        }

        private void SetFlowSection()
        {
            // Uses the GoodsStorageLocation rule, the same rule as the location row, so the flow
            // and location rows show or hide together.
            ChangeState(RegistrationRules.Instance.GoodsStorageLocation, flowSection);
            flowSection.ValueHint = LocalizationManager.Translate(StringResources.Select);
            // The null-conditional leaves the value null when no flow is chosen.
            flowSection.Value = Source.Flow?.Direction;
        }

        private void SetStorageLocationSection()
        {
            ChangeState(RegistrationRules.Instance.GoodsStorageLocation, locationSection);
            locationSection.ValueHint = LocalizationManager.Translate(StringResources.Select);
            locationSection.Value = Source.Location?.Name;
        }

        private void SetProductCategorySection()
        {
            // The category, product and quantity rows are shown only for items in edit state; new
            // items pick goods through the commodity rows instead.
            productCategorySection.Enabled = !Source.IsSigned;
            ChangeState(Source.IsEditing, productCategorySection);
            // Value order: the first commodity's category name, then the view model's current
            // category name, then null.
            productCategorySection.Value = Source.Commodity != null && Source.Commodity.Count > 0 && Source.Commodity[0].Category != null ? Source.Commodity[0].Category.Name : ViewModel.CurrentGoodsCategory != null?
                ViewModel.CurrentGoodsCategory.Name : null;
        }

        private void SetProductSection()
        {
            productSection.Enabled = !Source.IsSigned;
            ChangeState(Source.IsEditing, productSection);
            productSection.ValueHint = LocalizationManager.Translate(StringResources.Select);
            // An edited item shows only its first commodity.
            productSection.Value = Source.Commodity != null && Source.Commodity.Count > 0 ? Source.Commodity[0].Name : null;
        }

        private void SetQuantitySection()
        {
            quontitySection.Enabled = !Source.IsSigned;
            ChangeState(Source.IsEditing, quontitySection);
            // Shown as text; QuontityEditText_TextChanged parses it back into Amount on every
            // edit.
            quontitySection.Value = Source.Amount.ToString();
        }

        private void SetCommentSection()
        {
            commentSection.Value = Source.Comment;
        }

        private void SetPhotosSection()
        {
            // Zero images leaves the value null instead of showing "0".
            int imagesCount = Source.Images.Count;
            photosSection.Value = imagesCount > 0 ? imagesCount.ToString() : null;
        }

        private void SetSignSection()
        {
            signSection.ValueHint = null;
            signSection.Enabled = !Source.IsSigned;
            // Erasing is offered only for an unsigned item that already has a signature.
            signSection.IsErasable = !Source.IsSigned && Source.Signature != null;
            signSection.Value = Source.Signature != null ? Source.Signature.Name : null;
        }

        private void SetChangeLogSection()
        {

            // The change log header is made clickable only for an edited item with a non-empty
            // log. Its content starts collapsed; otherwise the whole header is hidden.
            if (Source.IsEditing && !string.IsNullOrEmpty(Source.ChangeLog))
            {
                changeLogSection.Clickable = true;
                changeLogSection.BringToFront();
                changeLogMultiItemSimpleView.Visibility = ViewStates.Gone;
                return;
            }
            else
            {
                changeLogSection.Visibility = ViewStates.Gone;
            }

        }

        /// <summary>
        /// Edited items hide both commodity rows. New items show the measured list when commodities
        /// exist, and the single picker row when none do.
        /// </summary>
        private void SetCommoditySection()
        {
            if (Source.IsEditing)
            {
                commoditySection.Visibility = ViewStates.Gone;
                commodityListSection.Visibility = ViewStates.Gone;
            }
            else
            {
                if (Source.Commodity.Count > 0)
                {
                    commoditySection.Visibility = ViewStates.Gone;
                    commodityListSection.Visibility = ViewStates.Visible;
                    this.adapter = new ConsumptionCommodityListAdapter(Activity, Source.Commodity);
                    commoditylistView.Adapter = adapter;
                    commoditylistView.VerticalScrollBarEnabled = false;
                    commoditylistView.SetScrollContainer(false);
                    // The list sits inside the page's scrolling content with its own scrolling
                    // turned off, so its height is set to the sum of the row heights plus the
                    // dividers. Example: 3 rows of 120 px with a 2 px divider give 360 + 2 × 2 =
                    // 364 px.
                    int height = 0;
                    for (int i = 0; i < adapter.Count; i++)
                    {
                        // Each row is inflated fresh, without a recycled view, only to measure it.
                        View listItem = adapter.GetView(i, null, commoditylistView);
                        listItem.LayoutParameters = new ActionBar.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);
                        // A measure spec of 0 is UNSPECIFIED with size 0 in both directions, so
                        // each row reports its natural height.
                        listItem.Measure(0, 0);                                   
                        height += listItem.MeasuredHeight;
                    }
                    ViewGroup.LayoutParams par = commoditylistView.LayoutParameters;
                    // Between n rows there are n − 1 dividers.
                    par.Height = height + (commoditylistView.DividerHeight * (adapter.Count - 1));
                    commoditylistView.LayoutParameters = par;
                }
                else
                {
                    commodityListSection.Visibility = ViewStates.Gone;
                    commoditySection.Visibility = ViewStates.Visible;
                }
            }
        }

        protected void HeaderStateSection()
        {
            // Chooses the edit or register title from Source.IsEditing.
            headerTextView.Text = LocalizationManager.Translate(Source.IsEditing ? StringResources.EditConsumption : StringResources.RegisterGoodsConsumption);
            
            // Checks the change log only for null, while SetChangeLogSection also requires it to
            // be non-empty.
            notesView.Visibility = Source.IsEditing && Source.ChangeLog != null
                ? ViewStates.Visible
                : ViewStates.Gone;
        }

        /// <summary>
        /// Each += here must have a matching -= in UnassignEvents. Reload, SaveButton_Click and
        /// SignSection_Erase_Clicked call UnassignEvents and then AssignEvents, and an unmatched
        /// pair would make a handler fire twice.
        /// </summary>
        protected override void AssignEvents()
        {
            dateSection.RowClicked += DateSection_Click;
            typeSection.RowClicked += TypeSection_Click;
            projectSection.RowClicked += ProjectSection_Click;
            subprojectSection.RowClicked += SubprojectSection_Click;
            subprojectSection.EraseClicked += OnEraseSubProject_Click;
            flowSection.RowClicked += FlowSectionOnRowClicked;
            locationSection.RowClicked += LocationSectionOnRowClicked;
            productCategorySection.RowClicked += ProductCategorySection_Click;
            productSection.RowClicked += ProductSection_Click;
            photosSection.RowClicked += PhotosSection_Click;
            // Signature handlers are attached only for an unsigned item, so a signed item's sign
            // row does nothing when tapped.
            if (Source != null && !Source.IsSigned)
            {
                signSection.RowClicked += SignSection_Click;
                signSection.EraseClicked += SignSection_Erase_Clicked;
            }
            cancelButton.Click += CancelButton_Click;
            saveButton.Click += SaveButton_Click;
            changeLogSection.Click += ChangeLogSection_Click;
            commoditylistView.ItemClick += CommoditylistView_ItemClick;
            // The commodity list container, its items and the single picker row all open
            // CommodityPickerPage.
            commodityListSection.Click += CommoditySection_Click;
            commoditySection.RowClicked += CommoditySection_Click;
            changeLogMultiItemSimpleView.Click += ChangeLogSection_Click;
            quontitySection.ValueChanged += QuontityEditText_TextChanged;
            commentSection.ValueChanged += CommentSection_ValueChanged;
            noSection.ValueChanged += NoSection_Click;
            // Source can be null here, so the item's event is subscribed only when it exists.
            if (Source != null)
            {
                Source.EditStateChanged += ViewModel_CurrentItem_EditStateChanged;
            }
        }

        protected override void UnassignEvents()
        {
            dateSection.RowClicked -= DateSection_Click;
            typeSection.RowClicked -= TypeSection_Click;
            projectSection.RowClicked -= ProjectSection_Click;
            subprojectSection.RowClicked -= SubprojectSection_Click;
            subprojectSection.EraseClicked -= OnEraseSubProject_Click;
            flowSection.RowClicked -= FlowSectionOnRowClicked;
            locationSection.RowClicked -= LocationSectionOnRowClicked;
            productCategorySection.RowClicked -= ProductCategorySection_Click;
            productSection.RowClicked -= ProductSection_Click;
            photosSection.RowClicked -= PhotosSection_Click;
            // The signature handlers are removed without the signed check that guards their
            // attachment.
            signSection.RowClicked -= SignSection_Click;
            signSection.EraseClicked -= SignSection_Erase_Clicked;
            cancelButton.Click -= CancelButton_Click;
            saveButton.Click -= SaveButton_Click;
            changeLogSection.Click -= ChangeLogSection_Click;
            commoditylistView.ItemClick -= CommoditylistView_ItemClick;
            commodityListSection.Click -= CommoditySection_Click;
            commoditySection.RowClicked -= CommoditySection_Click;
            changeLogMultiItemSimpleView.Click -= ChangeLogSection_Click;
            quontitySection.ValueChanged -= QuontityEditText_TextChanged;
            commentSection.ValueChanged -= CommentSection_ValueChanged;
            noSection.ValueChanged -= NoSection_Click;
            if (Source != null)
            {
                Source.EditStateChanged -= ViewModel_CurrentItem_EditStateChanged;

            }
        }

        /// <summary>
        /// Clears the subproject and rebuilds the row, which also recomputes IsErasable to false
        /// because SubProject is now null.
        /// </summary>
        private void OnEraseSubProject_Click(object sender, EventArgs e)
        {
            Source.SubProject = null;
            SetSubProjectSection();
        }

        /// <summary>
        /// Raised by the item with its changed flag by reference; the handler only reads it. It
        /// enables save and shows cancel while the item holds unsaved changes.
        /// </summary>
        public void ViewModel_CurrentItem_EditStateChanged(ref bool changed)
        {
            saveButton.Enabled = changed;
            cancelButton.Visibility = (changed ? ViewStates.Visible : ViewStates.Gone);
        }

        /// <summary>
        /// Toggles the content's visibility and then the flag, so the flag always records the state
        /// just applied.
        /// </summary>
        private void ChangeLogSection_Click(object sender, EventArgs e)
        {
            if (changeLogOpened)
            {
                changeLogMultiItemSimpleView.Visibility = ViewStates.Gone;
            }
            else
            {
                changeLogMultiItemSimpleView.Visibility = ViewStates.Visible;
            }

            changeLogOpened = !changeLogOpened;

        }

        /// <summary>
        /// Each keystroke parses the whole field through NumbersManager.Convert&lt;double&gt; and
        /// overwrites Source.Amount.
        /// </summary>
        private void QuontityEditText_TextChanged(object sender, TextChangedEventArgs e)
        {
            Source.Amount = NumbersManager.Convert<double>(quontitySection.Value);
        }

        private void CommentSection_ValueChanged(object sender, TextChangedEventArgs e)
        {
            Source.Comment = commentSection.Value;
        }

        /// <summary>
        /// The calendar opens on the item's date, or today when the date is MinValue. The picked
        /// date is written to Source.Date only; the row text is set only by SetDateSection.
        /// </summary>
        private void DateSection_Click(object sender, EventArgs e)
        {
            var callback = new ResultDateTimeCallback(async (result) =>
            {
                Source.Date = result;
            });


            NavigationManager.ForwardToUniversalSingleChoiceCalendarPage(Source.Date != DateTime.MinValue ? Source.Date : DateTime.Today.Date, callback);
        }

        /// <summary>
        /// Sets the collection context itself, then calls UniversalSelectPage with the default
        /// context None, so UniversalSelectPage keeps this context and leaves
        /// CurrentNotificationType unchanged.
        /// </summary>
        private void TypeSection_Click(object sender, EventArgs e)
        {
            ViewModel.CollectionContext = Shared.Models.Transportation.GoodsRegistrationCollectionContext.ConsumptionType;
            UniversalSelectPage(Source.Type != null ? Source.Type.Id : -1);

            // Evaluated with whatever Source.Type holds when UniversalSelectPage returns.
            ChangeState(Source.ShowType && Source.Type != null, noSection);
        }

        private void NoSection_Click(object sender, EventArgs e)
        {
            Source.DccNumber = noSection.Value;
        }

        /// <summary>
        /// -1 is passed as the selected id when nothing is chosen, so no entry is preselected.
        /// </summary>
        private void ProjectSection_Click(object sender, EventArgs e)
        {
            UniversalSelectPage(Source.Project != null
                ? Source.Project.Id
                : -1, Shared.Models.Transportation.GoodsRegistrationCollectionContext.Project, Shared.Models.PushNotifications.NotificationType.NotificationProject);
            ChangeState(Source.ShowSubProject && Source.Project != null, subprojectSection);
        }

        private void SubprojectSection_Click(object sender, EventArgs e)
        {
            // With a null or empty subproject list the tap does nothing.
            if (ViewModel.CurrentSubprojects != null && ViewModel.CurrentSubprojects.Count > 0)
            {
                UniversalSelectPage(Source.SubProject != null ? Source.SubProject.Id : -1, Shared.Models.Transportation.GoodsRegistrationCollectionContext.Subproject, Shared.Models.PushNotifications.NotificationType.NotificationSubProject);
            }
        }

        private void FlowSectionOnRowClicked(object sender, EventArgs e)
        {
            if (ViewModel.GoodsFlows != null && ViewModel.GoodsFlows.Count > 0)
            {
                // Opens only when flows are loaded; the current flow's id, or -1, is preselected.
                UniversalSelectPage(Source.Flow?.Id ?? -1, Shared.Models.Transportation.GoodsRegistrationCollectionContext.Flows, Shared.Models.PushNotifications.NotificationType.GoodsFlows);
            }
        }

        private void LocationSectionOnRowClicked(object sender, EventArgs e)
        {
            if (ViewModel.GoodsLocations != null && ViewModel.GoodsLocations.Count > 0)
            {
                UniversalSelectPage(Source.Location?.Id ?? -1, Shared.Models.Transportation.GoodsRegistrationCollectionContext.StorageLocations, Shared.Models.PushNotifications.NotificationType.StorageLocations);
            }
        }

        private void ProductCategorySection_Click(object sender, EventArgs e)
        {
            if (ViewModel.GoodsCategories != null && ViewModel.GoodsCategories.Count > 0)
            {
                // Preselection order: the first commodity's category id, then the current category
                // id, then -1.
                UniversalSelectPage(Source.Commodity != null && Source.Commodity.Count > 0 && Source.Commodity[0].Category != null
                    ? Source.Commodity[0].Category.Id
                    : ViewModel.CurrentGoodsCategory != null ? ViewModel.CurrentGoodsCategory.Id : -1, Shared.Models.Transportation.GoodsRegistrationCollectionContext.ProductCategory, Shared.Models.PushNotifications.NotificationType.NotificationGoodsCategory);
            }
        }

        private void ProductSection_Click(object sender, EventArgs e)
        {
            // A current category whose Id is int.MinValue switches to the separate Fenvarix
            // product picker; any other category uses the generic selector in product mode.
            if (ViewModel.CurrentGoodsCategory?.Id == int.MinValue)
            {
                ViewModel.CollectionContext = Shared.Models.Transportation.GoodsRegistrationCollectionContext.Product;

                Action<int> selectedIndexCallback = (position) =>
                {
                    // The chosen position is handed to UpdateFenvarixVvsProduct rather than to the
                    // generic selected index.
                    ViewModel.UpdateFenvarixVvsProduct(position);
                };


                SearchTermFenvarixCallback searchTermCallback = (searchTerm) =>
                {
                    // Stores the term in AhlVvsQuery and returns the view model's
                    // FenvarixVvsProducts list.
                    ViewModel.AhlVvsQuery = searchTerm;
                    return ViewModel.FenvarixVvsProducts;
                };


                RefreshFenvarixCallback refreshCallback = async () =>
                {
                    // A non-OK refresh shows an alert but still returns the current list, so the
                    // picker keeps showing its previous data.
                    var result = await ViewModel.GetAhslsellVvsProducts(true);

                    if (result.StatusCode != System.Net.HttpStatusCode.OK)
                    {
                        AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate(StringResources.Ok));
                    }

                    return ViewModel.FenvarixVvsProducts;
                };

                // The query is cleared before the picker opens, so it starts from an empty search.
                ViewModel.AhlVvsQuery = "";
                var adapter = new FenvarixAdapter(Activity, ViewModel.FenvarixVvsProducts);
                NavigationManager.ForwardToFenvarixProductSelectPage(selectedIndexCallback, adapter, searchTermCallback, refreshCallback);
            }
            else
            {
                UniversalSelectPage(Source.Commodity != null && Source.Commodity.Count > 0 ? Source.Commodity[0].Id : -1, Shared.Models.Transportation.GoodsRegistrationCollectionContext.Product, Shared.Models.PushNotifications.NotificationType.Goods, true);
            }

        }

        /// <summary>
        /// Each gallery action is routed back into the view model.
        /// </summary>
        private void PhotosSection_Click(object sender, EventArgs e)
        {
            Action afterResultCallback = () =>
            {
                ViewModel.SaveImages();
            };


            Action<ImageMetaData> selectResultCallback = (result) =>
            {
                ViewModel.AppendImage(result);
            };


            Action<int> removeImageCallback = (result) =>
            {
                ViewModel.RemoveImage(result);
            };


            // The two reset callbacks differ only in the flag passed to ResetImages.
            // Task.FromResult wraps its synchronous result in a completed task.
            Func<Task<BaseResult>> resetImagesCallback = () =>
            {
                return Task.FromResult(ViewModel.ResetImages(false));
            };
            Func<Task<BaseResult>> resetImagesAndSignaturesCallback = () =>
            {
                return Task.FromResult(ViewModel.ResetImages(true));
            };

            NavigationManager.ForwardToGalleryPageWRecycler(new GalleryAdapterRecycle(Activity, ViewModel.CurrentItem.Images), selectResultCallback, removeImageCallback, afterResultCallback, resetImagesCallback, resetImagesAndSignaturesCallback);
        }

        private void CommoditylistView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Resets the picker's static scroll offset so it opens at the top.
            CommodityPickerPage.ScrollPosition = 0;
            NavigationManager.Forward(typeof(CommodityPickerPage));
        }

        private void CommoditySection_Click(object sender, EventArgs e)
        {
            CommodityPickerPage.ScrollPosition = 0;
            NavigationManager.Forward(typeof(CommodityPickerPage));
        }

        private void SignSection_Click(object sender, EventArgs e)
        {
            // The drawn signature is stored directly on Source; the sign row is not refreshed
            // here.
            NavigationManager.ForwardToSignatureDrawPage((signature) =>
            {
                Source.Signature = signature;

            });
        }

        /// <summary>
        /// The handlers are detached and attached again around SetSignSection, because AssignEvents
        /// checks IsSigned to decide whether the sign row's handlers are wired.
        /// </summary>
        private void SignSection_Erase_Clicked(object sender, EventArgs e)
        {
            ViewModel.ResetSignature();
            UnassignEvents();
            SetSignSection();
            AssignEvents();

        }

        /// <summary>
        /// Detaches every handler first, so field edits and further taps cannot change the item
        /// during the save. They are attached again on failure, and on the new-item success path
        /// through Reload.
        /// </summary>
        private async void SaveButton_Click(object sender, EventArgs e)
        {
            UnassignEvents();

            // Uses the "saving and uploading" text when any image has a status other than Web or
            // Offline, and otherwise the plain saving text, formatted with the consumption label.
            ProgressManager.Message(string.Format(ViewModel.CurrentItem.Images.Any(x => x.Status != ImageStatus.Web && x.Status != ImageStatus.Offline) ? ViewModelBase.StringService.SavingUploadingFormatted : ViewModelBase.StringService.SavingFormatted, ViewModelBase.StringService.Consumption), true);

            var result = await ViewModel.SaveCurrentItemAsync();

            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AssignEvents();

                // Restores the button states from Source.Changed after the failed attempt.
                saveButton.Enabled = Source.Changed;
                cancelButton.Enabled = Source.Changed;

                // NotAcceptable marks a validation failure. When the toaster's callback runs, it
                // scrolls to and alarms the row named by result.InvalidMemberType.
                if (result.StatusCode == System.Net.HttpStatusCode.NotAcceptable)
                {
                    ToasterManager.Show(ToasterType.Alarm, result.Error, () =>
                    {
                        var scrollView = (View as ScrollView);
                        // The row's Top is relative to the field stack, so the stack's own Top is
                        // added to reach a scroll position. Example: stack at 300 px, row Top 480
                        // and 1 dp = 2 px give a scroll to 778.
                        var registrationHeaderHeight = fieldsStackTableView.Top;

                        if (scrollView != null)
                        {
                            View emphasizedSection = null;
                            // Codes not listed leave emphasizedSection null, which skips the
                            // scroll and alarm.
                            switch (result.InvalidMemberType)
                            {
                                case GoodsValidationErrorCode.DateIsRequired:
                                    emphasizedSection = subprojectSection;
                                    break;
                                case GoodsValidationErrorCode.ProjectIsMissing:
                                case GoodsValidationErrorCode.ProjectNotFound:
                                    emphasizedSection = projectSection;
                                    break;
                                case GoodsValidationErrorCode.InvalidOrMissingSubProject:
                                case GoodsValidationErrorCode.SubProjectDoesNotExist:
                                case GoodsValidationErrorCode.SubProjectDoesNotBelongToTheProject:
                                    emphasizedSection = subprojectSection;
                                    break;
                                case GoodsValidationErrorCode.GoodsFlowNotFound:
                                    emphasizedSection = flowSection;
                                    break;
                                case GoodsValidationErrorCode.GoodsLocationNotFound:
                                    emphasizedSection = locationSection;
                                    break;
                                // An edited item points at the product row. A new item points at
                                // whichever commodity row SetCommoditySection made visible.
                                case GoodsValidationErrorCode.GoodsCategoryIsNotFound:
                                    if (IsEditing)
                                    {
                                        emphasizedSection = productSection;
                                    }
                                    else
                                    {
                                        if (commoditySection.Visibility == ViewStates.Visible)
                                        {
                                            emphasizedSection = commoditySection;
                                        }
                                        else
                                        {
                                            emphasizedSection = commodityListSection;
                                        }
                                    }
                                    break;
                                case GoodsValidationErrorCode.GoodsIsNotFound:
                                case GoodsValidationErrorCode.GoodsDoesNotBelongToTheCompany:
                                case GoodsValidationErrorCode.GoodsIdIsMissing:
                                    if (IsEditing)
                                    {
                                        emphasizedSection = productSection;
                                    }
                                    else
                                    {
                                        if (commoditySection.Visibility == ViewStates.Visible)
                                        {
                                            emphasizedSection = commoditySection;
                                        }
                                        else
                                        {
                                            emphasizedSection = commodityListSection;
                                        }

                                    }
                                    break;
                                // Amount codes point at the quantity row.
                                case GoodsValidationErrorCode.AmountIsMissing:
                                case GoodsValidationErrorCode.CouldNotUpdateAmount:
                                    emphasizedSection = quontitySection;
                                    break;
                                case GoodsValidationErrorCode.GoodsConsumptionDciNumberIsMissing:
                                    emphasizedSection = noSection;
                                    break;
                            }

                            if (emphasizedSection != null)
                            {
                                scrollView.SmoothScrollTo(0, registrationHeaderHeight + emphasizedSection.Top - ValueConverterManager.DpToPx(1));
                                ((IValidationField)emphasizedSection).Alarm(true);
                            }
                        }
                    });
                }
                else
                {
                    // Other failures show an alert. For a new item the alert gets a retry action
                    // that re-runs this handler with null arguments, which it never reads.
                    if (CurrentItem.IsEditing)
                    {
                        AlertManager.ShowFromRegistrationEdit(result);
                    }
                    else
                    {
                        AlertManager.ShowFromRegistration(result, () => { SaveButton_Click(null, null); });
                    }
                }
                // Skips the success path below.
                return;
            }

            // Runs only if the fragment still has a view, after a 200 ms delay, before the
            // progress indicator ends.
            View?.PostDelayed(() =>
            {
                ProgressManager.End();

                // An edited item goes back after the success toaster. A new item runs Reload,
                // which rebuilds the form and re-attaches the handlers.
                if (Source.IsEditing)
                {
                    ToasterManager.Show(ToasterType.Successful, LocalizationManager.Translate(StringResources.ConsumptionUpdated), () =>
                    {
                        NavigationManager.Backward();
                    });

                }
                else
                {
                    ToasterManager.Show(ToasterType.Successful, LocalizationManager.Translate(StringResources.ConsumptionSaved), Reload);

                }
            }, 200);
        }

        /// <summary>
        /// Navigates back and ends the progress indicator only when the base page's TryCancel
        /// reports true.
        /// </summary>
        protected async void CancelButton_Click(object sender, EventArgs e)
        {
            if (await TryCancel(true))
            {
                NavigationManager.Backward();
                ProgressManager.End();
            }
        }

        public static void SetListViewHeightBasedOnChildren()
        {

        }

        /// <summary>
        /// Handlers are detached before Initialize and attached after it, so no field setter fires
        /// a handler while the rows are refilled.
        /// </summary>
        public void Reload()
        {
            UnassignEvents();
            Initialize();

            if (View is ScrollView scrollView)
            {
                // Posted so the scroll runs after the refilled rows have been laid out.
                scrollView.Post(() =>
                {
                    scrollView.SmoothScrollTo(0, 0);
                });
            }

            AssignEvents();
        }

        public override void OnResume()
        {
            base.OnResume();

            // The soft keyboard is hidden both when the page resumes and when it pauses, so an
            // open field keyboard does not persist across navigation.
            KeyboardManager.HideSoftKeyboard(Activity.Window.DecorView.WindowToken);   
        }

        public override void OnPause()
        {
            base.OnPause();

            KeyboardManager.HideSoftKeyboard(Activity.Window.DecorView.WindowToken);
        }

        protected void SaveButtonState()
        {
            saveButton.Text = LocalizationManager.Translate(Source.IsEditing ? StringResources.SaveChanges : StringResources.Save);
        }

        /// <summary>
        /// Hidden rows use Gone rather than Invisible, so they take no space. The Top offsets used
        /// to scroll to an invalid row depend on this.
        /// </summary>
        protected void ChangeState(bool isAvailable, View sectionView, View separatorView = null)
        {
            sectionView.Visibility = isAvailable ? ViewStates.Visible : ViewStates.Gone;
            if (separatorView != null)
            {
                separatorView.Visibility = isAvailable ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        public void OnTimeSet(TimePicker view, int hourOfDay, int minute)
        {
            var time = new TimeSpan(hourOfDay, minute * timePicker.MinutesInterval, 0);
        }

        /// <summary>
        /// A collection context of None keeps the view model's current CollectionContext and
        /// CurrentNotificationType; TypeSection_Click relies on this after setting the context
        /// itself.
        /// </summary>
        protected void UniversalSelectPage(int id, Shared.Models.Transportation.GoodsRegistrationCollectionContext collectionContext = Shared.Models.Transportation.GoodsRegistrationCollectionContext.None, Shared.Models.PushNotifications.NotificationType notificationType = Shared.Models.PushNotifications.NotificationType.None, bool useProducts = false)
        {
            if (collectionContext != Shared.Models.Transportation.GoodsRegistrationCollectionContext.None)
            {
                ViewModel.CollectionContext = collectionContext;
                ViewModel.CurrentNotificationType = notificationType;
            }


            Action<int> selectedIndexCallback = (position) =>
            {
                // The chosen position goes into ContextAwareSelectedIndex, so the view model
                // applies it to whichever collection context is active.
                ViewModel.ContextAwareSelectedIndex = position;
            };


            SearchTermCallback searchTermCallback = (searchTerm) =>
            {
                ViewModel.ContextAwareSearchTerm = searchTerm;
                return ViewModel.ContextAwareCollection;
            };


            RefreshCallback refreshCallback = async () =>
            {
                // A non-OK refresh shows an alert and still returns the existing collection.
                var result = await ViewModel.RefreshContextAwareCollectionAsync();

                if (result.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate(StringResources.Ok));
                }

                return ViewModel.ContextAwareCollection;
            };

            Adapters.UniversalSelectPageAdapters.IUpdateAll adapter;
            // useProducts chooses the product adapter. SelectedId marks the preselected entry, and
            // -1 leaves none marked.
            if (!useProducts)
            {
                adapter = new UniversalSelectAdapter(Activity, ViewModel.ContextAwareCollection, Resource.Layout.listview_item_universal_select) 
                { SelectedId = id };
            }
            else
            {
                adapter = new UniversalSelectProductsAdapter(Activity, ViewModel.ContextAwareCollection) 
                { SelectedId = id };
            }


            NavigationManager.ForwardToUniversalSelectPage(selectedIndexCallback, adapter, searchTermCallback, refreshCallback, null, ViewModel, null, "", null);
        }

        /// <summary>
        /// Records which field the picker is for, applies the minute step and the start time, and
        /// clears the title before showing the dialog.
        /// </summary>
        protected void ShowTimePicker(TimeSpan setTime, TransportationRegistrationTimePickerType type, int minutesInterval = 1)
        {
            currentTimePickerType = type;
            timePicker.MinutesInterval = minutesInterval;
            timePicker.UpdateTime(setTime.Hours, setTime.Minutes);
            timePicker.SetTitle(string.Empty);
            timePicker.Show();
        }
        /// <summary>
        /// Static, so the saved offset is shared by every instance of this page until Erase sets it
        /// to 0.
        /// </summary>
        public static int ScrollPosition { get; set; }

        public void OnViewAttachedToWindow(View attachedView)
        {
            // Posted so the restore runs after layout, when the content is tall enough to scroll
            // to the saved offset.
            attachedView.Post(() =>
            {

                attachedView.ScrollTo(0, ScrollPosition);
            });
        }

        public void OnViewDetachedFromWindow(View detachedView)
        {
            // Saves the root view's vertical scroll when it leaves the window, for
            // OnViewAttachedToWindow to restore.
            ScrollPosition = detachedView.ScrollY;
        }

        /// <summary>
        /// Resets the stored offset so the next attach starts at the top.
        /// </summary>
        public static void Erase()
        {
            ScrollPosition = 0;
        }
    }
}
