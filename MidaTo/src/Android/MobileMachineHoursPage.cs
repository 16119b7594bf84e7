/*
 * Hosts an editable list of machine entries for the current work-hours item held by the shared
 * WorkHoursViewModel singleton. OnCreateView builds the list, footer and time picker, then
 * Initialize binds the adapter to CurrentItem.Machines and registers cancel callbacks that reset
 * the machines. Adapter events lead to a machine-selection page driven by view-model callbacks, to
 * the time picker whose result OnTimeSet writes back, or to deletion. The footer appends a machine
 * or saves. The list's scroll position lives in static properties, so it survives detaching and
 * reattaching the list.
 */
using System;
using System.Collections.Generic;
using global::Android.App;
using global::Android.Content.PM;
using global::Android.OS;
using global::Android.Views;
using global::Android.Runtime;
using global::Android.Widget;
using MidaTo.Shared.ViewModels;
using MidaTo.Shared.Models.Machines;
using MidaTo.Shared.Models.PushNotifications;
using MidaTo.Android.Pages;
using System.Threading.Tasks;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Android.Managers;

namespace MidaTo.Android
{
    /// <summary>
    /// Android Mobile base views for Machine hours list.
    /// </summary>
    public class MobileMachineHoursPage : BaseCancalablePage, TimePickerDialog.IOnTimeSetListener, ListView.IOnAttachStateChangeListener
    {

        #region Static variables

        /// <summary>
        /// Save the list view scroll position.
        /// </summary>
        public static int ScrollPosition { get; set; }

        /// <summary>
        /// Save the list view offset for precise control.
        /// </summary>
        public static int ScrollPositionOffsetTop { get; set; }
        #endregion

        #region Variables

        private List<Machine> list = new List<Machine>();

        private ListView listView;
        private View footerView;
        private View headerSeparatorView;
        private MachineHoursEditAdapter listViewAdapter;
        private RelativeLayout addMachineRelativeLayout;
        private MidaToTextView addMachineHoursTextView;
        private MidaToButton saveButton;

        /// <summary>
        /// Created once per view and reused for every hours edit; its time is set just before each
        /// Show.
        /// </summary>
        private MidaToTimePickerDialog timePicker;
        /// <summary>
        /// Field view of the row being edited. ListViewAdapter_HoursSelected sets it, and OnTimeSet
        /// clears it after writing the new value, so a later time-set event without a new selection
        /// does nothing.
        /// </summary>
        private MidaToFieldSelectView currentHoursView;
        /// <summary>
        /// Index into CurrentItem.Machines of the row whose driving time is being edited.
        /// </summary>
        private int currentEditPostion;

        #endregion

        #region Properties

        /// <summary>
        /// Returns the singleton instance, so edits made here are seen by all other code that uses
        /// WorkHoursViewModel.Instance.
        /// </summary>
        private WorkHoursViewModel ViewModel
        {
            get { return WorkHoursViewModel.Instance; }
        }

        #endregion
        #region Inherit

        public override View OnCreateView(LayoutInflater inflater, global::Android.Views.ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.mobile_machinehours_view, null);

            this.listView = view.FindViewById<ListView>(Resource.Id.listView);
            // Registers this page for the attach and detach callbacks that save and restore the
            // scroll position.
            this.listView.AddOnAttachStateChangeListener(this);
            this.headerSeparatorView = view.FindViewById<View>(Resource.Id.headerSeparatorView);
            this.footerView = inflater.Inflate(Resource.Layout.mobile_machinehours_footer, null);
            this.addMachineRelativeLayout = this.footerView.FindViewById<RelativeLayout>(Resource.Id.addMachineRelativeLayout);
            this.addMachineHoursTextView = this.footerView.FindViewById<MidaToTextView>(Resource.Id.addMachineHoursTextView);
            this.saveButton = this.footerView.FindViewById<MidaToButton>(Resource.Id.saveButton);

            // The footer holds the add-machine row and the save button, so it scrolls with the
            // list below the last machine.
            this.listView.AddFooterView(this.footerView);
            // Starts at 0:00; the real time is set for each edit in ListViewAdapter_HoursSelected.
            this.timePicker = new MidaToTimePickerDialog(this.Activity, global::Android.App.AlertDialog.ThemeHoloLight, this, 0, 0, true);

            // Must come after listView, the footer views and headerSeparatorView are assigned,
            // since Initialize and AddButtonState use them.
            this.Initialize();

            return view;
        }
        #endregion

        #region Overrides
        protected void Initialize()
        {
            var currentItem = this.ViewModel.CurrentItem;
            // The adapter gets the view model's Machines list itself, so changes made through the
            // view model appear once the adapter refreshes.
            this.listViewAdapter = new MachineHoursEditAdapter(LayoutInflater.FromContext(Activity), currentItem.Machines, listView);
            this.listView.Adapter = this.listViewAdapter;

            this.AddButtonState();

            // An attempted cancel calls ResetMachines(false) and a forced cancel calls
            // ResetMachines(true); both wrap the synchronous result in a completed Task.
            TryCancelModelCallback = () => Task.FromResult(this.ViewModel.ResetMachines(false));
            ForceCancelModelCallback = () => Task.FromResult(this.ViewModel.ResetMachines(true));
        }

        /// <summary>
        /// Syncs the footer and header with the machine list. It hides the add row when the item
        /// disallows adding and hides the header separator for an empty list. It switches the add
        /// label to the "add another" text once at least one machine exists. Called after setup,
        /// delete and append.
        /// </summary>
        protected void AddButtonState()
        {
            // if not allowed set invisible
            if (!this.ViewModel.CurrentItem.AllowAddMachine)
                this.addMachineRelativeLayout.Visibility = ViewStates.Gone;
            else
                this.addMachineRelativeLayout.Visibility = ViewStates.Visible;

            if (this.ViewModel.CurrentItem.Machines.Count == 0)
                this.headerSeparatorView.Visibility = ViewStates.Gone;
            else
                this.headerSeparatorView.Visibility = ViewStates.Visible;

            this.addMachineHoursTextView.Text = LocalizationManager.Translate("AddMachineHour");
            if (this.ViewModel.CurrentItem.Machines != null)
                if (this.ViewModel.CurrentItem.Machines.Count > 0)
                    this.addMachineHoursTextView.Text = LocalizationManager.Translate("AddAnotherMachineHour");
        }

        public void OnTimeSet(TimePicker view, int hourOfDay, int minute)
        {
            // Example: hour 7 and minute 30 give 07:30:00, stored as the machine's DrivingTime.
            var newSpan = new TimeSpan(hourOfDay, minute, 0);
            // Does nothing when no field view is pending, either because it was already used or
            // because the sender was not a MidaToFieldSelectView.
            if (this.currentHoursView != null && this.currentEditPostion > -1)
            {
                var machine = this.ViewModel.CurrentItem.Machines[this.currentEditPostion];
                machine.DrivingTime = newSpan;

                this.currentHoursView.Value = machine.DisplayDrivingTime;
                this.currentHoursView = null;
            }
        }

        protected override void AssignEvents()
        {
            // Removal from the view model goes through this callback; the DeleteItem handler only
            // refreshes the footer and header state.
            this.listViewAdapter.DeleteCallback = (position) => { this.ViewModel.RemoveMachine(position); };

            this.listViewAdapter.MachineSelected += this.ListViewAdapter_MachineSelected;
            this.listViewAdapter.HoursSelected += this.ListViewAdapter_HoursSelected;
            this.listViewAdapter.DeleteItem += this.ListViewAdapter_DeleteItem;
            this.addMachineRelativeLayout.Click += this.FooterView_Click;
            this.saveButton.Click += this.SaveButton_Click;
        }

        /// <summary>
        /// Detaches each handler and the callback that AssignEvents attached, one for one.
        /// </summary>
        protected override void UnassignEvents()
        {
            this.listViewAdapter.DeleteCallback = null;
            this.listViewAdapter.MachineSelected -= this.ListViewAdapter_MachineSelected;
            this.listViewAdapter.HoursSelected -= this.ListViewAdapter_HoursSelected;
            this.listViewAdapter.DeleteItem -= this.ListViewAdapter_DeleteItem;
            this.addMachineRelativeLayout.Click -= this.FooterView_Click;
            this.saveButton.Click -= this.SaveButton_Click;
        }

        /// <summary>
        /// Opens the universal machine-selection page for row e. Most callbacks below set the view
        /// model's CollectionContext before reading ContextAwareCollection, because that one
        /// property serves machines or machine categories depending on the context last set. The
        /// fetch callbacks also set the notification type.
        /// </summary>
        protected void ListViewAdapter_MachineSelected(object sender, int e)
        {
            Action<int> selectedCallback = (position) =>
            {
                this.ViewModel.ContextAwareSelectedIndex = position;
            };

            SearchTermCallback searchTermCallback = (string searchTerm) =>
            {
                this.ViewModel.CollectionContext = CollectionContext.Machines;
                this.ViewModel.ContextAwareSearchTerm = searchTerm;

                return this.ViewModel.ContextAwareCollection;
            };

            RefreshCallback refreshCallback = async () =>
            {
                await this.ViewModel.RefreshContextAwareCollectionAsync();

                return this.ViewModel.ContextAwareCollection;
            };

            // Used when categories are requested: switches to the category context, marks the
            // fetch as FetchMachinesSelectMachine and records row e.
            MachineSelectPageParameters.FetchCollectionCallback getMachines = () =>
            {
                this.ViewModel.CurrentNotificationType = NotificationType.FetchMachinesSelectMachine;
                this.ViewModel.CurrentMachineIndex = e;
                this.ViewModel.CollectionContext = CollectionContext.MachineCategories;
                return this.ViewModel.ContextAwareCollection;
            };

            // After a category is picked, stores its index and switches the context back to
            // machines and the notification type to FetchMachines.
            Action<int> categoryResultCallback = (position) =>
            {
                this.ViewModel.ContextAwareSelectedIndex = position;
                this.ViewModel.CurrentMachineIndex = e;
                this.ViewModel.CollectionContext = CollectionContext.Machines;
                this.ViewModel.CurrentNotificationType = NotificationType.FetchMachines;
            };

            SearchTermCallback categorySearchTermCallback = (string searchTerm) =>
            {
                this.ViewModel.CollectionContext = CollectionContext.MachineCategories;
                this.ViewModel.ContextAwareSearchTerm = searchTerm;

                return this.ViewModel.ContextAwareCollection;
            };

            // Set before navigating, so refreshCallback and selectedCallback, which set neither
            // value, act on row e in the machines context until another callback changes it.
            this.ViewModel.CurrentMachineIndex = e;
            this.ViewModel.CollectionContext = CollectionContext.Machines;

            RefreshCallback categoryRefreshCallback = async () =>
            {
                await this.ViewModel.RefreshContextAwareCollectionAsync();

                return this.ViewModel.ContextAwareCollection;
            };

            MachineSelectPageParameters.FetchCollectionCallback getMachinesCallback = () =>
            {
                this.ViewModel.CurrentNotificationType = NotificationType.FetchMachines;
                this.ViewModel.CollectionContext = CollectionContext.Machines;
                return this.ViewModel.ContextAwareCollection;
            };

            // Returns the row's current category, built from its CategoryId and CategoryName.
            MachineSelectPageParameters.GetGategory fetchGatory = () =>
            {
                MachineCategoryData selectedGatory = new MachineCategoryData
                {
                    CategoryId = ViewModel.CurrentItem.Machines[e].CategoryId,
                    CategoryName = ViewModel.CurrentItem.Machines[e].CategoryName
                };
                return selectedGatory;
            };

            NavigationManager.ForwardToUniversalMachineSelectPage(new MachineSelectPageParameters()
            {
                SelectedId = this.ViewModel.CurrentItem.Machines[e].Id,
                PushListener = this.ViewModel,
                GetMachinesCallback = getMachinesCallback,
                ResultCallback = selectedCallback,
                SearchTermCallback = searchTermCallback,
                RefreshCallback = refreshCallback,
                CategoryCickedCallback = getMachines,
                CategoryResultCallback = categoryResultCallback,
                CategorySearchTermCallback = categorySearchTermCallback,
                CategoryRefreshCallback = categoryRefreshCallback,
                GetSelectedGategory = fetchGatory
            });
        }

        protected void ListViewAdapter_HoursSelected(object sender, int e)
        {
            // If the sender is not a MidaToFieldSelectView this is null, and OnTimeSet will then
            // do nothing.
            this.currentHoursView = sender as MidaToFieldSelectView;
            this.currentEditPostion = e;
            var value = TimeSpan.Zero;

            // The picker opens on the row's current driving time; for example, 02:15 shows hour 2
            // and minute 15.
            value = this.ViewModel.CurrentItem.Machines[e].DrivingTime;

            this.timePicker.UpdateTime(value.Hours, value.Minutes);
            // Clears any title the dialog had.
            this.timePicker.SetTitle(string.Empty);
            this.timePicker.Show();
        }

        protected void ListViewAdapter_DeleteItem(object sender, int e)
        {
            this.AddButtonState();
        }

        protected void SaveButton_Click(object sender, EventArgs e)
        {
            // if unsucessfull show error 
            var result = this.ViewModel.SaveMachines();
            // Any status other than OK counts as failure, including other 2xx codes. On failure
            // the page stays open, ProgressManager.End is called and the alert is shown; on OK,
            // NavigationManager.Backward leaves the page.
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.Show(
                    result.Title,
                    result.Error,
                    LocalizationManager.Translate("Ok"));

                return;
            }
            else
                NavigationManager.Backward();
        }

        protected void FooterView_Click(object sender, EventArgs e)
        {
            // Appends to the view model first, then passes the same list to the adapter so the new
            // row is drawn.
            this.ViewModel.AppendMachine();
            this.listViewAdapter.Update(this.ViewModel.CurrentItem.Machines);

            // Scrolls down by one full list height to bring the new row and the footer into view.
            this.listView.SmoothScrollByOffset(this.listView.Height);

            // Runs last so the label and the separator reflect the appended machine.
            this.AddButtonState();
        }

        public void OnViewAttachedToWindow(View attachedView)
        {
            // scroll to last saved position when revisiting
            attachedView.Post(() =>
            {
                // Runs on the view's message queue after the attach callback returns; the statics
                // start at 0, which restores to the top of the list.
                var list = (ListView)attachedView;
                list.SetSelectionFromTop(ScrollPosition, ScrollPositionOffsetTop);
            });
        }

        public void OnViewDetachedFromWindow(View detachedView)
        {
            // save last scroll position for revisiting
            var listView = (ListView)detachedView;
            // A list with no child views is reset to the top.
            if (listView.ChildCount > 0)
            {
                ScrollPosition = listView.FirstVisiblePosition;

                var topView = listView.GetChildAt(0);
                // Offset of the first visible row from the padded top, passed back to
                // SetSelectionFromTop on reattach. Example: with top padding 10 and the row at Top
                // -30, the offset is -40.
                ScrollPositionOffsetTop = topView == null ? 0 : topView.Top - listView.PaddingTop;
            }
            else
            {
                ScrollPosition = 0;
                ScrollPositionOffsetTop = 0;
            }
        }
        #endregion
    }
}
