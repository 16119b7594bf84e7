/*
 * Edit form for one goods item, held in GoodsOverviewViewModel.CurrentItem, covering name, number,
 * unit, category, price and quantity, plus save and cancel. Initialize fills every section from
 * the item and registers the cancel callbacks used by the base page. The ValueChanged handlers
 * write edits straight back into CurrentItem, and the item's EditStateChanged event enables save
 * and shows cancel. Unit and category open a shared selection page after switching the view
 * model's CollectionContext. A validation failure on save scrolls to and flags the offending
 * field. A successful save navigates back when editing, or reloads the form otherwise.
 */
using System;

using global::Android.OS;
using global::Android.Views;
using global::Android.Widget;

using MidaTo.Android.Controls.Filters;
using MidaTo.Android.Pages;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Goods;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.Results.Goods;
using MidaTo.Shared.Models.Transportation;
using MidaTo.Shared.ViewModels;
using MidaTo.Android.Managers;

namespace MidaTo.Android
{
	public class GoodsRegistrationPage : BaseCancalablePage, View.IOnAttachStateChangeListener
	{
		private MidaToTextView headerTextView;
		private MidaToFieldFindNumberEditView numberSection;
		private MidaToFieldSelectView unitSection;
		private MidaToFieldSelectView categorySection;
		private MidaToFieldSingleLineEditView nameSection;
		private MidaToFieldSingleLineEditView priceSection;
		private MidaToFieldSingleLineEditView quantitySection;
		private FrameLayout footerPanelSection;
		private MidaToStackTableView stackTableView;
		private MidaToButton saveButton;
		private MidaToButton cancelButton;

		public GoodsOverviewViewModel ViewModel => GoodsOverviewViewModel.Instance;

		/// <summary>
		/// Items with Id greater than 0 are treated as being edited, and all others as new. This
		/// choice sets the header, the save button text and what happens after a save.
		/// </summary>
		public bool IsEditing => CurrentItem.Id > 0;

		/// <summary>
		/// Every section method and value handler reads the item through this property, so the view
		/// model must have a current item before the page is created.
		/// </summary>
		public GoodsItem CurrentItem => ViewModel.CurrentItem;

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = inflater.Inflate(Resource.Layout.goods_registration_page, null);
			// Registers the page as an attach-state listener so the scroll offset is recorded when
			// the view leaves the window.
			view.AddOnAttachStateChangeListener(this);

			headerTextView = view.FindViewById<MidaToTextView>(Resource.Id.headerTextView);
			stackTableView = view.FindViewById<MidaToStackTableView>(Resource.Id.stackTableView);
			categorySection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.categorySection);
			unitSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.unitSection);
			nameSection = view.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.nameSection);
			numberSection = view.FindViewById<MidaToFieldFindNumberEditView>(Resource.Id.numberSection);
			priceSection = view.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.priceSection);
			// Price and quantity get the same DecimalDigitsInputFilter arguments, so both fields
			// accept input in the same way.
			priceSection.AddInputFilter(new DecimalDigitsInputFilter(13, 2, true));
			quantitySection = view.FindViewById<MidaToFieldSingleLineEditView>(Resource.Id.quantitySection);
			quantitySection.AddInputFilter(new DecimalDigitsInputFilter(13, 2, true));
			footerPanelSection = view.FindViewById<FrameLayout>(Resource.Id.footerPanel);
			saveButton = view.FindViewById<MidaToButton>(Resource.Id.saveButton);
			cancelButton = view.FindViewById<MidaToButton>(Resource.Id.cancelButton);

			Initialize();

			return view;
		}

		protected void Initialize()
		{
			HeaderSection();
			NameSection();
			NumberSection();
			UnitSection();
			PriceSection();
			CategorySection();
			QuantitySection();
			FooterSection();

			// The try callback cancels the item without force; the force callback passes force:
			// true.
			TryCancelModelCallback = () => ViewModel.CancelCurrentItemAsync();
			ForceCancelModelCallback = () => ViewModel.CancelCurrentItemAsync(force: true);
		}

		protected void HeaderSection()
		{
			headerTextView.Text = LocalizationManager.Translate(IsEditing ? StringResources.EditGoods : StringResources.AddGoods);
		}

		protected void NameSection()
		{
			ChangeState(true, nameSection);

			nameSection.ValueHint = LocalizationManager.Translate(StringResources.Enter);
			// The field shows UntetheredName, while NameSectionValueChanged writes edits to Name.
			nameSection.Value = !string.IsNullOrEmpty(CurrentItem.UntetheredName) ? CurrentItem.UntetheredName : string.Empty;
		}

		protected void NumberSection()
		{
			ChangeState(true, numberSection);

			numberSection.ShowFindNumberButton = false;
			numberSection.ValueHint = LocalizationManager.Translate(StringResources.Enter);
			numberSection.Value = !string.IsNullOrEmpty(CurrentItem.Number) ? CurrentItem.Number : string.Empty;
		}

		protected void UnitSection()
		{
			ChangeState(true, unitSection);

			unitSection.ValueHint = LocalizationManager.Translate(StringResources.Select);
			unitSection.Value = CurrentItem.Unit?.Name;
		}

		protected void CategorySection()
		{
			ChangeState(true, categorySection);

			categorySection.ValueHint = LocalizationManager.Translate(StringResources.Select);
			categorySection.Value = CurrentItem.Category?.Name;
		}

		protected void PriceSection()
		{
			ChangeState(true, priceSection);

			priceSection.ValueHint = LocalizationManager.Translate(StringResources.Enter);
			// Numbers are shown with ToString and read back with double.TryParse in the
			// value-changed handlers.
			priceSection.Value = CurrentItem.Price.ToString();
		}

		protected void QuantitySection()
		{
			ChangeState(true, nameSection);

			quantitySection.ValueHint = LocalizationManager.Translate(StringResources.Enter);
			quantitySection.Value = CurrentItem.Amount.ToString();
		}

		protected void FooterSection()
		{
			if (IsEditing)
			{
				saveButton.Text = LocalizationManager.Translate(StringResources.SaveChanges);
				ChangeState(true, footerPanelSection);
			}
			else
			{
				saveButton.Text = LocalizationManager.Translate(StringResources.Save);
				ChangeState(true, footerPanelSection);
			}

			// Sets the initial state from Changed; later updates arrive through
			// ViewModel_CurrentItem_EditStateChanged.
			saveButton.Enabled = CurrentItem.Changed;
			cancelButton.Visibility = CurrentItem.Changed ? ViewStates.Visible : ViewStates.Gone;
		}

		protected override void AssignEvents()
		{
			nameSection.ValueChanged += NameSectionValueChanged;
			numberSection.ValueChanged += NumberSectionValueChanged;
			quantitySection.ValueChanged += QuantitySection_ValueChanged;
			categorySection.RowClicked += CategorySectionRowClicked;
			unitSection.RowClicked += UnitSectionRowClicked;
			priceSection.ValueChanged += PriceSection_ValueChanged;
			cancelButton.Click += CancelButton_Click;
			saveButton.Click += SaveButton_Click;

			// CurrentItem is null-checked only here and when unsubscribing; the section and value
			// handlers dereference it directly.
			if (CurrentItem != null)
			{
				CurrentItem.EditStateChanged += ViewModel_CurrentItem_EditStateChanged;
			}
		}

		protected override void UnassignEvents()
		{
			nameSection.ValueChanged -= NameSectionValueChanged;
			numberSection.ValueChanged -= NumberSectionValueChanged;
			quantitySection.ValueChanged -= QuantitySection_ValueChanged;
			categorySection.RowClicked -= CategorySectionRowClicked;
			unitSection.RowClicked -= UnitSectionRowClicked;
			priceSection.ValueChanged -= PriceSection_ValueChanged;
			cancelButton.Click -= CancelButton_Click;
			saveButton.Click -= SaveButton_Click;

			if (CurrentItem != null)
			{
				CurrentItem.EditStateChanged -= ViewModel_CurrentItem_EditStateChanged;
			}
		}

		protected void UnitSectionRowClicked(object sender, EventArgs e)
		{
			// Passes -1 when there is no unit, so the selection page marks no row.
			UniversalSelectPage(
				CurrentItem?.Unit?.Id ?? -1,
				GoodsRegistrationCollectionContext.Unit,
				NotificationType.KeyboardT1240);
		}

		protected void CategorySectionRowClicked(object sender, EventArgs e)
		{
			UniversalSelectPage(
				CurrentItem?.Category?.Id ?? -1,
				GoodsRegistrationCollectionContext.ProductCategory,
				NotificationType.KeyboardT1220);
		}

		protected void NameSectionValueChanged(object sender, global::Android.Text.TextChangedEventArgs e)
		{
			CurrentItem.Name = nameSection.Value;
		}

		protected void NumberSectionValueChanged(object sender, global::Android.Text.TextChangedEventArgs e)
		{
			CurrentItem.Number = numberSection.Value;
		}

		void PriceSection_ValueChanged(object sender, global::Android.Text.TextChangedEventArgs e)
		{
			// Unparseable or empty text stores 0: "12.5" gives 12.5, while "" gives 0. Parsing
			// uses the current culture.
			CurrentItem.Price = double.TryParse(priceSection.Value, out double parse) ? parse : 0;
		}

		void QuantitySection_ValueChanged(object sender, global::Android.Text.TextChangedEventArgs e)
		{
			CurrentItem.Amount = double.TryParse(quantitySection.Value, out double parse) ? parse : 0;
		}

		/// <summary>
		/// The ref bool signature matches the item's EditStateChanged delegate. The flag controls
		/// both whether save is enabled and whether cancel is visible.
		/// </summary>
		public void ViewModel_CurrentItem_EditStateChanged(ref bool changed)
		{
			saveButton.Enabled = changed;
			cancelButton.Visibility = changed ? ViewStates.Visible : ViewStates.Gone;
		}

		protected void CancelButton_Click(object sender, EventArgs e)
		{
			// The first callback passed is null, so only the second (async) callback does
			// anything. It forces cancellation and reloads the form on success.
			AlertManager.Show(
				LocalizationManager.Translate(StringResources.Warning),
				LocalizationManager.Translate(StringResources.CancelTransportationRegistrationAlert),
				LocalizationManager.Translate(StringResources.No),
				LocalizationManager.Translate(StringResources.Yes),
				null,
				async () =>
				{
					ProgressManager.Message(LocalizationManager.Translate(StringResources.Loading));

					var result = await ViewModel.CancelCurrentItemAsync(force: true);
					if (result.StatusCode != System.Net.HttpStatusCode.OK)
					{
						ProgressManager.End();

						AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate(StringResources.Ok));

						return;
					}

					ProgressManager.End();

					Reload();
				});
		}

		protected async void SaveButton_Click(object sender, EventArgs e)
		{
			// Disabled at once so a second tap cannot start another save; it is re-enabled on
			// every failure path.
			saveButton.Enabled = false;

			ProgressManager.Message(LocalizationManager.Translate(StringResources.Loading));

			SaveCommodityRegistrationResult result = await ViewModel.SaveCurrentItemAsync();

			if (result.StatusCode != System.Net.HttpStatusCode.OK)
			{
				ProgressManager.End();

				saveButton.Enabled = true;

				switch (result.StatusCode)
				{
					// NotAcceptable carries a validation result. The toaster callback maps
					// InvalidMemberType to one of the form's sections.
					case System.Net.HttpStatusCode.NotAcceptable:

						ToasterManager.Show(ToasterType.Alarm, result.Error, () =>
						{
							if (View is ScrollView scrollView)
							{
								// Section tops are read inside stackTableView, so the table's own
								// top is added to get the scroll offset. For example, a table at
								// 120 and a section at 300 scroll to 420.
								int stackTableViewTop = stackTableView.Top;
								View sectionToScrollTo = null;
								switch (result.InvalidMemberType)
								{
									case CommodityValidationErrorCode.UnitIsMissing:
										sectionToScrollTo = unitSection;
										break;
									case CommodityValidationErrorCode.GoodsCategoryIsMissing:
										sectionToScrollTo = categorySection;
										break;
									case CommodityValidationErrorCode.NameIsRequired:
										sectionToScrollTo = nameSection;
										break;
									case CommodityValidationErrorCode.NumberIsRequired:
										sectionToScrollTo = numberSection;
										break;
									case CommodityValidationErrorCode.PriceIsMissing:
										sectionToScrollTo = priceSection;
										break;
									case CommodityValidationErrorCode.AmountIsMissing:
										sectionToScrollTo = quantitySection;
										break;
								}

								if (sectionToScrollTo != null)
								{
									// After scrolling, the section is flagged through
									// IValidationField, which each of the six mapped sections must
									// implement for the cast to succeed.
									scrollView.SmoothScrollTo(0, stackTableViewTop + sectionToScrollTo.Top);

									((IValidationField)sectionToScrollTo).Alarm(true);
								}
							}
						});

						break;

					default:

						AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate(StringResources.Ok));

						break;
				}

				return;
			}

			// On success, closing the progress and showing the toast wait 200 ms. The View?. call
			// skips this when the page has no view.
			View?.PostDelayed(() =>
			{
				ProgressManager.End();

				if (IsEditing)
				{
					// An edited item returns to the previous page, while a new one reloads the
					// form from CurrentItem for the next entry.
					ToasterManager.Show(ToasterType.Successful, result.Message, () => NavigationManager.Backward());
				}
				else
				{
					ToasterManager.Show(ToasterType.Successful, result.Message, Reload);
				}
			}, 200L);
		}

		/// <summary>
		/// Erase resets the stored scroll position. Events are detached around Initialize so
		/// refilling the fields does not fire ValueChanged handlers that write back into
		/// CurrentItem. The scroll to top is posted so it runs after the current layout work.
		/// </summary>
		public void Reload()
		{
			Erase();

			UnassignEvents();
			Initialize();

			if (View is ScrollView scrollView)
			{
				scrollView.Post(() =>
				{
					scrollView.SmoothScrollTo(0, 0);
				});
			}

			AssignEvents();
		}

		protected void ChangeState(bool isAvailable, View section)
		{
			section.Visibility = isAvailable ? ViewStates.Visible : ViewStates.Gone;
		}

		protected void UniversalSelectPage(
			int id,
			GoodsRegistrationCollectionContext collectionContext = GoodsRegistrationCollectionContext.None,
			NotificationType notificationType = NotificationType.None,
			string title = "",
			Action titleIconCallback = null)
		{
			// Passing None leaves the view model's context and notification type as they are, so
			// the adapter uses whatever collection is currently active.
			if (collectionContext != GoodsRegistrationCollectionContext.None)
			{
				ViewModel.CollectionContext = collectionContext;
				ViewModel.CurrentNotificationType = notificationType;
			}

			// Selection, search and refresh all go through the view model in the current context,
			// as on the overview page's category selector.
			Action<int> action = position => ViewModel.ContextAwareSelectedIndex = position;
			SearchTermCallback searchTermCallback = searchTerm =>
			{
				ViewModel.ContextAwareSearchTerm = searchTerm;
				return ViewModel.ContextAwareCollection;
			};
			RefreshCallback refreshCallback = async () =>
			{
				var result = await ViewModel.RefreshContextAwareCollectionAsync();
				if (result.StatusCode != System.Net.HttpStatusCode.OK)
				{
					AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate(StringResources.Ok));
				}

				return ViewModel.ContextAwareCollection;
			};

			var adapter = new UniversalSelectAdapter(Activity, ViewModel.ContextAwareCollection, Resource.Layout.universal_select_item)
			{
				SelectedId = id
			};

			NavigationManager.ForwardToUniversalSelectPage(
				action,
				adapter,
				searchTermCallback,
				refreshCallback,
				pushListener: ViewModel,
				headerString: title,
				plusClickCallback: titleIconCallback);
		}

		/// <summary>
		/// Static, so one value is shared by every instance. It is written when the view detaches
		/// and reset to 0 by Erase.
		/// </summary>
		public static int ScrollPosition { get; set; }

		public void OnViewAttachedToWindow(View attachedView)
		{
		}

		public void OnViewDetachedFromWindow(View detachedView)
		{
			ScrollPosition = detachedView.ScrollY;
		}

		public static void Erase()
		{
			ScrollPosition = 0;
		}
	}
}
