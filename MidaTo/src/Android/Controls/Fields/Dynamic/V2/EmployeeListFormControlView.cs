/*
 * Shows an employee list form control as one multi-line row and, on tap, opens a universal
 * multi-select page driven by the shared FormsViewModel singleton. Before opening, the control is
 * stored as the view model's CurrentControl and the collection context is set to user permissions.
 * In an unsubmitted form, the page lists the view model's context-aware collection and gets
 * callbacks for selection, search, refresh, save and cancel, which write into the view model or
 * the model. In a submitted form, it lists a copy of the control's own items, and each of those
 * callbacks is passed as null.
 */
using System.Collections.ObjectModel;
using global::Android.Widget;
using MidaTo.Android.Managers;
using MidaTo.Shared.Enums;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Forms;
using MidaTo.Shared.Models.Forms.ControlsV2;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Android.Controls.Fields.Dynamic.V2
{
    public class EmployeeListFormControlView : FormControlBaseView
    {
        private EmployeeListFormControl data;
        MidaToFieldMultiSelectViewForms valueSection;
        MidaToFrameLayout mainFrameLayout;

        /// <summary>
        /// Every access returns the same shared instance, so state set here is seen by any other
        /// code that uses FormsViewModel.Instance.
        /// </summary>
        FormsViewModel ViewModel { get => FormsViewModel.Instance; }

        public EmployeeListFormControlView(global::Android.Content.Context context, EmployeeListFormControl data) : base(context)
        {
            this.SetSource(data);
        }

        protected override void InitializeContainer(int id)
        {
            base.InitializeContainer(Resource.Layout.MidaToFormControlEmployee);

            mainFrameLayout = FindViewById<MidaToFrameLayout>(Resource.Id.MainFrameLayout);

            valueSection = FindViewById<MidaToFieldMultiSelectViewForms>(Resource.Id.valueTextView);
            valueSection.IsMultiLine = true;
            valueSection.RowClicked += ValueSection_Click;
        }

        void ValueSection_Click(object sender, System.EventArgs e)
        {
            this.ViewModel.CurrentControl = this.data;

            UniversalMultiSelect();
        }

        private void UniversalMultiSelect()
        {
            var isParentSubmitted = this.data.IsParentSubmitted;

            // Context awareness
            ViewModel.CollectionContext = FormsCollectionContext.UserPermissions;
            ViewModel.CurrentNotificationType = isParentSubmitted ? NotificationType.None : NotificationType.EmployeeList;
            // Both context settings above are assigned before ContextAwareCollection is read here.
            var source = isParentSubmitted ? new ObservableCollection<INamed>(this.data.Items) : ViewModel.ContextAwareCollection;

            // Built on the current activity from BaseManager rather than on this view's Context.
            var adapter = new UniversalMultiSelectAdapter(BaseManager.CurrentActivity, source);

            var selectedIndexCallback = new System.Action<int>(position =>
            {
                ViewModel.ContextAwareSelectedIndex = position;
            });

            var saveDataCallback = new System.Action(() =>
            {
                this.data.Save();
            });

            var revertToOriginalCallback = new System.Action(() =>
            {
                this.data.Cancel();
            });

            var searchTermCallback = new SearchTermCallback(searchTerm =>
            {
                ViewModel.ContextAwareSearchTerm = searchTerm;
                return ViewModel.ContextAwareCollection;
            });

            var refreshCallback = new RefreshCallback(async () =>
            {
                // A failed refresh shows an alert with the result's title and error but still
                // returns the collection, so the page keeps whatever list the view model now
                // holds.
                var result = await ViewModel.RefreshContextAwareCollectionAsync();

                if (result.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    AlertManager.Show(result.Title, result.Error,
                        LocalizationManager.Translate("Ok"));
                }

                return ViewModel.ContextAwareCollection;
            });

            // For a submitted form, the selection, save, search, refresh and cancel callbacks and
            // the view model are all null, leaving only the adapter's list.
            NavigationManager.ForwardToUniversalMultiSelectPage(isParentSubmitted ? null : selectedIndexCallback, isParentSubmitted ? null : saveDataCallback, adapter, isParentSubmitted ? null : searchTermCallback, isParentSubmitted ? null : refreshCallback, isParentSubmitted ? null : revertToOriginalCallback, isParentSubmitted ? null : ViewModel, behavior: SelectionBehavior.Default);
        }

        private void SetSource(EmployeeListFormControl data)
        {
            this.SetModel(data);

            this.data = data;

            this.BindModel();
        }

        private void BindModel()
        {
            valueSection.Value = data.DisplayMember;
            valueSection.ValueHint = !data.IsParentSubmitted ? LocalizationManager.Translate("Select") : string.Empty;
            valueSection.Enabled = !data.IsParentSubmitted;
            valueSection.ValueColor = this.Resources.GetColor(Resource.Color.primaryTextColor);
            // The row is never erasable; changes are made through the select page.
            valueSection.IsErasable = false;
        }
    }
}
