/*
 * Shows a dropdown model's selected option and, when tapped, opens a searchable selection page
 * whose result is written back into the model. SetSource fills the header fields and the current
 * choice, then builds three closures over the model: a search callback, a result callback and the
 * tap callback. A click on the section layout runs the tap callback. That callback resets the
 * search term, builds an adapter with the current selection marked, and forwards to the selection
 * page together with the other two closures.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using global::Android.Content;
using global::Android.Runtime;
using global::Android.Text;
using global::Android.Util;
using global::Android.Widget;
using MidaTo.Android.Controls.Filters;
using MidaTo.Shared.Models.Forms.Controls;

namespace MidaTo.Android
{
    public class DynamicFieldDef4View : Controls.Fields.Dynamic.V2.FormControlBaseView, IValidationField
    {
        public System.Action InputValueCallback;

        MidaToTextView valueTextView;
        MidaToFrameLayout mainFrameLayout;

        public string Value
        {
            get { return valueTextView.Text; }
            set { valueTextView.Text = value; }
        }

        public DynamicFieldDef4View(Context context, SDDropdown source) : base(context)
        {
            SetSource(source);
        }

        public DynamicFieldDef4View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public DynamicFieldDef4View(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public DynamicFieldDef4View(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }

        protected override void InitializeContainer(int id)
        {
            base.InitializeContainer(Resource.Layout.dynamic_field_def4);

            mainFrameLayout = FindViewById<MidaToFrameLayout>(Resource.Id.mainFrameLayout);
            valueTextView = FindViewById<MidaToTextView>(Resource.Id.valueTextView);

            //Attach event for change sections
            var sectionLinearLayout = FindViewById<LinearLayout>(Resource.Id.sectionLinearLayout);
            // The whole section layout is the tap target that opens the selection page.
            sectionLinearLayout.Click += SectionLinearLayout_Click;

            var filters = titleTextView.GetFilters().ToList();
            if (filters == null)
            {
                filters = new System.Collections.Generic.List<IInputFilter>();
            }
            // Appends a 250-character limit to the title's existing filters.
            filters.Add(new InputFilterLengthFilter(250));
            titleTextView.SetFilters(filters.ToArray());
        }

        void SectionLinearLayout_Click(object sender, EventArgs e)
        {
            OnInputValueCallback();
        }

        protected virtual void OnInputValueCallback()
        {
            InputValueCallback?.Invoke();
        }

        void SetSource(SDDropdown source)
        {
            FieldId = source.Id;
            Title = source.Label;
            Pictures = source.Images;
            InfoMessage = source.Information;

            // With no selection the view shows an empty string rather than null.
            Value = source.SDSelectedOption != null ? source.SDSelectedOption.Name : string.Empty;

            // Stores the typed term on the model and returns source.Collection as read afterwards,
            // so the page shows whatever the model yields for that term.
            SearchTermCallback searchCallback = new SearchTermCallback(searchTerm =>
            {
                source.SearchTerm = searchTerm;
                return source.Collection;
            });

            // Position indexes source.Collection as it stands when the selection is reported, and
            // the item there must be a DropdownOption or the cast throws.
            var resultCb = new System.Action<int>(position =>
            {
                source.SDSelectedOption = (DropdownOption)source.Collection[position];
            });

            InputValueCallback = new System.Action(() =>
            {
                // Clearing the term first means each opening starts from the model's collection
                // for an empty search.
                source.SearchTerm = string.Empty;
                var adapter = new UniversalSelectAdapter(Context, source.Collection, Resource.Layout.menu_item);
                // -1 marks no selection; otherwise the adapter receives the chosen option's Id so
                // it can mark it.
                adapter.SelectedId = source.SDSelectedOption != null ? source.SDSelectedOption.Id : -1;

                NavigationManager.ForwardToUniversalSelectPage(resultCb, adapter, searchCallback);
            });
        }

        /// <summary>
        /// The frame is highlighted when show is true and cleared when it is false.
        /// </summary>
        public void Alarm(bool show = true)
        {
            mainFrameLayout.Alarm(show);
        }
    }
}
