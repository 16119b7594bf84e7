/*
 * Page where the user picks wage additions and enters comments, backed by the shared
 * WorkHoursViewModel instance. It builds the adapter's list with a footer that holds a message
 * line and a save button. Check changes go to the view model through SetSelected, while comment
 * edits are written directly onto the Addition. Saving shows an error, inline when comments are
 * missing, or clears AdditionType and goes back. The cancel callbacks reset additions softly or by
 * force, and PulseUpdate messages for this page reload the list.
 */
using System;
using System.Threading.Tasks;
using AndroidX.Fragment.App;
using global::Android.OS;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Pages;
using MidaTo.Shared;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.ViewModels;
using MidaTo.Android.Managers;

namespace MidaTo.Android
{
	public class MobileAdditionsPage : BaseCancalablePage
	{
		private ListView listView;
		private View footerView;
		private MidaToTextView commentTextView;
		private MidaToButton saveButton;

		private AdditionsListAdapter adapter;
		public WorkHoursViewModel ViewModel => WorkHoursViewModel.Instance;

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = inflater.Inflate(Resource.Layout.MobileAdditionsLayout, null);

			listView = view.FindViewById<ListView>(Resource.Id.mobile_additions_listview);
			
			footerView = inflater.Inflate(Resource.Layout.MobileAdditionsFooterLayout, null);
			commentTextView = footerView.FindViewById<MidaToTextView>(Resource.Id.mobile_additions_footer_comment_text_view);
			saveButton = footerView.FindViewById<MidaToButton>(Resource.Id.mobile_additions_footer_save_btn);
			listView.AddFooterView(footerView);
			// Lets the comment EditTexts inside rows take focus.
			listView.ItemsCanFocus = true;

			Initialize();

			return view;
		}

		protected override void AssignEvents()
		{
			ViewModel.PulseUpdate += ViewModel_PulseUpdate;
			adapter.CommentChanged += Adapter_CommentChanged;
			adapter.CheckedChanged += Adapter_CheckedChanged;
			saveButton.Click += SaveButtonOnClick;
			adapter.OnRequestTextEditFocus += OnRequestEditTextFocus;
		}

		protected override void UnassignEvents()
		{
			ViewModel.PulseUpdate -= ViewModel_PulseUpdate;
			adapter.CommentChanged -= Adapter_CommentChanged;
			adapter.CheckedChanged -= Adapter_CheckedChanged;
			saveButton.Click -= SaveButtonOnClick;
			adapter.OnRequestTextEditFocus -= OnRequestEditTextFocus;
		}

		private void OnRequestEditTextFocus(EditText editText)
		{
			// The delay's continuation may not run on the UI thread, so the focus request is
			// posted back to it after 250 ms.
			Task.Delay(250).ContinueWith(task => Activity.RunOnUiThread(() => editText.RequestFocus()));
		}

		private void ViewModel_PulseUpdate(NotificationType messageType)
		{
			if (messageType == NotificationType.MobileAdditionsPage)
			{
				adapter.UpdateAll(ViewModel.WageAdditions);
			}
		}

		protected void Initialize()
		{
			adapter = new AdditionsListAdapter(LayoutInflater.FromContext(Activity), ViewModel.WageAdditions);
			listView.Adapter = adapter;


            // Soft cancel: AdditionType is cleared only when the reset returns OK.
            TryCancelModelCallback = () =>
            {
                // The reset is synchronous; its result is wrapped in an already completed task to
                // fit the callback's type.
                var tc = new TaskCompletionSource<BaseResult>();
                var result = ViewModel.ResetAdditions(force: false);
                if (result.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    ViewModel.AdditionType = AdditionType.None;
                }
                tc.SetResult(result);
                return tc.Task;
            };

            // Forced cancel clears AdditionType whatever the reset returns.
            ForceCancelModelCallback = () =>
            {
                var tc = new TaskCompletionSource<BaseResult>();
                var result = ViewModel.ResetAdditions(force: true);
                ViewModel.AdditionType = AdditionType.None;
                tc.SetResult(result);
                return tc.Task;
            };
        }

		protected void Adapter_CheckedChanged(object sender, CheckedChangedEventArgs e)
		{
			Addition item = (Addition)ViewModel.WageAdditions[e.Position];
			if (item != null)
			{
				// Returns early when the view model already matches, for example when a row rebind
				// sets Checked to the current state, so no redraw follows.
				if (item.IsSelected == e.IsChecked)
				{
					return;
				}
				ViewModel.SetSelected(e.Position, e.IsChecked);
				adapter.NotifyDataSetChanged();
			}
			// Hides the keyboard and moves focus to the page, so no comment box keeps focus after
			// a toggle.
			KeyboardManager.HideSoftKeyboard(Activity.Window.DecorView.WindowToken);
			View.RequestFocus();
		}

		protected void Adapter_CommentChanged(object sender, CommentChangedEventArgs e)
		{
			Addition item = (Addition)ViewModel.WageAdditions[e.Position];
			if (item != null)
			{
				// Written directly with no redraw, because the edit box already shows this text.
				item.Comment = e.Comment;
			}
		}

		protected void SaveButtonOnClick(object sender, EventArgs e)
		{
			var result = ViewModel.SaveAdditions();
			if (result.StatusCode != System.Net.HttpStatusCode.OK)
			{
				// Missing comments are reported in the footer line; other failures appear in an
				// alert.
				if (ViewModel.MissingAdditionsCommentCount > 0)
				{
					commentTextView.Text = result.Error;
				}
				else
				{
					AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"));
				}
			}
			else
			{
				ViewModel.AdditionType = AdditionType.None;
				NavigationManager.Backward(false);
			}
		}
	}
}
