/*
 * Builds and runs a form for registering or editing a goods production: the GoodsViewModel
 * singleton's current item, read as a GoodsProduction. OnCreateView finds every section view and
 * calls Initialize, which fills each section from the item and sets the page's cancel callbacks.
 * Handlers attached in AssignEvents either write edits straight back to the item or open picker
 * pages whose callbacks write into the shared view model. SaveButton_Click saves through the view
 * model. On failure it points the user at the invalid field or offers a forced re-save; on success
 * it either goes back or reloads the form. The root view's scroll offset is kept in a static
 * property between detach and attach.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using global::Android.Views;
using global::Android.Widget;
using global::Android.OS;
using global::Android.App;
using MidaTo.Shared;
using MidaTo.Shared.ViewModels;
using MidaTo.Android.Managers;
using MidaTo.Android.Adapters;
using global::Android.Content.PM;
using MidaTo.Android.Controls;
using MidaTo.Android.Pages;
using MidaTo.Android.Pages.Popups;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models;
using MidaTo.Android.Adapters.Recycler;
using MidaTo.Android.Adapters.UniversalSelectPageAdapters;
using MidaTo.Shared.Models.Goods;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Transportation;

namespace MidaTo.Android
{
    /// <summary>
    /// Implements the attach-state listener on its own root view so the vertical scroll offset can
    /// be stored on detach and restored on the next attach.
    /// </summary>
    public class ProductionRegistrationPage : BaseCancalablePage, View.IOnAttachStateChangeListener
    {
        /// <summary>
        /// Reference to the current item taken when Initialize runs; the category, product, amount
        /// and commodity sections read it, and the forced-save popup sets its Force flag. It is
        /// refreshed only by Initialize, so it keeps pointing at the old item if the view model
        /// swaps CurrentItem in between.
        /// </summary>
        private GoodsProduction Source;

        /// <summary>
        /// Created only when the commodity list is shown, that is for a new item that already has
        /// commodities.
        /// </summary>
        private ConsumptionCommodityListAdapter adapter;

        MidaToButton saveButton;
        MidaToButton cancelButton;
        MidaToFieldMultiLineEditView commentSection;
        MidaToFieldSelectView dateSection;
        MidaToFieldSelectView machineUsedSection;
        MidaToFieldSelectView projectSection;
        MidaToFieldSelectView subprojectSection;
        MidaToFieldSelectView productCategorySection;
        MidaToFieldSelectView productSection;
        MidaToFieldSelectView signSection;
        MidaToFieldGalleryView photosSection;
        MidaToFieldSingleLineEditView durationSection;
        MidaToFieldSingleLineEditView fuelSection;
        MidaToFieldSingleLineEditView amountSection;
        MidaToTextView headerTextView;
        MidaToStackTableView fieldsStackTableView;
        FrameLayout signedInfoSection;
        ListView commoditylistView;
        View commodityFootertView;
        MidaToCommodityLinerLayout commodityListSection;
        MidaToFieldSelectView commoditySection;

        /// <summary>
        /// Every read goes to the same singleton, so selections made on picker pages through this
        /// view model are seen here without being passed back.
        /// </summary>
        public GoodsViewModel ViewModel
        {
            get { return GoodsViewModel.Instance; }
        }

        /// <summary>
        /// A stored item has a positive Id, so 0 or a negative Id counts as a new registration. The
        /// header, the error alert and SaveButtonState test CurrentItem.IsEditing instead, which is
        /// a separate property.
        /// </summary>
        public bool IsEditing { get => ViewModel.CurrentItem.Id > 0; }
        /// <summary>
        /// The as-cast yields null when the current item is not a GoodsProduction; apart from
        /// SignedInfoSection and the event wiring, the setters dereference it without a check, so
        /// the page needs a GoodsProduction to be current.
        /// </summary>
        public GoodsProduction CurrentItem { get => ViewModel.CurrentItem as GoodsProduction; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(MidaTo.Android.Resource.Layout.Production, null);


            // Registered on the inflated root so OnViewAttachedToWindow and
            // OnViewDetachedFromWindow receive the view whose ScrollY is saved and restored.
            view.AddOnAttachStateChangeListener(this);

            //Producing header
            headerTextView = view.FindViewById<MidaToTextView>(MidaTo.Android.Resource.Id.headerTextView);
            // Date section
            dateSection = view.FindViewById<MidaToFieldSelectView>(MidaTo.Android.Resource.Id.dateSection);
            //Project Section
            projectSection = view.FindViewById<MidaToFieldSelectView>(MidaTo.Android.Resource.Id.projectSection);
            subprojectSection = view.FindViewById<MidaToFieldSelectView>(MidaTo.Android.Resource.Id.subprojectSection);
            productCategorySection = view.FindViewById<MidaToFieldSelectView>(MidaTo.Android.Resource.Id.productCategorySection);
            productSection = view.FindViewById<MidaToFieldSelectView>(MidaTo.Android.Resource.Id.productSection);
            //Commodity Section
            amountSection = view.FindViewById<MidaToFieldSingleLineEditView>(MidaTo.Android.Resource.Id.amountSection);
            fuelSection = view.FindViewById<MidaToFieldSingleLineEditView>(MidaTo.Android.Resource.Id.fuelSection);
            durationSection = view.FindViewById<MidaToFieldSingleLineEditView>(MidaTo.Android.Resource.Id.durationSection);
            machineUsedSection = view.FindViewById<MidaToFieldSelectView>(MidaTo.Android.Resource.Id.machineUsedSection);
            //Comment Section
            commentSection = view.FindViewById<MidaToFieldMultiLineEditView>(MidaTo.Android.Resource.Id.commentSection);
            photosSection = view.FindViewById<MidaToFieldGalleryView>(MidaTo.Android.Resource.Id.photosSection);
            signSection = view.FindViewById<MidaToFieldSelectView>(MidaTo.Android.Resource.Id.signSection);
            signedInfoSection = view.FindViewById<FrameLayout>(MidaTo.Android.Resource.Id.signedInfoSection);
            //Footer
            saveButton = view.FindViewById<MidaToButton>(MidaTo.Android.Resource.Id.SaveBtn);
            cancelButton = view.FindViewById<MidaToButton>(MidaTo.Android.Resource.Id.CancelBtn);

            //Vertical Scroll View
            fieldsStackTableView = view.FindViewById<MidaToStackTableView>(MidaTo.Android.Resource.Id.StackLayout);


            commoditylistView = view.FindViewById<ListView>(MidaTo.Android.Resource.Id.commoditylistView);
            commodityFootertView = view.FindViewById<View>(MidaTo.Android.Resource.Id.commodityFootertView);
            commodityListSection = view.FindViewById<MidaToCommodityLinerLayout>(MidaTo.Android.Resource.Id.commodityListSection);
            commoditySection = view.FindViewById<MidaToFieldSelectView>(MidaTo.Android.Resource.Id.commoditySection);


            // Must come after all the FindViewById lookups, because every Set... method writes
            // into these fields.
            Initialize();

            return view;
        }

        private void Initialize()
        {
            // Captured before the section setters run, since several of them read Source rather
            // than CurrentItem.
            Source = ViewModel.CurrentItem as GoodsProduction;

            //Header Section
            SetHeaderSection();

            //Items field

            SetDateSection();
            SetProjectSection();
            SetSubProjectSection();
            SetProductCategorySection();
            SetProductSection();
            SetCommoditySection();

            SetAmountSection();
            SetFuelSection();
            SetDurationSection();
            SetMachineUsedSection();
            //Comment Section
            SetCommentSection();
            //Photos Section
            SetPhotosSection();
            SetSignSection();
            SignedInfoSection();

            //Footer Section
            FooterSection();

            // The base page uses these two callbacks for a normal cancel and a forced one; both
            // discard the current item through the view model, the second with force: true.
            TryCancelModelCallback = () => ViewModel.CancelCurrentItemAsync();
            ForceCancelModelCallback = () => ViewModel.CancelCurrentItemAsync(force: true);
        }

        protected void SignedInfoSection()
        {
            // The only setter that checks CurrentItem for null; the panel is shown only for a
            // signed item.
            if (CurrentItem != null && CurrentItem.IsSigned)
                signedInfoSection.Visibility = ViewStates.Visible;
            else
                signedInfoSection.Visibility = ViewStates.Gone;
        }


        protected void FooterSection()
        {
            if (IsEditing)
                saveButton.Text = LocalizationManager.Translate("SaveChanges");
            else
                saveButton.Text = LocalizationManager.Translate("Save");

            // Save starts disabled and Cancel hidden until the item reports changes; after that
            // ViewModel_CurrentItem_EditStateChanged keeps both in step with the item's edit
            // state.
            saveButton.Enabled = CurrentItem.Changed;
            cancelButton.Visibility = CurrentItem.Changed ? ViewStates.Visible : ViewStates.Gone;
        }

        private void SetHeaderSection()
        {
            headerTextView.Text = LocalizationManager.Translate(CurrentItem.IsEditing ? "EditProduction" : "RegisterGoodsProduction");
        }

        private void SetDateSection()
        {
            var date = DateTime.Today;
            // DateTime.MinValue marks an unset date. In that case today's date is written into the
            // item, so a new registration always carries a date even if the user never opens the
            // calendar.
            if (CurrentItem.Date != DateTime.MinValue)
            {
                date = CurrentItem.Date;
            }
            else
            {
                CurrentItem.Date = date;
            }

            dateSection.Value = TimeHelper.DisplayDateFormat(date);
            // A signed registration keeps its date locked; the same !IsSigned rule disables the
            // category, product, amount and sign sections.
            dateSection.Enabled = !CurrentItem.IsSigned;

        }
        private void SetProjectSection()
        {
            // The hint is the translation of a key that the view model returns for the Project
            // property; the value shows the project name, or nothing when no project is set.
            projectSection.ValueHint = LocalizationManager.Translate(ViewModel.Get(() => CurrentItem.Project));
            projectSection.Value = CurrentItem.Project != null ? CurrentItem.Project.Name : null;
        }

        private void SetSubProjectSection()
        {
            // The subproject row appears only when the item allows subprojects and a project has
            // already been chosen.
            ChangeState(CurrentItem.ShowSubProject && CurrentItem.Project != null, subprojectSection);

            // With subprojects loaded, the hint reads "Select" when a choice is mandatory and is
            // empty otherwise; with none loaded, it says that no subproject is registered.
            if (ViewModel.CurrentSubprojects != null && ViewModel.CurrentSubprojects.Count > 0)
            {
                if (CurrentItem.MandatorySubProjectSelection)
                {
                    subprojectSection.ValueHint = LocalizationManager.Translate("Select");
                }
                else if (ViewModel.CurrentSubprojects.Count > 0)
                {
                    subprojectSection.ValueHint = string.Empty;
                }
            }
            else
            {
                subprojectSection.ValueHint = LocalizationManager.Translate("NoSubprojectRegistered");
            }

            subprojectSection.Value = CurrentItem.SubProject != null ? CurrentItem.SubProject.Name : null;
            // The row can be cleared only when the registration rules do not require a subproject
            // and one is currently set.
            subprojectSection.IsErasable = !RegistrationRules.Instance.MandatorySubProjectSelection && CurrentItem.SubProject != null;
        }

        private void SetProductCategorySection()
        {
            productCategorySection.Enabled = !CurrentItem.IsSigned;
            // The category shown is the first commodity's category when there is one; otherwise it
            // falls back to the view model's current goods category, or to nothing. For example,
            // commodities [A(category X), B] show X.
            if (Source.Commodity != null && Source.Commodity.Count > 0 && Source.Commodity[0].Category != null)
                productCategorySection.Value = Source.Commodity[0].Category.Name;
            else
                productCategorySection.Value = ViewModel.CurrentGoodsCategory != null ? ViewModel.CurrentGoodsCategory.Name : null;

            // The category row is visible only while editing; new registrations pick goods through
            // the commodity section instead.
            ChangeState(Source.IsEditing, productCategorySection);
        }
        private void SetProductSection()
        {
            productSection.Enabled = !CurrentItem.IsSigned;
            productSection.ValueHint = LocalizationManager.Translate("Select");
            productSection.Value = Source.Commodity != null && Source.Commodity.Count > 0 ? Source.Commodity[0].Name : null;

            ChangeState(Source.IsEditing, productSection);
        }

        private void SetAmountSection()
        {
            amountSection.Enabled = !CurrentItem.IsSigned;

            // Amount
            amountSection.ValueHint = LocalizationManager.Translate(ViewModel.Get(() => CurrentItem.Amount));
            ChangeState(Source.IsEditing, amountSection);
            // double.MinValue marks an unset amount and is shown as an empty field rather than as
            // a number.
            amountSection.Value = CurrentItem.Amount != double.MinValue ? NumbersManager.Convert(CurrentItem.Amount) : string.Empty;
        }

        private void SetCommoditySection()
        {
            // In edit mode the single product is edited through the product section, so both
            // commodity views are hidden. A new item with commodities shows the list, and a new
            // item with none shows the picker row.
            if (Source.IsEditing)
            {
                commoditySection.Visibility = ViewStates.Gone;
                commodityListSection.Visibility = ViewStates.Gone;
            }
            else if (Source.Commodity.Count > 0)
            {
                commoditySection.Visibility = ViewStates.Gone;
                commodityListSection.Visibility = ViewStates.Visible;
                adapter = new ConsumptionCommodityListAdapter(Activity, Source.Commodity);
                commoditylistView.Adapter = adapter;
                // The list's own scrolling is turned off because it sits inside the page's scroll
                // view. Its height is instead set to fit all rows.
                commoditylistView.VerticalScrollBarEnabled = false;
                commoditylistView.SetScrollContainer(false);
                // Each row is built and measured with an unspecified size. The list height becomes
                // the sum of the row heights plus one divider between each pair of rows. For
                // example, 3 rows of 100 px with a 2 px divider give 300 + 2 × 2 = 304 px.
                int totalHeight = 0;
                for (int i = 0; i < adapter.Count; i++)
                {
                    View listItem = adapter.GetView(i, null, commoditylistView);
                    // Each measured row gets wrap-content layout params before it is measured.
                    listItem.LayoutParameters = new ActionBar.LayoutParams(ActionBar.LayoutParams.WrapContent, ActionBar.LayoutParams.WrapContent);
                    listItem.Measure(0, 0);
                    totalHeight += listItem.MeasuredHeight;
                }

                ViewGroup.LayoutParams par = commoditylistView.LayoutParameters;
                par.Height = totalHeight + (commoditylistView.DividerHeight * (adapter.Count - 1));
                commoditylistView.LayoutParameters = par;
            }
            else
            {
                commodityListSection.Visibility = ViewStates.Gone;
                commoditySection.Visibility = ViewStates.Visible;
            }
        }

        private void SetFuelSection()
        {
            // The fuel field is shown only when the item tracks fuel consumption; a null value
            // appears as an empty field.
            if (CurrentItem.ShowFuelConsumption)
                fuelSection.Value = CurrentItem.FuelConsumption.HasValue ? CurrentItem.FuelConsumption.ToString() : string.Empty;
            else
                fuelSection.Visibility = ViewStates.Gone;
        }

        private void SetDurationSection()
        {
            // The duration field follows the same pattern, under the ShowTime flag.
            if (CurrentItem.ShowTime)
                durationSection.Value = CurrentItem.Duration.HasValue ? CurrentItem.Duration.ToString() : string.Empty;
            else
                durationSection.Visibility = ViewStates.Gone;
        }

        private void SetMachineUsedSection()
        {
            // The machine row is shown or hidden by ShowMachine, and a value is written only when
            // the row is shown.
            ChangeState(CurrentItem.ShowMachine, machineUsedSection);

            machineUsedSection.ValueHint = null;

            if (CurrentItem.ShowMachine)
            {
                machineUsedSection.Value = CurrentItem.Machine != null ? CurrentItem.Machine.Name : null;
            }
        }

        private void SetCommentSection()
        {
            // The comment row is always visible, and its value is the item's comment as stored.
            ChangeState(true, commentSection);
            commentSection.Value = CurrentItem.Comment;
        }

        private void SetPhotosSection()
        {
            // Shows the photo count as text, or nothing when there are no images; Images is
            // expected to be non-null.
            var imageCount = CurrentItem.Images.Count;

            photosSection.Value = imageCount > 0 ? imageCount.ToString() : null;
        }

        private void SetSignSection()
        {
            signSection.ValueHint = null;
            signSection.Enabled = !CurrentItem.IsSigned;

            // A signature can be erased only while the item is unsigned and a signature exists.
            signSection.IsErasable = !CurrentItem.IsSigned && CurrentItem.Signature != null;

            signSection.Value = CurrentItem.Signature != null ? CurrentItem.Signature.Name : null;
        }



        /// <summary>
        /// Subscribes every section handler. The sign handlers are attached only for an unsigned
        /// item, so a signed one cannot reach the signature page. The item's EditStateChanged is
        /// also hooked so the footer buttons follow edits. Each call adds the handlers again, so it
        /// must be paired with UnassignEvents to avoid running handlers twice.
        /// </summary>
        protected override void AssignEvents()
        {
            dateSection.RowClicked += DateSection_RowClicked;

            projectSection.RowClicked += ProjectSection_RowClicked;
            subprojectSection.RowClicked += SubprojectSection_RowClicked;
            subprojectSection.EraseClicked += OnEraseSubProject_Click;
            productCategorySection.RowClicked += ProductCategorySection_RowClicked;
            productSection.RowClicked += ProductSection_RowClicked;
            commoditylistView.ItemClick += CommoditylistView_ItemClick;
            commodityListSection.Click += CommoditySection_Click;
            commoditySection.RowClicked += CommoditySection_Click;

            machineUsedSection.RowClicked += MachineUsedSection_RowClicked;
            commentSection.ValueChanged += CommentSection_ValueChanged;
            photosSection.RowClicked += PhotosSection_RowClicked;
            saveButton.Click += SaveButton_Click;
            cancelButton.Click += CancelButton_Click;

            amountSection.ValueChanged += AmountSection_ValueChanged;
            fuelSection.ValueChanged += FuelSection_ValueChanged;
            durationSection.ValueChanged += DurationSection_ValueChanged;

            if (CurrentItem != null)
            {
                if (!CurrentItem.IsSigned)
                {
                    signSection.RowClicked += SignSection_RowClicked;
                    signSection.EraseClicked += SignSection_Erase_Clicked;
                }

                CurrentItem.EditStateChanged += ViewModel_CurrentItem_EditStateChanged;
            }

        }

        private void CommoditySection_Click(object sender, EventArgs e)
        {
            // Resets the picker page's static scroll offset so the product picker opens at the
            // top.
            ProductPickerPage.ScrollPosition = 0;
            NavigationManager.Forward(typeof(ProductPickerPage), false);
        }
        private void CommoditylistView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            ProductPickerPage.ScrollPosition = 0;
            NavigationManager.Forward(typeof(ProductPickerPage), false);
        }

        /// <summary>
        /// Removes everything AssignEvents may have added. The sign handlers are removed without a
        /// check, which is harmless because removing a delegate that was never added does nothing
        /// in C#.
        /// </summary>
        protected override void UnassignEvents()
        {
            dateSection.RowClicked -= DateSection_RowClicked;

            projectSection.RowClicked -= ProjectSection_RowClicked;
            subprojectSection.RowClicked -= SubprojectSection_RowClicked;
            subprojectSection.EraseClicked -= OnEraseSubProject_Click;
            productCategorySection.RowClicked -= ProductCategorySection_RowClicked;
            productSection.RowClicked -= ProductSection_RowClicked;
            commoditylistView.ItemClick -= CommoditylistView_ItemClick;
            commodityListSection.Click -= CommoditySection_Click;
            commoditySection.RowClicked -= CommoditySection_Click;
            commentSection.ValueChanged -= CommentSection_ValueChanged;
            photosSection.RowClicked -= PhotosSection_RowClicked;
            signSection.RowClicked -= SignSection_RowClicked;
            signSection.EraseClicked -= SignSection_Erase_Clicked;
            machineUsedSection.RowClicked -= MachineUsedSection_RowClicked;
            cancelButton.Click -= CancelButton_Click;
            saveButton.Click -= SaveButton_Click;

            amountSection.ValueChanged -= AmountSection_ValueChanged;
            fuelSection.ValueChanged -= FuelSection_ValueChanged;
            durationSection.ValueChanged -= DurationSection_ValueChanged;
            if (CurrentItem != null)
            {
                CurrentItem.EditStateChanged -= ViewModel_CurrentItem_EditStateChanged;
            }
        }


        private void OnEraseSubProject_Click(object sender, EventArgs e)
        {
            // Clears the subproject on the item and redraws the row, which also updates its hint
            // and hides the erase control.
            CurrentItem.SubProject = null;
            SetSubProjectSection();
        }
        private void DateSection_RowClicked(object sender, EventArgs e)
        {
            // The calendar result is only written to the item; the date row shows the new value
            // the next time the sections are initialized.
            ResultDateTimeCallback resultDateTimeCallback = async (DateTime result) =>
            {
                CurrentItem.Date = result;
            };

            // Opens the calendar on the item's date, or on today when the date is still unset.
            NavigationManager.ForwardToUniversalSingleChoiceCalendarPage(CurrentItem.Date != DateTime.MinValue ?
                        CurrentItem.Date : DateTime.Today.Date, resultDateTimeCallback);
        }

        private void ProjectSection_RowClicked(object sender, EventArgs e)
        {
            // -1 is passed when nothing is selected, so no row starts marked as selected.
            UniversalSelectPage(CurrentItem.Project != null ? CurrentItem.Project.Id : -1, GoodsRegistrationCollectionContext.Project, NotificationType.Project);
        }

        private void SubprojectSection_RowClicked(object sender, EventArgs e)
        {
            // Does nothing when there are no subprojects to choose from, matching the
            // "NoSubprojectRegistered" hint.
            if (ViewModel.CurrentSubprojects != null && ViewModel.CurrentSubprojects.Count > 0)
            {
                UniversalSelectPage(CurrentItem.SubProject != null ? CurrentItem.SubProject.Id : -1, GoodsRegistrationCollectionContext.Subproject, NotificationType.SubProject);
            }
        }

        private void ProductCategorySection_RowClicked(object sender, EventArgs e)
        {
            if (ViewModel.GoodsCategories != null && ViewModel.GoodsCategories.Count > 0)
            {
                // The preselected category is chosen in this order: the view model's current
                // category, then the product's category, then -1 for none.
                UniversalSelectPage(ViewModel.CurrentGoodsCategory != null ? ViewModel.CurrentGoodsCategory.Id : CurrentItem.Product != null && CurrentItem.Product.Category != null ? CurrentItem.Product.Category.Id : -1, GoodsRegistrationCollectionContext.ProductCategory, NotificationType.productCategory);
            }
        }

        private void ProductSection_RowClicked(object sender, EventArgs e)
        {
            if (ViewModel.Products != null && ViewModel.Products.Count > 0)
            {
                // The final true makes UniversalSelectPage use the products adapter instead of the
                // generic one.
                UniversalSelectPage(CurrentItem.Product != null ? CurrentItem.Product.Id : -1, GoodsRegistrationCollectionContext.Product, NotificationType.product, true);
            }
        }

        private void AmountSection_ValueChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            // Each keystroke converts the field text and stores it as the item's amount.
            CurrentItem.Amount = NumbersManager.Convert<double>(amountSection.Value);
        }

        private void FuelSection_ValueChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            // The nullable conversion lets an empty field set the fuel value to null rather than
            // to a number.
            CurrentItem.FuelConsumption = NumbersManager.ConvertToNullable<double>(fuelSection.Value);
        }

        private void DurationSection_ValueChanged(object sender, EventArgs e)
        {
            CurrentItem.Duration = NumbersManager.ConvertToNullable<double>(durationSection.Value);
        }

        private void MachineUsedSection_RowClicked(object sender, EventArgs e)
        {
            // Machine selection has two levels: the user picks a category first, then a vehicle.
            // Setting the index to -1 means no category is chosen yet, and getSelectedGategory
            // must not run until resultCategoryCallback has set a valid index.
            ViewModel.CurrentMachineCategoryIndex = -1;
            ViewModel.CollectionContext = GoodsRegistrationCollectionContext.Vehicle;

            Action<int> resultCallback = (position) =>
            {
                ViewModel.ContextAwareSelectedIndex = position;
            };

            SearchTermCallback searchTermCallback = (searchTerm) =>
            {
                //Tudom, hogy ez hülyeségnek tűnik, de a callbackek futtatása közben megváltozhat az aktuális Gategory
                ViewModel.CollectionContext = GoodsRegistrationCollectionContext.Vehicle;
                // The search term filters the view model's context-aware collection, and that
                // filtered collection is what the picker gets back.
                ViewModel.ContextAwareSearchTerm = searchTerm;
                return ViewModel.ContextAwareCollection;
            };

            RefreshCallback refreshCallback = async () =>
            {
                // Reloads the vehicles for the active context and then returns the current
                // collection.
                await ViewModel.RefreshContextAwareCollectionAsync();
                return ViewModel.ContextAwareCollection;
            };


            // Runs when the picker switches to categories: notifications are tagged as category
            // updates, and the category list is returned.
            MachineSelectPageParameters.FetchCollectionCallback getMachinesCallback = () =>
            {
                ViewModel.CurrentNotificationType = NotificationType.machineCategory;
                return ViewModel.MachineCategories;
            };

            // A chosen category's position is stored, and notifications go back to vehicle mode so
            // that the vehicle list for that category is the next list fetched.
            Action<int> resultCategoryCallback = (position) =>
            {
                ViewModel.CurrentMachineCategoryIndex = position;
                ViewModel.CurrentNotificationType = NotificationType.vehicle;
            };

            SearchTermCallback searchCategoryTermCallback = (searchTerm) =>
            {
                ViewModel.MachinesCategoriesSearchTerm = searchTerm;
                return ViewModel.MachineCategories;
            };

            RefreshCallback refreshCategoryCallback = async () =>
            {
                // force: true makes the view model fetch the machine categories again instead of
                // reusing what it has.
                await ViewModel.GetMachineCategoriesAsync(force: true);
                return ViewModel.MachineCategories;
            };

            // Sets the vehicle context and notification type again before reading, since the
            // category callbacks change the notification type.
            MachineSelectPageParameters.FetchCollectionCallback getVehiclesCallback = () =>
            {
                ViewModel.CurrentNotificationType = NotificationType.vehicle;
                ViewModel.CollectionContext = GoodsRegistrationCollectionContext.Vehicle;

                return ViewModel.ContextAwareCollection;
            };

            // Reads the category at CurrentMachineCategoryIndex, which is -1 until a category is
            // picked. Indexing with -1 would throw, so this depends on resultCategoryCallback
            // having run first.
            MachineSelectPageParameters.GetGategory getSelectedGategory = () =>
            {
                return new MachineCategoryData
                {
                    CategoryId = ViewModel.MachineCategories[ViewModel.CurrentMachineCategoryIndex].Id,
                    CategoryName = ViewModel.MachineCategories[ViewModel.CurrentMachineCategoryIndex].Name
                };
            };

            // The id of the current machine, or -1 when none is set, becomes the preselected row.
            // The view model is passed as the listener for push updates.
            MachineSelectPageParameters selectPageParameters = new MachineSelectPageParameters
            {
                SelectedId = (ViewModel.CurrentItem as GoodsProduction).Machine != null ? (ViewModel.CurrentItem as GoodsProduction).Machine.Id : -1,
                PushListener = ViewModel,
                GetMachinesCallback = getVehiclesCallback,
                ResultCallback = resultCallback,
                SearchTermCallback = searchTermCallback,
                RefreshCallback = refreshCallback,
                CategoryCickedCallback = getMachinesCallback,
                CategoryResultCallback = resultCategoryCallback,
                CategorySearchTermCallback = searchCategoryTermCallback,
                CategoryRefreshCallback = refreshCategoryCallback,
                GetSelectedGategory = getSelectedGategory
            };
            NavigationManager.ForwardToUniversalMachineSelectPage(selectPageParameters);
        }

        private void CommentSection_ValueChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            CurrentItem.Comment = commentSection.Value;
        }

        private void PhotosSection_RowClicked(object sender, EventArgs e)
        {
            // The picker page receives callbacks that save, add and remove images on the view
            // model. The two reset callbacks call ResetImages with false and with true and wrap
            // the result in a completed task.
            Action action = () =>
            {
                ViewModel.SaveImages();
            };

            Action<ImageMetaData> resultCallback = result =>
            {
                ViewModel.AppendImage(result);
            };

            Action<int> resultCallbackRemove = result =>
            {
                ViewModel.RemoveImage(result);
            };

            Func<System.Threading.Tasks.Task<BaseResult>> allCallback = () =>
            {
                return Task.FromResult(ViewModel.ResetImages(false));
            };
            Func<System.Threading.Tasks.Task<BaseResult>> filesCallback = () =>
            {
                return Task.FromResult(ViewModel.ResetImages(true));
            };

            // The gallery adapter is built over the current item's own Images list.
            NavigationManager.ForwardToGalleryPageWRecycler(new GalleryAdapterRecycle(Activity, ViewModel.CurrentItem.Images), resultCallback, resultCallbackRemove, action, allCallback, filesCallback);
        }

        private void SignSection_RowClicked(object sender, EventArgs e)
        {
            NavigationManager.ForwardToSignatureDrawPage((signature) =>
            {
                // The drawn signature is stored on the item.
                CurrentItem.Signature = signature;
            }, false);
        }

        private void SignSection_Erase_Clicked(object sender, EventArgs e)
        {
            // Handlers are detached around the redraw and attached again afterwards. Calling
            // AssignEvents alone would subscribe every handler a second time.
            ViewModel.ResetSignature();
            UnassignEvents();
            SetSignSection();
            AssignEvents();
        }

        private async void SaveButton_Click(object sender, EventArgs e)
        {
            // Handlers stay detached while the save runs, so the form does not react to input
            // until the result comes back. The progress text uses the uploading wording when any
            // image has a status other than Web or Offline.
            UnassignEvents();
            ProgressManager.Message(string.Format(ViewModel.CurrentItem.Images.Any(x => x.Status != ImageStatus.Web && x.Status != ImageStatus.Offline) ? ViewModelBase.StringService.SavingUploadingFormatted : ViewModelBase.StringService.SavingFormatted, ViewModelBase.StringService.Production), true);

            var result = await ViewModel.SaveCurrentItemAsync();

            // On failure, handlers and the progress state are restored, and both buttons are
            // enabled only if the item still has unsaved changes.
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                AssignEvents();
                ProgressManager.End();
                saveButton.Enabled = CurrentItem.Changed;
                cancelButton.Enabled = CurrentItem.Changed;

                // NotAcceptable means validation failed. After the alarm toast, the page scrolls
                // to the field that matches the error code and flags it.
                if (result.StatusCode == System.Net.HttpStatusCode.NotAcceptable)
                {
                    ToasterManager.Show(ToasterType.Alarm, result.Error, () =>
                    {
                        // Scrolling is done only when the root view is a ScrollView. The target is
                        // the stack's top plus the field's top within it, minus 1 dp. For example,
                        // a stack at 40 px and a field at 600 px scroll to 640 px minus 1 dp.
                        var scrollView = View as ScrollView;
                        int scrollOffsetTop = fieldsStackTableView.Top;
                        if (scrollView != null)
                        {
                            View invalidField = null;
                            switch (result.InvalidMemberType)
                            {
                                case GoodsValidationErrorCode.DateIsRequired:
                                    invalidField = subprojectSection;
                                    break;
                                case GoodsValidationErrorCode.InvalidOrMissingVehicleId:
                                case GoodsValidationErrorCode.VehicleDoesNotExist:
                                case GoodsValidationErrorCode.VehicleDoesNotBelongToTheCompany:
                                    invalidField = machineUsedSection;
                                    break;
                                case GoodsValidationErrorCode.ProjectIsMissing:
                                case GoodsValidationErrorCode.ProjectNotFound:
                                    invalidField = projectSection;
                                    break;
                                case GoodsValidationErrorCode.InvalidOrMissingSubProject:
                                case GoodsValidationErrorCode.SubProjectDoesNotExist:
                                case GoodsValidationErrorCode.SubProjectDoesNotBelongToTheProject:
                                    invalidField = subprojectSection;
                                    break;
                                case GoodsValidationErrorCode.GoodsCategoryIsNotFound:
                                    // A goods error points at the product row while editing. For a
                                    // new item it points at whichever commodity view is visible,
                                    // the picker row or the list.
                                    if (IsEditing) invalidField = productSection;
                                    else if (commoditySection.Visibility == ViewStates.Visible) invalidField = commoditySection;
                                    else invalidField = commodityListSection;
                                    break;
                                case GoodsValidationErrorCode.GoodsIsNotFound:
                                case GoodsValidationErrorCode.GoodsDoesNotBelongToTheCompany:
                                case GoodsValidationErrorCode.GoodsIdIsMissing:
                                    if (IsEditing) invalidField = productSection;
                                    else if (commoditySection.Visibility == ViewStates.Visible) invalidField = commoditySection;
                                    else invalidField = commodityListSection;
                                    break;
                                case GoodsValidationErrorCode.AmountIsMissing:
                                case GoodsValidationErrorCode.CouldNotUpdateAmount:
                                    invalidField = amountSection;
                                    break;
                                case GoodsValidationErrorCode.SignatureError:
                                    invalidField = signSection;
                                    break;
                                case GoodsValidationErrorCode.CommentTooLong:
                                    invalidField = commentSection;
                                    break;
                                // These codes match no field, so the page only shows the toast.
                                case GoodsValidationErrorCode.UnknownError:
                                    break;
                                case GoodsValidationErrorCode.UserIsMissing:
                                    break;

                            }

                            if (invalidField != null)
                            {
                                // Each mapped view is cast to IValidationField, so every view
                                // assigned above must implement that interface.
                                scrollView.SmoothScrollTo(0, scrollOffsetTop + invalidField.Top - ValueConverterManager.DpToPx(1));
                                ((IValidationField)invalidField).Alarm(true);
                            }
                        }
                    }, 2000);
                }
                else if (result.StatusCode == System.Net.HttpStatusCode.PreconditionFailed)
                {
                    // PreconditionFailed with a signing-related code opens a confirmation popup.
                    // Confirming sets Force on the item and runs the save again; other codes get
                    // no further message.
                    switch (result.InvalidMemberType)
                    {
                        case GoodsValidationErrorCode.InvalidOrUnsignableGoodsRegistrationId:
                        case GoodsValidationErrorCode.NonSignableGoodsRegistration:
                        case GoodsValidationErrorCode.CouldNotSignGoodsRegistration:
                            var popup = new TwoButtonsPopup(BaseManager.CurrentActivity, LocalizationManager.Translate("Cancel"), LocalizationManager.Translate("Ok"), null, () =>
                            {
                                Source.Force = true;
                                SaveButton_Click(null, null);
                            });
                            popup.SetTitleTextWithHtml(result.Message);
                            popup.SetSvgRawIcon(Resource.Raw.ic_warning);
                            popup.Show(false);
                            break;
                    }
                }
                else
                {
                    // Other failures show an alert; only the alert for a new registration gets a
                    // callback that retries the save.
                    if (CurrentItem.IsEditing)
                        AlertManager.ShowFromRegistrationEdit(result);
                    else
                        AlertManager.ShowFromRegistration(result, () => SaveButton_Click(null, null));
                }
            }
            else
            {
                // We don't want to delay native upload's info being merged in
                View?.PostDelayed(() =>
                {
                    // The progress indicator ends after the 200 ms delay. An edit then returns one
                    // page back after the success toast, while a new registration rebuilds the
                    // form through Reload.
                    ProgressManager.End();

                    if (IsEditing)
                    {
                        ToasterManager.Show(ToasterType.Successful, LocalizationManager.Translate("ManufacturingUpdated"),
                            () => { NavigationManager.Backward(false, 1); }, 2000);
                    }
                    else
                    {
                        ToasterManager.Show(ToasterType.Successful, LocalizationManager.Translate("ManufacturingSaved"),
                            Reload, 2000);
                    }
                }, 200);
            }
        }

        protected async void CancelButton_Click(object sender, EventArgs e)
        {
            // The page navigates back only when the base page's TryCancel reports success.
            if (await TryCancel())
            {
                NavigationManager.Backward();
                ProgressManager.End();
            }
        }

        /// <summary>
        /// Called by the item whenever its changed state flips, so Save is enabled and Cancel shown
        /// exactly while unsaved edits exist.
        /// </summary>
        public void ViewModel_CurrentItem_EditStateChanged(ref bool changed)
        {
            saveButton.Enabled = changed;
            cancelButton.Visibility = changed ? ViewStates.Visible : ViewStates.Gone;
        }

        protected void SaveButtonState()
        {
            // Chooses the save label from the item's own IsEditing flag.
            saveButton.Text = LocalizationManager.Translate(CurrentItem.IsEditing ? "SaveChanges" : "Save");
        }

        /// <summary>
        /// Shows or hides a section, together with an optional separator view, based on a single
        /// flag.
        /// </summary>
        protected void ChangeState(bool isAvailable, View sectionView, View separatorView = null)
        {
            sectionView.Visibility = isAvailable ? ViewStates.Visible : ViewStates.Gone;

            if (separatorView != null)
                separatorView.Visibility = isAvailable ? ViewStates.Visible : ViewStates.Gone;
        }
        public void Reload()
        {
            // Handlers are detached while Initialize rewrites every section from the current item,
            // then attached once again, so they are not subscribed twice.
            UnassignEvents();

            Initialize();

            var view = View as ScrollView;
            if (view != null)
            {
                // The scroll to the top is posted so that it runs after the rebuilt sections are
                // laid out.
                view.Post(() =>
                {
                    view.SmoothScrollTo(0, 0);
                });
            }

            AssignEvents();
        }

        protected void UniversalSelectPage(int id, GoodsRegistrationCollectionContext collectionContext = GoodsRegistrationCollectionContext.None,
            NotificationType notificationType = (NotificationType)(-1), bool useProducts = false)
        {
            // The collection context and notification type are switched only when a context is
            // given; with None, the picker shows whatever context the view model already has.
            if (collectionContext != GoodsRegistrationCollectionContext.None)
            {
                ViewModel.CollectionContext = collectionContext;
                ViewModel.CurrentNotificationType = notificationType;
            }
            Action<int> resultCallback = (position) =>
            {
                ViewModel.ContextAwareSelectedIndex = position;
            };

            SearchTermCallback searchTermCallback = (searchTerm) =>
            {
                ViewModel.ContextAwareSearchTerm = searchTerm;
                return ViewModel.ContextAwareCollection;
            };

            // A failed refresh shows an alert but still returns the current collection, so the
            // picker keeps showing its old rows.
            RefreshCallback refreshCallback = async () =>
            {
                BaseResult result = await ViewModel.RefreshContextAwareCollectionAsync();
                if (result.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                }
                return ViewModel.ContextAwareCollection;
            };

            // Both adapters read ViewModel.ContextAwareCollection after the context switch above,
            // and both mark SelectedId as the selected row.
            IUpdateAll adapter;
            if (useProducts)
                adapter = new UniversalSelectProductsAdapter(Activity, ViewModel.ContextAwareCollection) { SelectedId = id };
            else
                adapter = new UniversalSelectAdapter(Activity, ViewModel.ContextAwareCollection, Resource.Layout.layout_universal_select_row) { SelectedId = id };

            NavigationManager.ForwardToUniversalSelectPage(resultCallback, adapter, searchTermCallback, refreshCallback, null, ViewModel);
        }
        /// <summary>
        /// Static, so the offset survives when the page is created again, and all instances share
        /// it.
        /// </summary>
        public static int ScrollPosition { get; set; }
        public void OnViewAttachedToWindow(View attachedView)
        {
            // Posted so the scroll runs after the attached view has been laid out and can actually
            // scroll to the stored offset.
            attachedView.Post(() =>
            {
                attachedView.ScrollTo(0, ScrollPosition);
            });
        }
        public void OnViewDetachedFromWindow(View detachedView)
        {
            // Stores the root view's vertical offset when it leaves the window, ready for the next
            // attach.
            ScrollPosition = detachedView.ScrollY;
        }
    }
}
