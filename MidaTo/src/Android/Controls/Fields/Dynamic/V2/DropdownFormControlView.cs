/*
 * Shows a dropdown form control as a single row holding the selected item's name. Tapping the row
 * runs InputValueCallback, which SetSource sets up to open a universal select page over the
 * model's items. That page gets a search callback that pushes the term into the model, and a
 * result callback that stores the picked position's item as SelectedItem. Only the constructor
 * that takes a model calls SetSource; with the other constructors the callback stays null and a
 * tap does nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using global::Android.Content;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Managers;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Forms.ControlsV2;

namespace MidaTo.Android.Controls.Fields.Dynamic.V2
{
    public class DropdownFormControlView : FormControlBaseView
    {
        public Action InputValueCallback;
        MidaToTextView valueTextView;
        MidaToFrameLayout mainFrameLayout;

        /// <summary>
        /// Reads and writes the displayed text directly; it is not tied to the model's
        /// SelectedItem.
        /// </summary>
        public string Value 
        { 
            get => valueTextView.Text; 
            set => valueTextView.Text = value; 
        }

        public DropdownFormControlView(Context context, DropdownFormControl source) : base(context)
        {
            this.SetSource(source);
        }

        public DropdownFormControlView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public DropdownFormControlView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public DropdownFormControlView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        protected override void InitializeContainer(int id)
        {
            base.InitializeContainer(Resource.Layout.MidaToFormControlDropdown);

            mainFrameLayout = FindViewById<MidaToFrameLayout>(Resource.Id.MainFrameLayout);
            valueTextView = FindViewById<MidaToTextView>(Resource.Id.valueTextView);

            var sectionLinearLayout = FindViewById<LinearLayout>(Resource.Id.sectionLinearLayout);
            // The whole section is the tap target, not only the value text.
            sectionLinearLayout.Click += this.SectionLinearLayout_Click;

            var currentFilters = titleTextView.GetFilters().ToList();

            if (currentFilters is null)
            {
                currentFilters = new List<global::Android.Text.IInputFilter>();
            }

            // Adds a 250-character limit to the title on top of its existing filters.
            currentFilters.Add(new global::Android.Text.InputFilterLengthFilter(250));
            titleTextView.SetFilters(currentFilters.ToArray());
        }

        void SectionLinearLayout_Click(object sender, EventArgs e)
        {
            this.OnInputValueCallback();
        }

        protected virtual void OnInputValueCallback()
        {
            this.InputValueCallback?.Invoke();
        }

        private void SetSource(DropdownFormControl source)
        {
            SetModel(source);

            Value = source.SelectedItem is null ? string.Empty : source.SelectedItem.Name;

            // 1. Local search
            var searchTermCallback = new SearchTermCallback(searchTerm =>
            {
                source.SearchTerm = searchTerm;
                // Returns a fresh copy of Items read after SearchTerm is set, so the page gets the
                // list as the model exposes it for the new term.
                return new List<INamed>(source.Items);
            });

            var resultCallback = new Action<int>((position) =>
            {
                // Position indexes the model's Items as they stand at the moment the pick is made.
                source.SelectedItem = source.Items[position];
            });

            this.InputValueCallback = () =>
            {
                // Reset the search
                source.SearchTerm = string.Empty;

                // Each opening builds a new adapter from a copy of Items taken after the reset,
                // and preselects the current item's Id, or -1 when nothing is selected.
                var adapter = new UniversalSelectAdapter(this.Context, new List<INamed>(source.Items), Resource.Layout.UniversalSelectRow);
                adapter.SelectedId = source.SelectedItem?.Id ?? -1;

                NavigationManager.ForwardToUniversalSelectPage(resultCallback, adapter, searchTermCallback);
            };
        }
    }
}
