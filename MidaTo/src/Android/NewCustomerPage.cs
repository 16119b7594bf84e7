/*
 * Edits the current customer of a shared view model through a form of text fields. OnCreateView
 * inflates the layout, finds each field and calls Initialize, which copies the customer's values
 * into the fields and sets the cancel callbacks. AssignEvents then wires each field so that every
 * edit is written straight back to that same customer object. The save button asks the view model
 * to persist the customer, then either navigates back or scrolls to and flags the invalid field.
 * The clear button resets the customer and refills the form.
 */
using System;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Text;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Shared;
using MidaTo.Shared.ViewModels;
using MidaTo.Android.Managers;

namespace MidaTo.Android
{
    public class NewCustomerPage<T> : Pages.BaseCancalablePage where T : PushListenerViewModel, ICustomerOperations
    {
        private FrameLayout crossFrameLayout;
        private MidaToFieldExpandableView expandView;

        private MidaToFieldMultiLineEditView nameSection;
        private MidaToFieldMultiLineEditView emailAddressSection;
        private MidaToFieldMultiLineEditView addressSection;
        private MidaToFieldMultiLineEditView postalNoSection;
        private MidaToFieldMultiLineEditView placeSection;
        private MidaToFieldMultiLineEditView orgNumberSection;
        private MidaToFieldMultiLineEditView mobileSection;
        private MidaToFieldMultiLineEditView telephoneSection;
        private MidaToFieldMultiLineEditView commentSection;
        private MidaToFieldFindNumberEditView customerNumberSection;

        private ScrollView scrollView;

        private MidaToButton ClearButton;
        private MidaToButton SaveButton;

        /// <summary>
        /// The generic argument picks the source: OrdersViewModel maps to its singleton, and every
        /// other T maps to the ProjectsViewModel singleton. The as cast yields null if that
        /// singleton is not a T.
        /// </summary>
        private T ViewModel
        {
            get
            {
                if (typeof(T).Equals(typeof(OrdersViewModel)))
                {
                    return OrdersViewModel.Instance as T;
                }
                else
                {
                    return ProjectsViewModel.Instance as T;
                }
            }
        }


        /// <summary>
        /// Read from the view model on every access rather than cached, so a refill after a cancel
        /// or reset uses whatever customer the view model holds at that moment.
        /// </summary>
        private Shared.Models.Customers.CustomerEx CurrentItem
        {
            get
            {
                return this.ViewModel.CurrentCustomer;
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Inflated without a parent view; the caller attaches the returned view.
            var view = inflater.Inflate(Resource.Layout.NewCustomerPageLayout, null);

            this.crossFrameLayout = view.FindViewById<FrameLayout>(Resource.Id.crossFrameLayout);
            this.nameSection = view.FindViewById<MidaToFieldMultiLineEditView>(Resource.Id.nameSection);
            this.customerNumberSection = view.FindViewById<MidaToFieldFindNumberEditView>(Resource.Id.customerNumberSection);
            emailAddressSection = view.FindViewById<MidaToFieldMultiLineEditView>(Resource.Id.emailAddressSection);
            this.addressSection = view.FindViewById<MidaToFieldMultiLineEditView>(Resource.Id.addressSection);
            this.postalNoSection = view.FindViewById<MidaToFieldMultiLineEditView>(Resource.Id.postalNoSection);
            this.placeSection = view.FindViewById<MidaToFieldMultiLineEditView>(Resource.Id.placeSection);
            this.orgNumberSection = view.FindViewById<MidaToFieldMultiLineEditView>(Resource.Id.orgNumberSection);
            this.mobileSection = view.FindViewById<MidaToFieldMultiLineEditView>(Resource.Id.mobileSection);
            this.telephoneSection = view.FindViewById<MidaToFieldMultiLineEditView>(Resource.Id.telephoneSection);
            this.commentSection = view.FindViewById<MidaToFieldMultiLineEditView>(Resource.Id.commentSection);

            this.scrollView = view.FindViewById<ScrollView>(Resource.Id.scrollView);

            this.ClearButton = view.FindViewById<MidaToButton>(Resource.Id.ClearButton);
            this.SaveButton = view.FindViewById<MidaToButton>(Resource.Id.SaveButton);

            // Must run after every field lookup above, because Initialize writes into all of those
            // fields.
            this.Initialize();

            return view;
        }

        private void Initialize()
        {
            // Both callbacks call CancelCurrentCustomer and differ only in the first argument:
            // false here, true in the forced one. The clear button passes true for both arguments.
            this.TryCancelModelCallback = async () =>
            {
                return await this.ViewModel.CancelCurrentCustomer(false, false);
            };

            this.ForceCancelModelCallback = async () =>
            {
                return await this.ViewModel.CancelCurrentCustomer(true, false);
            };

            // Copies each customer property into its field; the clear button reruns this same
            // sequence to refresh the form.
            this.nameSection.Value = this.CurrentItem.Name;

            this.customerNumberSection.Value = this.CurrentItem.CustomerNumber;
            this.customerNumberSection.ValueHint = LocalizationManager.Translate("Enter");

            this.emailAddressSection.Value = this.CurrentItem.Email;

            this.addressSection.Value = this.CurrentItem.Address;

            this.postalNoSection.Value = this.CurrentItem.PostalCode;

            this.placeSection.Value = this.CurrentItem.City;


            this.orgNumberSection.Value = this.CurrentItem.OrgNumber;

            this.mobileSection.Value = this.CurrentItem.Mobile;

            this.telephoneSection.Value = this.CurrentItem.Phone;

            this.commentSection.Value = this.CurrentItem.Comment;
        }

        /// <summary>
        /// Each subscription here has a matching removal in UnassignEvents. A field added to one
        /// list must also be added to the other, or its handler stays attached.
        /// </summary>
        protected override void AssignEvents()
        {
            this.crossFrameLayout.Click += this.CrossFrameLayout_Click;

            this.ClearButton.Click += this.ClearButton_Click;
            this.SaveButton.Click += this.SaveButton_Click;

            this.nameSection.ValueChanged += this.NameSection_ValueChanged;
            this.customerNumberSection.ValueChanged += this.CustomerNumberSection_ValueChanged;
            this.customerNumberSection.FindNumberAction += this.CustomerNumberSection_FindNumberAction;
            this.emailAddressSection.ValueChanged += this.EmailAddressSection_ValueChanged;
            this.addressSection.ValueChanged += this.AddressSection_ValueChanged;
            this.postalNoSection.ValueChanged += this.PostalNoSection_ValueChanged;
            this.placeSection.ValueChanged += this.PlaceSection_ValueChanged;
            this.orgNumberSection.ValueChanged += this.OrgNumberSection_ValueChanged;
            this.mobileSection.ValueChanged += this.MobileSection_ValueChanged;
            this.telephoneSection.ValueChanged += this.TelephoneSection_ValueChanged;
            this.commentSection.ValueChanged += this.CommentSection_ValueChanged;
        }

        protected override void UnassignEvents()
        {
            this.crossFrameLayout.Click -= this.CrossFrameLayout_Click;

            this.ClearButton.Click -= this.ClearButton_Click;
            this.SaveButton.Click -= this.SaveButton_Click;

            this.nameSection.ValueChanged -= this.NameSection_ValueChanged;
            this.customerNumberSection.ValueChanged -= this.CustomerNumberSection_ValueChanged;
            this.customerNumberSection.FindNumberAction -= this.CustomerNumberSection_FindNumberAction;

            this.emailAddressSection.ValueChanged -= this.EmailAddressSection_ValueChanged;
            this.addressSection.ValueChanged -= this.AddressSection_ValueChanged;
            this.postalNoSection.ValueChanged -= this.PostalNoSection_ValueChanged;
            this.placeSection.ValueChanged -= this.PlaceSection_ValueChanged;
            this.orgNumberSection.ValueChanged -= this.OrgNumberSection_ValueChanged;
            this.mobileSection.ValueChanged -= this.MobileSection_ValueChanged;
            this.telephoneSection.ValueChanged -= this.TelephoneSection_ValueChanged;
            this.commentSection.ValueChanged -= this.CommentSection_ValueChanged;
        }

        /// <summary>
        /// The number is read back from CurrentItem rather than from the result, so this relies on
        /// GetNextCustomerNumber storing it in the current customer. The progress indicator is
        /// ended on both paths before any alert or field update.
        /// </summary>
        protected async void CustomerNumberSection_FindNumberAction(object sender, EventArgs e)
        {
            ProgressManager.Message(LocalizationManager.Translate("Loading"), false);

            var result = await this.ViewModel.GetNextCustomerNumber();
            // Any status other than OK is reported with the result's title and error text, and the
            // field is left unchanged.
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                ProgressManager.End();
                AlertManager.Show(result.Title, result.Error, LocalizationManager.Translate("Ok"), null, false);

                return;
            }

            ProgressManager.End();
            this.customerNumberSection.Value = this.CurrentItem.CustomerNumber;
        }

        /// <summary>
        /// Blank text is stored as null rather than as an empty string; every ValueChanged handler
        /// below follows the same rule for its own property.
        /// </summary>
        private void CommentSection_ValueChanged(object sender, TextChangedEventArgs e)
        {
            this.CurrentItem.Comment = !string.IsNullOrEmpty(this.commentSection.Value) ? this.commentSection.Value : null;
        }

        private void TelephoneSection_ValueChanged(object sender, TextChangedEventArgs e)
        {
            this.CurrentItem.Phone = !string.IsNullOrEmpty(this.telephoneSection.Value) ? this.telephoneSection.Value : null;
        }

        private void MobileSection_ValueChanged(object sender, TextChangedEventArgs e)
        {
            this.CurrentItem.Mobile = !string.IsNullOrEmpty(this.mobileSection.Value) ? this.mobileSection.Value : null;
        }

        private void OrgNumberSection_ValueChanged(object sender, TextChangedEventArgs e)
        {
            this.CurrentItem.OrgNumber = !string.IsNullOrEmpty(this.orgNumberSection.Value) ? this.orgNumberSection.Value : null;
        }

        private void PlaceSection_ValueChanged(object sender, TextChangedEventArgs e)
        {
            this.CurrentItem.City = !string.IsNullOrEmpty(this.placeSection.Value) ? this.placeSection.Value : null;
        }

        private void PostalNoSection_ValueChanged(object sender, TextChangedEventArgs e)
        {
            this.CurrentItem.PostalCode = !string.IsNullOrEmpty(this.postalNoSection.Value) ? this.postalNoSection.Value : null;
        }

        private void AddressSection_ValueChanged(object sender, TextChangedEventArgs e)
        {
            this.CurrentItem.Address = !string.IsNullOrEmpty(this.addressSection.Value) ? this.addressSection.Value : null;
        }

        private void EmailAddressSection_ValueChanged(object sender, TextChangedEventArgs e)
        {
            this.CurrentItem.Email = !string.IsNullOrEmpty(this.emailAddressSection.Value) ? this.emailAddressSection.Value : null;
        }

        private void CustomerNumberSection_ValueChanged(object sender, TextChangedEventArgs e)
        {
            this.CurrentItem.CustomerNumber = !string.IsNullOrEmpty(this.customerNumberSection.Value) ? this.customerNumberSection.Value : null;
        }

        private void NameSection_ValueChanged(object sender, TextChangedEventArgs e)
        {
            this.CurrentItem.Name = !string.IsNullOrEmpty(this.nameSection.Value) ? this.nameSection.Value : null;
        }

        /// <summary>
        /// Backward(true) comes from the base page, and the page pops one level only when it
        /// returns true.
        /// </summary>
        private async void CrossFrameLayout_Click(object sender, EventArgs e)
        {
            if (await this.Backward(true))
            {
                NavigationManager.Backward(false, 1);
            }
        }

        /// <summary>
        /// No progress indicator is shown while saving; the outcome is reported only through a
        /// toast whose callback does the follow-up step.
        /// </summary>
        private async void SaveButton_Click(object sender, EventArgs e)
        {
            var result = await this.ViewModel.SaveCurrentCustomerAsync();

            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                ToasterManager.Show(ToasterType.Successful, LocalizationManager.Translate("Success"), () =>
                {
                    // Goes back two levels, not one as the cross button does.
                    NavigationManager.Backward(false, 2);
                }, 2000);
            }
            else
            {
                ToasterManager.Show(ToasterType.Alarm, result.Error, () =>
                {

                    View errorView = null;

                    // Only customer number and name errors map to a field. Any other
                    // InvalidMemberType leaves errorView null, so the toast's callback ends
                    // without scrolling.
                    switch (result.InvalidMemberType)
                    {
                        case Shared.Models.Customers.CustomerExErrorType.CustomerNumber:
                            errorView = this.customerNumberSection;
                            break;

                        case Shared.Models.Customers.CustomerExErrorType.Name:
                            errorView = this.nameSection;
                            break;
                    }

                    // Runs only for a mapped field, and both mapped fields must implement
                    // IValidationField for the Alarm call to work.
                    if (errorView != null)
                    {
                        var field = this.View.FindViewById<MidaToStackTableView>(Resource.Id.MidaToFieldSectionLayout);

                        // errorView.Top is measured within its parent, so the section layout's own
                        // Top is added to get a scroll offset. Example: a section Top of 200 px, a
                        // field Top of 350 px and 1 dp equal to 3 px give a scroll to 547 px.
                        this.scrollView.SmoothScrollTo(0, field.Top + errorView.Top - ValueConverterManager.DpToPx(1));
                        (errorView as IValidationField).Alarm(true);
                    }
                }, 2000);
            }
        }

        private async void ClearButton_Click(object sender, EventArgs e)
        {
            // Passes true for both arguments, then reruns Initialize so the fields show the
            // customer the view model holds afterwards.
            await this.ViewModel.CancelCurrentCustomer(true, true);
            this.Initialize();
        }
    }
}
