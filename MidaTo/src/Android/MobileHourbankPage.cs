/*
 * A fragment page for the hour bank, with a header for balance, period and custom name above a
 * list of transactions. Its data comes from the shared WorkHoursViewModel.Instance. AssignEvents
 * subscribes to HourBank.PropertyChanged, and changes to Status or Transactions are posted to the
 * UI thread to refresh the header or the adapter. Tapping the period opens a day-range calendar;
 * the chosen range is written to the view model and reloaded behind a progress message, and a
 * non-OK result is shown as an alert.
 */
using global::Android.Content;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Managers;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.Models.WorkHours.HourBank;
using MidaTo.Shared;
using MidaTo.Shared.ViewModels;
using System;
using System.ComponentModel;

namespace MidaTo.Android
{
    public class MobileHourbankPage : BasePage
    {
        View view;
        View headerView;

        /// <summary>
        /// An expression-bodied property, so each access reads the singleton again.
        /// </summary>
        WorkHoursViewModel viewModel => WorkHoursViewModel.Instance;

        ListView listView;
        HourbankAdapter listAdapter;
        MidaToTextView saldoValueTV, selectDateTV, hourBankCustomNameTV;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            view = inflater.Inflate(Resource.Layout.HourBank, null);
            // The header is inflated separately because Initialize adds it to the list as a header
            // view, so it scrolls with the rows.
            headerView = inflater.Inflate(Resource.Layout.HourbankHeader, null);
            Initialize();
            return view;
        }

        /// <summary>
        /// Handlers are posted to the UI thread because views may be touched only there; other
        /// property names are ignored.
        /// </summary>
        private void ViewModel_HourBank_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case (nameof(viewModel.HourBank.Status)):
                    {
                        BaseManager.CurrentActivity.RunOnUiThread(SetStatusData);
                        break;
                    }
                case (nameof(viewModel.HourBank.Transactions)):
                    {
                        BaseManager.CurrentActivity.RunOnUiThread(SetTransactionsData);
                        break;
                    }
            }
        }


        void SelectDateButton_Click(object sender, EventArgs e)
        {
            // The calendar page calls this with the chosen range, which becomes the new period
            // before the reload.
            ResultPeriodCallback callback = new ResultPeriodCallback((from, to) =>
            {
                viewModel.HourBank.From = from;
                viewModel.HourBank.To = to;

                ReloadData();
            });

            NavigationManager.ForwardToUniversalPeriodOnlyDaysCalendarPage(viewModel.HourBank.From, viewModel.HourBank.To, callback, null, null);
        }

        /// <summary>
        /// Any status other than OK shows the result's Title and Error; the progress message is
        /// ended in both cases.
        /// </summary>
        private async void ReloadData()
        {
            ProgressManager.Message(LocalizationManager.Translate("Loading"), false);
            BaseResult result = await viewModel.GetHourBankAsync(false, true);

            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null, false);
            }

            ProgressManager.End();
        }

        /// <summary>
        /// Must run after OnCreateView has inflated both view and headerView, since every lookup
        /// reads them.
        /// </summary>
        protected void Initialize()
        {
            //get ref to design views
            listView = view.FindViewById<ListView>(Resource.Id.listView);

            saldoValueTV = headerView.FindViewById<MidaToTextView>(Resource.Id.saldoValue);
            selectDateTV = headerView.FindViewById<MidaToTextView>(Resource.Id.selectTimePeriod);
            hourBankCustomNameTV = headerView.FindViewById<MidaToTextView>(Resource.Id.saldoCustomName);

            //listview
            listView.AddHeaderView(headerView);

            // The header is added before the adapter is assigned, which older ListView versions
            // require; the adapter starts with the current Transactions list.
            listAdapter = new HourbankAdapter((LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService), viewModel.HourBank.Transactions);
            listView.Adapter = listAdapter;

            SetAllData();
        }

        void SetAllData()
        {
            SetTransactionsData();
            SetStatusData();
        }

        void SetStatusData()
        {
            // The header stays unchanged until a status exists.
            HourBankStatus status = viewModel.HourBank.Status;
            if (status == null)
                return;

            saldoValueTV.Text = status.CurrentBalance.ToString();
            // Both dates use the dd.MM.yy pattern, joined by a dash.
            selectDateTV.Text = $"{viewModel.HourBank.From.ToString("dd.MM.yy")} - {viewModel.HourBank.To.ToString("dd.MM.yy")}";
            hourBankCustomNameTV.Text = status.HourBankCustomName;
        }

        void SetTransactionsData()
        {
            // The null check covers a Transactions event that arrives before Initialize has
            // created the adapter.
            if (listAdapter != null) { listAdapter.Update(viewModel.HourBank.Transactions); }
        }

        protected override void AssignEvents()
        {
            selectDateTV.Click += SelectDateButton_Click;
            viewModel.HourBank.PropertyChanged += ViewModel_HourBank_PropertyChanged;
        }

        /// <summary>
        /// Mirrors AssignEvents; without the unsubscription, the singleton would keep calling into
        /// this page after it is gone.
        /// </summary>
        protected override void UnassignEvents()
        {
            selectDateTV.Click -= SelectDateButton_Click;
            viewModel.HourBank.PropertyChanged -= ViewModel_HourBank_PropertyChanged;
        }
    }
}
