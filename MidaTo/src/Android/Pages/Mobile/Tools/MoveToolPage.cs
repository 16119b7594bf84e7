/*
 * Edits the pending tool move held by the shared ToolsViewModel (CurrentMoveTool): its date,
 * destination location and comment, alongside the list of tools selected for the move. Field edits
 * are written straight into that model object as they happen, and only the save button sends the
 * move with MoveToolsAsync. Initialize must run before the handlers are attached, and it also
 * installs the cancel callbacks used by the base page. After a save or a confirmed cancel, the
 * back stack is cleared and navigation restarts at ToolsSearchPage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using global::Android.App;
using global::Android.Graphics;
using global::Android.Graphics.Drawables;
using global::Android.OS;
using global::Android.Views;
using global::Android.Widget;
using Java.IO;
using MidaTo.Android.Adapters.Tools;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models.Tools;
using MidaTo.Shared.ViewModels;
using MidaTo.Android.Managers;


namespace MidaTo.Android.Pages.Mobile.Tools
{
    public class MoveToolPage : BaseCancalablePage
    {
        #region Fields

        /// <summary>
        /// The view model's current move object; every section reads from it and every edit writes
        /// into it directly.
        /// </summary>
        private MoveTools Source;
        private ListView toolslistView;
        private MidaToFieldSelectView moveToLocationSection;
        private MidaToFieldSelectView dateSection;
        private MidaToFieldMultiLineEditView commentSection;
        private MidaToButton saveButton;
        private MidaToButton cancelButton;
        private MidaToTextView headerTextView;
        private MidaToTextView summaryTextView;
        private MidaToTextView toolsTextView;
        private MoveToolsAdapter adapter;

        #endregion


        #region Properties

        public ToolsViewModel ViewModel
        {
            get { return ToolsViewModel.Instance; }
        }

        #endregion


        #region Method

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.View_Page_Tools_SelectedForMove, null);

            //Fields
            toolslistView = view.FindViewById<ListView>(Resource.Id.tools_listView);
            saveButton = view.FindViewById<MidaToButton>(Resource.Id.saveButton);
            cancelButton = view.FindViewById<MidaToButton>(Resource.Id.cancelButton);
            headerTextView = view.FindViewById<MidaToTextView>(Resource.Id.header);
            toolsTextView = view.FindViewById<MidaToTextView>(Resource.Id.tools);
            summaryTextView = view.FindViewById<MidaToTextView>(Resource.Id.summary);
            commentSection = view.FindViewById<MidaToFieldMultiLineEditView>(Resource.Id.section_Comment);
            dateSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.section_Date);
            moveToLocationSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.moveToLocationSection);

            Initialize();

            return view;
        }

        private void Initialize()
        {
            // Source must be loaded first, since each of the Set methods below reads it.
            Source = ViewModel.CurrentMoveTool;

            SetDateSection();
            SetToolsListViewSection();
            SetMoveToLocationSection();
            SetCommentSection();

            // Non-forced cancel: the search page is erased only when the server answers OK, and
            // the result is handed back to the caller either way.
            TryCancelModelCallback =
                async () =>
                {
                    var cancelResult = await ViewModel.CancelMoveToolsAsync(false, true);
                    if (cancelResult.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        ToolsSearchPage.Erase();
                    }
                    return cancelResult;
                };

            // Forced cancel: the search page is erased before the request starts, and the task is
            // returned without being awaited here.
            ForceCancelModelCallback =
                () =>
                {
                    ToolsSearchPage.Erase();
                    return ViewModel.CancelMoveToolsAsync(
						force: true,
						preserveMove: true);
                };


        }

        private void SetDateSection()
        {
            DateTime date = DateTime.Today;
            // DateTime.MinValue marks an unset date; in that case today is used and written back,
            // so after this call Source.Date is always a real date.
            if (Source.Date != DateTime.MinValue)
            {
                date = Source.Date;
            }
            else
            {
                Source.Date = date;
            }

            dateSection.Value = TimeHelper.DisplayDateFormat(date);
        }

        private void SetToolsListViewSection()
        {
            adapter = new MoveToolsAdapter(Activity, ViewModel.SelectedToolsCollection);
            toolslistView.Adapter = adapter;
            // Records the collection being displayed as the last selection.
            ViewModel.LastSelectedToolsCollection = ViewModel.SelectedToolsCollection;

            summaryTextView.Text = string.Format(LocalizationManager.Translate("TotalTools"), ViewModel.SelectedToolsCount);
            //Only show the Summary texts when there are more than one tool selected for move, since it then is obvious.
            summaryTextView.Visibility = ViewModel.SelectedToolsCollection.Count > 1 ? ViewStates.Visible : ViewStates.Gone;

            //So the size of the list-view's height gets the correct size, we need to manually calculate the height of each adapter item and multiple.
            int totalHeight = 0;
            for (int i = 0; i < adapter.Count; i++)
            {
                View listItem = adapter.GetView(i, null, toolslistView);
                // Each row gets wrap-content parameters so the measure below uses its natural
                // size.
                listItem.LayoutParameters = new ActionBar.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
                // A measure spec of 0 is UNSPECIFIED, so each row reports its full height, e.g.
                // three 60 px rows with 2 px dividers give 180 + 2 * 2 = 184 px.
                listItem.Measure(0, 0);
                totalHeight += listItem.MeasuredHeight;
            }

            // Assign the new height.
            ViewGroup.LayoutParams layoutParams = toolslistView.LayoutParameters;
            layoutParams.Height = totalHeight + (toolslistView.DividerHeight * (adapter.Count - 1));
            toolslistView.LayoutParameters = layoutParams;
        }

        private void SetMoveToLocationSection()
        {
            // A move without a location shows an empty value.
            moveToLocationSection.Value = Source.Location != null ? Source.Location.Name : null;
        }

        private void SetCommentSection()
        {
            commentSection.Value = Source.Comment;
        }

        protected override void AssignEvents()
        {
            // The tools label, the summary text and the rows all lead to the same List_Click
            // handler.
            dateSection.RowClicked += DateSection_Click;
            moveToLocationSection.RowClicked += LocationSection_Click;
            cancelButton.Click += CancelButton_Click;
            saveButton.Click += SaveButton_Click;
            commentSection.ValueChanged += CommentSection_ValueChanged;
            toolsTextView.Click += List_Click;
            summaryTextView.Click += List_Click;
            toolslistView.ItemClick += List_Click;
        }

        protected override void UnassignEvents()
        {
            dateSection.RowClicked -= DateSection_Click;
            moveToLocationSection.RowClicked -= LocationSection_Click;
            cancelButton.Click -= CancelButton_Click;
            saveButton.Click -= SaveButton_Click;
            commentSection.ValueChanged -= CommentSection_ValueChanged;
            toolsTextView.Click -= List_Click;
            summaryTextView.Click -= List_Click;
            toolslistView.ItemClick -= List_Click;
        }

        private void DateSection_Click(object sender, System.EventArgs e)
        {
            // The callback only writes Source.Date; the label is filled by SetDateSection, which
            // runs during Initialize.
            ResultDateTimeCallback callback = async result =>
            {
                Source.Date = result;
            };

            NavigationManager.ForwardToUniversalSingleChoiceCalendarPage(
                Source.Date != DateTime.MinValue ? Source.Date : DateTime.Today.Date,
                callback,
                DateTime.Today);
        }

        private void List_Click(object sender, System.EventArgs e)
        {
            // Both this handler and the save/cancel paths erase the search page before navigating
            // to it.
            ToolsSearchPage.Erase();
            NavigationManager.Forward(typeof(ToolsSearchPage), false);
        }

        private void LocationSection_Click(object sender, System.EventArgs e)
        {
            // The context is set before the callbacks below are built, since they all go through
            // the view model's ContextAware members.
            ViewModel.CollectionContext = ToolsCollectionContext.MoveLocation;

            Action<int> resultIdCallback =
                position =>
                {
                    // The chosen position is stored on the view model only; Source.Location is not
                    // set here.
                    ViewModel.ContextAwareSelectedIndex = position;
                };

			SearchTermCallback searchCallback =
                searchTerm =>
                {
                    ViewModel.ContextAwareSearchTerm = searchTerm;
                    return ViewModel.ContextAwareCollection;
                };

            RefreshCallback refreshCallback =
                async () =>
                {
                    var result = await ViewModel.RefreshContextAwareCollectionAsync();
                    // A failed refresh shows an alert but still returns the collection currently
                    // held, so the list stays usable.
                    if (result.StatusCode != System.Net.HttpStatusCode.OK)
                    {
                        AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));

                    }
                    return ViewModel.ContextAwareCollection;
                };

            var adapter = new UniversalSelectAdapter(Activity, ViewModel.ContextAwareCollection, Resource.Layout.View_Row_Generic_SelectSimple);
            // -1 is passed when the move has no location yet.
            adapter.SelectedId = Source.Location != null ? Source.Location.Id : -1;

			NavigationManager.ForwardToUniversalSelectPage(resultIdCallback, adapter, searchCallback, refreshCallback, null, null, null, "");
        }

        private void CommentSection_ValueChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            Source.Comment = commentSection.Value;
        }

        private async void SaveButton_Click(object sender, System.EventArgs e)
        {
            ProgressManager.Message(LocalizationManager.Translate("Loading"));

            // The selection count is read before the move call and is compared with MovedToolCount
            // below to pick the message.
            var selectedToolsCount = ViewModel.SelectedToolsCount;

            var result = await ViewModel.MoveToolsAsync();
            // On failure the progress ends, an alert is shown and the page stays open with its
            // edits intact.
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
                return;
            }
            // The list is only created when a count below is positive, so the toaster gets null
            // when there is nothing to add.
            List<string> additions = null;

            var alreadyOnLocationCount = ViewModel.AlreadyOnLocationCount;
            // The unit word follows the count, e.g. 1 picks "UnitSpecial" and 3 picks
            // "UnitsSpecial".
            if (alreadyOnLocationCount > 0)
            {
                if (additions == null)
                {
                    additions = new List<string>();
                }
                additions.Add(
                    string.Format(
                        LocalizationManager.Translate("ToolsAlreadyInPlace"),
                        alreadyOnLocationCount,
                        alreadyOnLocationCount > 1 ? LocalizationManager.Translate("UnitsSpecial") : LocalizationManager.Translate("UnitSpecial")));
            }

            // The variable is reused for a second count: tools whose location date is later than
            // the move date.
            alreadyOnLocationCount = ViewModel.WithLocationDateLaterThanMovingDateCount;
            if (alreadyOnLocationCount > 0)
            {
                if (additions == null)
                {
                    additions = new List<string>();
                }
                additions.Add(
                    string.Format(
                        LocalizationManager.Translate("ToolsCantBeDelivered"),
                        alreadyOnLocationCount,
                        alreadyOnLocationCount > 1 ? LocalizationManager.Translate("UnitsSpecial") : LocalizationManager.Translate("UnitSpecial")));
            }

            string text = string.Empty;
            // Case trace: 1 selected and 0 moved gives ToolNotMoved; 1 and 1 gives ToolMoved; 4
            // and 0 gives ToolsNotMoved; any other pair, such as 4 selected and 2 moved, falls
            // through to ToolsMoved.
            if (selectedToolsCount == 1 && ViewModel.MovedToolCount == 0)
            {
                //1 tool selected but 0 moved
                text = LocalizationManager.Translate("ToolNotMoved");
            }
            else if (selectedToolsCount == 1 && ViewModel.MovedToolCount == 1)
            {
                //1 tool selected, 1 tool moved
                text = LocalizationManager.Translate("ToolMoved");
            }
            else if (selectedToolsCount > 1 && ViewModel.MovedToolCount == 0)
            {
                //x tools selected, but 0 moved
                text = LocalizationManager.Translate("ToolsNotMoved");
            }
            else
            {
                //x tools selected and x tools moved
                text = LocalizationManager.Translate("ToolsMoved");
            }

            //Forced updatedelay since UI need to catch up before user returns to toolssearchpage from toaster
            View?.PostDelayed(() =>
            {
                // The progress indicator is ended inside the 200 ms delayed action, just before
                // the toaster appears.
                ProgressManager.End();
                ToasterManager.Show(text, () =>
                {
					// Runs when the toaster finishes: the back stack is cleared, the search page
					// is erased and a fresh ToolsSearchPage is opened.
					NavigationManager.EraseBackStack(0);
					ToolsSearchPage.Erase();
					NavigationManager.Forward(typeof(ToolsSearchPage), false);
                }, additions);
            }, 200);
        }

        /// <summary>
        /// "No" does nothing; "Yes" calls the synchronous CancelMoveTools, not the async cancel
        /// callbacks, then performs the same navigation reset as after a save.
        /// </summary>
        protected void CancelButton_Click(object sender, System.EventArgs e)
        {
            AlertManager.Show(
                LocalizationManager.Translate("Warning"),
                LocalizationManager.Translate("AreYouSureYouWantToCancel"),
                LocalizationManager.Translate("No"),
                LocalizationManager.Translate("Yes"),
                () =>
                {
                    //Do nothing
                },
                () =>
                {
                    ViewModel.CancelMoveTools();
                    NavigationManager.EraseBackStack(0);
					ToolsSearchPage.Erase();
					NavigationManager.Forward(typeof(ToolsSearchPage), false);
                });
        }

        #endregion

        /// <summary>
        /// Handlers are removed first, because AssignEvents adds them again after Initialize and
        /// would otherwise attach each one twice.
        /// </summary>
        public void Reload()
        {
            UnassignEvents();
            Initialize();
            if (View is ScrollView scroll)
            {
                // The scroll is posted so it runs after the re-initialised content has been laid
                // out.
                scroll.Post(() => { scroll.SmoothScrollTo(0, 0); });
            }
            AssignEvents();
        }
    }
}
