/*
 * Edits the shared ContactsViewModel.Filter by role, department and group. Each section shows the
 * current choice or the translated "All", and offers erase only while a value is set. Tapping a
 * row sets the view model's collection context and opens the universal select page, whose
 * callbacks read and write the view model's context-aware properties. Erasing clears that filter
 * field in place and redraws only its section. The load button just navigates back, because every
 * change has already been made on the shared filter object, which the overview page reads.
 */
using global::Android.OS;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models.Contacts;
using MidaTo.Shared.ViewModels;
using System;

namespace MidaTo.Android.Pages.Mobile.Contacts
{
	public class ContactsFilterPage : BasePage
	{
		#region Controls

		private MidaToFieldSelectView RoleSection;
		private MidaToFieldSelectView DepartmentSection;
		private MidaToFieldSelectView GroupSection;
		private MidaToButton LoadButton;

		#endregion

		#region Properties

		private ContactsViewModel ViewModel => ContactsViewModel.Instance;
		/// <summary>
		/// The shared filter instance is re-read on each access; changes made through it are
		/// visible to the overview page without copying.
		/// </summary>
		private ContactsFilter filter => ViewModel.Filter;

		#endregion

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate(Resource.Layout.ContactsFilterLayout, null);

			// Binding controls //
			RoleSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.ContactsFilterRoleFieldSelectView);
			DepartmentSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.ContactsFilterDepartmentFieldSelectView);
			GroupSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.ContactsFilterGroupFieldSelectView);

			LoadButton = view.FindViewById<MidaToButton>(Resource.Id.ContactsFilterLoadButton);

			Initialize();

			return view;
		}

		private void Initialize()
		{
			InitRoleSection();
			InitDepartmentSection();
			InitGroupSection();
		}

		private void InitRoleSection()
		{
			// For example, a null Role shows "All" with no erase; a Role of 3 shows the translated
			// key returned for 3.
			RoleSection.Value = filter.Role.HasValue ? LocalizationManager.Translate(RoleHelper.GetRoleKeyName(filter.Role.Value)) : LocalizationManager.Translate("All");
			RoleSection.IsErasable = filter.Role.HasValue ? true : false;
		}

		private void InitDepartmentSection()
		{
			DepartmentSection.Value = filter.Department != null ? filter.Department.Name : LocalizationManager.Translate("All");
			DepartmentSection.IsErasable = filter.Department != null ? true : false;
		}

		private void InitGroupSection()
		{
			GroupSection.Value = filter.Group != null ? filter.Group.Name : LocalizationManager.Translate("All");
			GroupSection.IsErasable = filter.Group != null ? true : false;
		}

		protected override void AssignEvents()
		{
			RoleSection.RowClicked += RoleSection_Click;
			RoleSection.EraseClicked += RoleSection_EraseClicked;

			DepartmentSection.RowClicked += DepartmentSection_Click;
			DepartmentSection.EraseClicked += DepartmentSection_EraseClicked;

			GroupSection.RowClicked += GroupSection_Click;
			GroupSection.EraseClicked += GroupSection_EraseClicked;

			LoadButton.Click += LoadButton_Click;
		}

		protected override void UnassignEvents()
		{
			RoleSection.RowClicked -= RoleSection_Click;
			RoleSection.EraseClicked -= RoleSection_EraseClicked;

			DepartmentSection.RowClicked -= DepartmentSection_Click;
			DepartmentSection.EraseClicked -= DepartmentSection_EraseClicked;

			GroupSection.RowClicked -= GroupSection_Click;
			GroupSection.EraseClicked -= GroupSection_EraseClicked;

			LoadButton.Click -= LoadButton_Click;
		}

		/// <summary>
		/// Nothing is applied here: selections and erases have already changed the shared filter,
		/// so this only navigates back.
		/// </summary>
		private void LoadButton_Click(object sender, EventArgs e)
		{
			NavigationManager.Backward(false, 1);
		}

		private void GroupSection_Click(object sender, EventArgs e)
		{
			// Passes the current group id, or -1 when no group is set, as the adapter's
			// SelectedId.
			UniversalSelectPage(filter.Group != null ? filter.Group.Id : -1, ContactsCollectionContext.Group);
		}

		private void DepartmentSection_Click(object sender, EventArgs e)
		{
			UniversalSelectPage(filter.Department != null ? filter.Department.Id : -1, ContactsCollectionContext.Department);
		}

		private void RoleSection_Click(object sender, EventArgs e)
		{
			UniversalSelectPage(filter.Role.HasValue ? filter.Role.Value : -1, ContactsCollectionContext.Role);
		}

		private void GroupSection_EraseClicked(object sender, EventArgs e)
		{
			// After clearing the field, the section is rebuilt so it shows "All" again and hides
			// its erase control.
			filter.Group = null;

			InitGroupSection();
		}

		private void DepartmentSection_EraseClicked(object sender, EventArgs e)
		{
			filter.Department = null;

			InitDepartmentSection();
		}

		private void RoleSection_EraseClicked(object sender, EventArgs e)
		{
			filter.Role = null;

			InitRoleSection();
		}

		/// <summary>
		/// Sets CollectionContext first, so every later read of the context-aware properties,
		/// including the adapter's initial collection, happens under the new context.
		/// </summary>
		private void UniversalSelectPage(int id, ContactsCollectionContext collectionContext)
		{
			ViewModel.CollectionContext = collectionContext;

			// The select page reports the picked position, and the view model receives it as
			// ContextAwareSelectedIndex.
			Action<int> onSelected = position =>
			{
				ViewModel.ContextAwareSelectedIndex = position;
			};

			// Each new search term is stored on the view model before the collection is read back
			// and returned to the select page.
			SearchTermCallback searchTermCallback = searchTerm =>
			{
				ViewModel.ContextAwareSearchTerm = searchTerm;

				return ViewModel.ContextAwareCollection;
			};

			// Role gets neither callback; Department gets refresh and pulse update; Group gets
			// refresh only. A null callback is passed through unchanged.
			RefreshCallback refreshCallback = null;

			PulseUpdateCallback pulseUpdateCallback = null;

			if (collectionContext == ContactsCollectionContext.Department || collectionContext == ContactsCollectionContext.Group)
			{
				refreshCallback = async () =>
				{
					await ViewModel.RefreshContextAwareCollectionAsync();

					return ViewModel.ContextAwareCollection;
				};

				if (collectionContext == ContactsCollectionContext.Department)
				{
					pulseUpdateCallback = () =>
					{
						return ViewModel.ContextAwareCollection;
					};
				}
			}

			// The adapter starts with the current context's collection, and preselects by integer
			// id using the id passed in.
			var adapter = new UniversalSelectAdapter(Activity, ViewModel.ContextAwareCollection, Resource.Layout.UniversalSelectRadioItemLayout)
			{
				PreselectType = PreselectType.IntId,
				SelectedId = id
			};

			NavigationManager.ForwardToUniversalSelectPage(onSelected, adapter, searchTermCallback, refreshCallback, null, ViewModel, pulseUpdateCallback);
		}
	}
}
