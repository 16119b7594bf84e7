/*
 * Lists ContactsViewModel.Contacts with a search box, a link to the filter page, a reset button
 * and pull-to-refresh. Typing writes the search term into the view model and rebuilds the adapter
 * from viewModel.Contacts, showing the empty label when the list has no items. The reset button is
 * visible whenever any filter field or the search term is set; tapping it plays a rotate-and-fade
 * animation and clears the filter and search when the animation ends. Selecting a row awaits
 * SetCurrentItemAsync before opening the details page. During a refresh all handlers are detached
 * and then reattached on both the success and the error path.
 */
using global::Android.OS;
using global::Android.Text;
using global::Android.Views;
using global::Android.Views.Animations;
using global::Android.Widget;
using AndroidX.RecyclerView.Widget;
using Google.Android.Material.FloatingActionButton;
using AndroidX.SwipeRefreshLayout.Widget;
using MidaTo.Android.Adapters.Contacts;
using static MidaTo.Android.Adapters.MachinesOverviewAdapter;
using MidaTo.Shared.ViewModels;
using System;
using System.Timers;
using MidaTo.Android.Managers;
using Google.Android.Material.FloatingActionButton;

namespace MidaTo.Android.Pages.Mobile.Contacts
{
	public class ContactsOverviewPage : BasePage
	{
		#region Controls

		private RecyclerView list;
		private ContactsAdapter adapter;
		private SwipeRefreshLayout refreshLayout;

		// Search //

		private FrameLayout changeSelectionFrame;
		private FrameLayout crossFrameLayout;
		private MidaToEditText searchEditText;

		// Reset //

		private FloatingActionButton resetButton;

		// Empty label //

		private MidaToTextView emptyTextView;

		#endregion

		#region Animations

		private AnimationSet set;
		private RotateAnimation ra;
		private AlphaAnimation aa;
		/// <summary>
		/// Milliseconds, shared by the rotation, the fade and the set that holds them.
		/// </summary>
		private const long duration = 300;

		#endregion

		#region Properties

		private ContactsViewModel viewModel => ContactsViewModel.Instance;
		private Shared.Models.Contacts.ContactsFilter filter => viewModel.Filter;

		#endregion

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate(Resource.Layout.ContactsOverviewLayout, null);

			// Binding controls //
			list = view.FindViewById<RecyclerView>(Resource.Id.ContactsOverviewRecyclerView);
			refreshLayout = view.FindViewById<SwipeRefreshLayout>(Resource.Id.ContactsOverviewSwipeRefresh);

			changeSelectionFrame = view.FindViewById<FrameLayout>(Resource.Id.ContactsOverviewChangeFilterFrame);
			crossFrameLayout = view.FindViewById<FrameLayout>(Resource.Id.ContactsOverviewCrossFrame);
			searchEditText = view.FindViewById<MidaToEditText>(Resource.Id.ContactsOverviewSearchMidaToEditText);

			resetButton = view.FindViewById<FloatingActionButton>(Resource.Id.ContactsOverviewResetButton);

			emptyTextView = view.FindViewById<MidaToTextView>(Resource.Id.ContactsOverviewNoDataMidaToTextView);

			Initialize();

			return view;
		}

		private void Initialize()
		{
			// Restores the last search term kept in the view model.
			searchEditText.Text = viewModel.ContactsSearchTerm;

			//Empty label
			if (viewModel.Contacts.Count > 0)
				emptyTextView.Visibility = ViewStates.Gone;
			else
				emptyTextView.Visibility = ViewStates.Visible;

			// The adapter is built on viewModel.Contacts and later refreshed with UpdateAll, so
			// row positions index into that list.
			adapter = new ContactsAdapter(Activity, viewModel.Contacts, list);

			list.SetLayoutManager(new LinearLayoutManager(Activity));
			list.SetAdapter(adapter);

			// Draws a 1 dp divider in the light grey color between rows.
			list.AddItemDecoration(new SDDividerItemDecoration(new global::Android.Graphics.Color(AndroidX.Core.Content.ContextCompat.GetColor(Context, Resource.Color.MidaToLightGrejColor)), ValueConverterManager.DpToPx(1)));

			UpdateSearchStatus();
			UpdateFooterSection();
		}

		protected override void AssignEvents()
		{
			refreshLayout.Refresh += RefreshLayout_Refresh;

			adapter.ItemClick += Adapter_ItemClick;

			changeSelectionFrame.Click += ChangeSelectionFrame_Click;
			crossFrameLayout.Click += CrossFrameLayout_Click;

			searchEditText.AfterTextChanged += SearchEditText_AfterTextChanged;

			resetButton.Click += ResetButton_Click;
		}

		protected override void UnassignEvents()
		{
			refreshLayout.Refresh -= RefreshLayout_Refresh;

			adapter.ItemClick -= Adapter_ItemClick;

			changeSelectionFrame.Click -= ChangeSelectionFrame_Click;
			crossFrameLayout.Click -= CrossFrameLayout_Click;

			searchEditText.AfterTextChanged -= SearchEditText_AfterTextChanged;

			resetButton.Click -= ResetButton_Click;
		}

		private void SearchEditText_AfterTextChanged(object sender, AfterTextChangedEventArgs e)
		{
			// The term is stored first; AdapterState then rebuilds the list and
			// UpdateFooterSection reads ContactsSearchTerm, so both see the new value.
			viewModel.ContactsSearchTerm = searchEditText.Text;

			AdapterState();
			UpdateSearchStatus();
			UpdateFooterSection();
		}

		private void AdapterState()
		{
			adapter.UpdateAll(viewModel.Contacts);

			//Empty label
			if (viewModel.Contacts.Count > 0)
				emptyTextView.Visibility = ViewStates.Gone;
			else
				emptyTextView.Visibility = ViewStates.Visible;
		}

		private void CrossFrameLayout_Click(object sender, EventArgs e)
		{
			// While the text handler is attached, clearing the text also runs
			// SearchEditText_AfterTextChanged, which clears the stored term and rebuilds the list.
			searchEditText.Text = string.Empty;

			UpdateSearchStatus();
			UpdateFooterSection();
		}

		private void UpdateFooterSection()
		{
			// Hidden only when department, group and role are all unset and the term is blank; for
			// example, a role alone keeps the button visible.
			resetButton.Visibility = filter.Department == null && filter.Group == null && !filter.Role.HasValue && string.IsNullOrWhiteSpace(viewModel.ContactsSearchTerm) ? ViewStates.Gone : ViewStates.Visible;
		}

		private void UpdateSearchStatus()
		{
			// Uses IsNullOrEmpty, so whitespace-only text still shows the clear cross.
			crossFrameLayout.Visibility = string.IsNullOrEmpty(searchEditText.Text) ? ViewStates.Gone : ViewStates.Visible;
		}

		private void ChangeSelectionFrame_Click(object sender, EventArgs e)
		{
			NavigationManager.Forward(typeof(ContactsFilterPage));
		}

		private async void Adapter_ItemClick(object sender, AdapterItemClickEventArgs e)
		{
			var source = viewModel.Contacts[e.Position];

			// Awaited so CurrentItem is set before the details page reads it while building its
			// view.
			await viewModel.SetCurrentItemAsync(source);

			NavigationManager.Forward(typeof(ContactsDetailsPage));
		}

		private async void RefreshLayout_Refresh(object sender, EventArgs e)
		{
			// Detaching every handler, including this one, blocks a second refresh, search edits
			// and taps while the request runs.
			UnassignEvents();

			list.Enabled = false;

			var result = await viewModel.GetContactsAsync(true);

			refreshLayout.Refreshing = false;
			list.Enabled = true;

			// On a non-OK status the list is left unchanged; handlers are restored before the
			// alert shows the result's title and error.
			if (result.StatusCode != System.Net.HttpStatusCode.OK)
			{
				AssignEvents();

				AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));

				return;
			}

			AdapterState();
			AssignEvents();
		}

		private void ResetButton_Click(object sender, EventArgs e)
		{
			// Rotates 90 degrees about the button's centre while fading it out; FillAfter keeps
			// the end state until ClearAnimation runs in the end handler.
			ra = new RotateAnimation(0, 90, Dimension.RelativeToSelf, 0.5F, Dimension.RelativeToSelf, 0.5F)
			{
				Duration = duration,
				FillAfter = true,
			};

			aa = new AlphaAnimation(1, 0)
			{
				Duration = duration,
				FillAfter = true,
			};

			set = new AnimationSet(true);
			set.AddAnimation(ra);
			set.AddAnimation(aa);
			// A new set and a new subscription are created on each tap; the end handler removes
			// the subscription again.
			set.AnimationEnd += Set_AnimationEnd;
			set.Duration = duration;

			resetButton.StartAnimation(set);
		}

		/// <summary>
		/// Resets the filter, clears the search and rebuilds the list, then clears the animation
		/// and recomputes visibility, which hides the button once no filter field or term remains
		/// set.
		/// </summary>
		private void Set_AnimationEnd(object sender, Animation.AnimationEndEventArgs e)
		{
			if (set != null)
			{
				set.AnimationEnd -= Set_AnimationEnd;
			}
			filter.Reset();
			searchEditText.Text = string.Empty;

			AdapterState();

			resetButton.ClearAnimation();
			UpdateFooterSection();
		}
	}
}
