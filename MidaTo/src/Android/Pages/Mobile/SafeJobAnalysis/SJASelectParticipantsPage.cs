/*
 * Lets the user pick SJA participants from the view model's ContextAwareCollection in a
 * searchable, pull-to-refresh list. A tap sets ContextAwareSelectedIndex and recounts the selected
 * rows. Search text goes into ContextAwareSearchTerm, and the adapter then reloads from the
 * collection. OK commits the multi-selection and navigates back one page, while the cancel
 * callbacks handed to the base page discard it. A separate section creates a new participant in
 * the view model and opens SJAExternalParticipantPage.
 */
using System;
using System.Threading.Tasks;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Views;
using global::Android.Widget;
using global::Android.Views.InputMethods;
using MidaTo.Android.Adapters.SafeJobAnalysis;
using MidaTo.Android.Pages.Popups;
using MidaTo.Shared;
using MidaTo.Shared.Models;
using MidaTo.Shared.ViewModels;
using MidaTo.Shared.Models.Results;
using System.Linq;
using MidaTo.Android.Managers;

namespace MidaTo.Android.Pages.Mobile.SafeJobAnalysis
{
    public class SJASelectParticipantsPage : BaseCancalablePage
    {
        /// <summary>
        /// This is a shared singleton; selection and search state live in the view model, not in
        /// this page.
        /// </summary>
        private SJAViewModel viewmodel => SJAViewModel.Instance;

        private ListViewWithSearchField listView;
        private LayoutInflater inflater;
        private SelectParticipantsAdapter adapter;

        private MidaToTextView titleTextView;
        private MidaToTextView itemsCountTextView;
        private LinearLayout addExtParticipantSection;
        private MidaToButton okButton;

        bool allowGoBack = true;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            this.inflater = inflater;

            var view = inflater.Inflate(MidaTo.Android.Resource.Layout.sja_participants_page, null);

            okButton = view.FindViewById<MidaToButton>(MidaTo.Android.Resource.Id.okBtn);
            titleTextView = view.FindViewById<MidaToTextView>(MidaTo.Android.Resource.Id.titleTextView);
            itemsCountTextView = view.FindViewById<MidaToTextView>(MidaTo.Android.Resource.Id.itemsCountTextView);
            addExtParticipantSection = view.FindViewById<LinearLayout>(MidaTo.Android.Resource.Id.addExtParticipantSection);

            listView = view.FindViewById<ListViewWithSearchField>(MidaTo.Android.Resource.Id.list);
            // Initialize is called after all views are found, since it binds the list and writes
            // the count text.
            Initialize();
            return view;
        }

        private void Initialize()
        {
            SetParticipantsListView();
            SetTitleSection();
            SetItemsCountSection();

            // The base page's cancel hooks expect tasks, so the DiscardMultiSelect result is
            // wrapped with Task.FromResult. The try variant passes false and the forced variant
            // passes true.
            TryCancelModelCallback = () => Task.FromResult(viewmodel.DiscardMultiSelect(false));
            ForceCancelModelCallback = () => Task.FromResult(viewmodel.DiscardMultiSelect(true));
        }

        private void SetParticipantsListView()
        {
            adapter = new SelectParticipantsAdapter(Activity, viewmodel.ContextAwareCollection);
            listView.Adapter = adapter;
            // This stops the list from splitting touches across child rows, so two rows cannot be
            // tapped at the same time.
            listView.MotionEventSplittingEnabled = false;
        }

        private void SetTitleSection()
        {

        }

        private void SetItemsCountSection()
        {
            // Shows how many entries have LogicAttributeIsSelected set, for example "3" when three
            // of ten are selected.
            itemsCountTextView.Text = viewmodel.ContextAwareCollection.Count(t => t.LogicAttributeIsSelected).ToString();
        }

        protected override void AssignEvents()
        {
            addExtParticipantSection.Click += AddExtParticipantSectionOnClick;
            listView.ItemClick += ListViewOnItemClick;
            okButton.Click += OkButton_Click;
            listView.OnSearchTextChanged += SearchEditText_AfterTextChanged;
            listView.Refresh += ListView_Refresh;
        }

        async void ListView_Refresh()
        {
            // The refresh spinner is cleared whatever the outcome, but the list is reloaded only
            // on HTTP 200; otherwise it keeps its previous rows.
            var result = await viewmodel.RefreshContextAwareCollectionAsync();
            listView.Refreshing = false;
            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                Activity.RunOnUiThread(() => { adapter.UpdateAll(viewmodel.ContextAwareCollection); });
            }
        }

        protected override void UnassignEvents()
        {
            addExtParticipantSection.Click -= AddExtParticipantSectionOnClick;
            listView.ItemClick -= ListViewOnItemClick;
            okButton.Click -= OkButton_Click;
            listView.OnSearchTextChanged -= SearchEditText_AfterTextChanged;
            listView.Refresh -= ListView_Refresh;
        }

        private void SearchEditText_AfterTextChanged(string text)
        {
            // The search term is set first, so the adapter reloads from the collection as it
            // stands after that assignment.
            viewmodel.ContextAwareSearchTerm = text;
            Activity.RunOnUiThread(() => { adapter.UpdateAll(viewmodel.ContextAwareCollection); });
        }

        private async void OkButton_Click(object sender, EventArgs e)
        {
            // A progress message stays up until the commit finishes, and navigation back happens
            // only after it ends.
            ProgressManager.Message(LocalizationManager.Translate("Loading"), false);
            await viewmodel.CommitMultiSelectAsync();
            ProgressManager.End();

            NavigationManager.Backward(false, 1);
        }

        private void AddExtParticipantSectionOnClick(object sender, EventArgs eventArgs)
        {
            viewmodel.CreateNewParticipant();
            NavigationManager.Forward(typeof(SJAExternalParticipantPage));
        }

        private void ListViewOnItemClick(object sender, AdapterView.ItemClickEventArgs args)
        {
            // The view model receives the tapped row index. The list is then redrawn and the
            // selected count recomputed, because the selection may have changed.
            viewmodel.ContextAwareSelectedIndex = args.Position;
            adapter.NotifyDataSetChanged();
            SetItemsCountSection();
        }
    }
}
