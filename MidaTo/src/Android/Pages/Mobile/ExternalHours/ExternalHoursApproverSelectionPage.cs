/*
 * Shows the approvers held by the shared ExternalHoursViewModel and routes each row action from
 * the adapter. Edit and "new" open the approver editor, delete asks for confirmation and then
 * removes the approver, and select makes that approver current and opens the signature drawing
 * page. ExecuteAsync takes the drawn signature, stores it on the current item and saves the
 * attestation. The adapter is created in OnCreateView, so it must exist before AssignEvents or
 * UnassignEvents touch its events.
 */
using System;
using System.Threading.Tasks;
using global::Android.OS;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Adapters;
using MidaTo.Android.Adapters.ExternalHours;
using MidaTo.Android.Interfaces;
using MidaTo.Shared.ViewModels;
using MidaTo.Android.Managers;

namespace MidaTo.Android.Pages.Mobile.ExternalHours
{
	public class ExternalHoursApproverSelectionPage : BasePage, IActionExecutable
	{
		MidaToButton newApproverButton;

		ListView approversListView;

		FrameLayout closeButton;

		ExternalHoursSelectApproverAdapter adapter;

		Action<Shared.Models.Signature> saveCallback;

		/// <summary>
		/// Returns the shared singleton each time, so state set here, such as the current approver,
		/// lives on that instance rather than on the page.
		/// </summary>
		ExternalHoursViewModel ViewModel { get { return ExternalHoursViewModel.Instance; } }

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate(Resource.Layout.mobile_externalhours_ExternalHoursApproverSelectionPage, null);

			approversListView = view.FindViewById<ListView>(Resource.Id.approversListView);
			newApproverButton = view.FindViewById<MidaToButton>(Resource.Id.newApproverButton);
			closeButton = view.FindViewById<FrameLayout>(Resource.Id.closeButton);

			Initialize();

			return view;
		}

		void Initialize()
		{
			// The adapter starts with the view model's current approver list and is refilled only
			// through UpdateAll after a successful delete.
			adapter = new ExternalHoursSelectApproverAdapter(Activity, ViewModel.Approvers);
			approversListView.Adapter = adapter;
		}

		void Adapter_ApproverEdit(int position)
		{
			ViewModel.SetCurrentApprover(position);
			NavigationManager.Forward(typeof(ExternalHoursEditApproverPage));
		}

		void Adapter_ApproverDelete(int position)
		{
			// Removal runs only after the user confirms. The adapter is refilled from
			// ViewModel.Approvers only when the status is OK. The toast shows either the
			// translated success text or the returned error.
			AlertManager.Show(LocalizationManager.Translate("Warning"), LocalizationManager.Translate("ApproverRemovalWarning"), LocalizationManager.Translate("Yes"), LocalizationManager.Translate("No"), async () => {
				var baseResult = await ViewModel.RemoveApproverAsync(position);
				if (baseResult.StatusCode == System.Net.HttpStatusCode.OK) adapter.UpdateAll(ViewModel.Approvers);
				ToasterManager.Show(baseResult.StatusCode == System.Net.HttpStatusCode.OK ? ToasterType.Successful : ToasterType.Alarm, baseResult.StatusCode == System.Net.HttpStatusCode.OK ? LocalizationManager.Translate("Success") : baseResult.Error, null, 2000);
			});
		}

		void Adapter_ApproverSelect(int position)
		{
			ViewModel.SetCurrentApprover(position);
			// SetCurrentApprover must run first, because the name passed to the signature page is
			// read from CurrentApprover.
			NavigationManager.ForwardToSignatureDrawPage(null, true, true, ViewModel.CurrentApprover.Name);
		}

		protected override void AssignEvents()
		{
			newApproverButton.Click += NewApproverButton_Click;
			closeButton.Click += CloseButton_Click;
			adapter.ApproverSelect += Adapter_ApproverSelect;
			adapter.ApproverDelete += Adapter_ApproverDelete;
			adapter.ApproverEdit += Adapter_ApproverEdit;
		}

		protected override void UnassignEvents()
		{
			newApproverButton.Click -= NewApproverButton_Click;
			closeButton.Click -= CloseButton_Click;
			adapter.ApproverSelect -= Adapter_ApproverSelect;
			adapter.ApproverDelete -= Adapter_ApproverDelete;
			adapter.ApproverEdit -= Adapter_ApproverEdit;
		}

		void CloseButton_Click(object sender, EventArgs e)
		{
			NavigationManager.Backward();
		}

		void NewApproverButton_Click(object sender, EventArgs e)
		{
			ViewModel.BeginApprover();
			NavigationManager.Forward(typeof(ExternalHoursEditApproverPage));
		}

		/// <summary>
		/// args[0] is taken as the signature in base64 text. An empty array throws
		/// IndexOutOfRangeException, and a null first element throws NullReferenceException. The
		/// method returns true whether the save succeeds or fails.
		/// </summary>
		public async Task<bool> ExecuteAsync(params object[] args)
		{
			var base64 = args[0].ToString();

			ProgressManager.Message(LocalizationManager.Translate("Loading"));;
			ViewModel.CurrentItem.SignatureUrl = base64;
			var baseResult = await ViewModel.SaveAttestationAsync();
			// The progress indicator is ended before branching, so it is dismissed on both the
			// success path and the error path.
			ProgressManager.End();
			
			if (baseResult.StatusCode == System.Net.HttpStatusCode.OK)
			{
				NavigationManager.Forward(typeof(ExternalHoursThankYouPage));
			}
			else
			{
				AlertManager.Show(baseResult);
			}

			return true;
		}
	}
}
