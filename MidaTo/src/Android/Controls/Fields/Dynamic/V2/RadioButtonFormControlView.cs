/*
 * Shows a RadioButtonFormControl's BoolControls as a radio list, with a comment field when
 * ShowComment is true. Selecting a button records its index on the adapter, calls data.Set with
 * true and refreshes the list. Comment edits write straight to data.Comment. InitializeContainer
 * wires the comment handler, and SetSource binds the model and the adapter.
 */
using global::Android.Content;
using global::Android.Text;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Controls.Filters;
using MidaTo.Android.Managers;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models.Forms.Controls;
using MidaTo.Shared.Models.Forms.ControlsV2;
using MidaTo.Shared.ViewModels;
using System;

namespace MidaTo.Android.Controls.Fields.Dynamic.V2
{
    public class RadioButtonFormControlView : FormControlBaseView
    {
        MidaToFieldListFieldView buttonsContainer;
        MidaToEditText commentValueEditText;
        RadioButtonFormControl data;
        MidaToFrameLayout mainFrameLayout;
        LinearLayout contentLinearLayout;

        public RadioButtonFormControlView(Context context, RadioButtonFormControl data) : base(context) => this.SetSource(data);


        public RadioButtonFormControlView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public RadioButtonFormControlView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public RadioButtonFormControlView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }

        protected override void InitializeContainer(int id)
        {
            base.InitializeContainer(Resource.Layout.Fields_Dynamic_V2_RadioButtonFormControlView);

            this.mainFrameLayout = base.FindViewById<MidaToFrameLayout>(Resource.Id.mainFrame);
            this.buttonsContainer = base.FindViewById<MidaToFieldListFieldView>(Resource.Id.LabelSelectField);
            // The list view's label and stack row are hidden, so only the buttons show.
            this.buttonsContainer.LabelTextView.Visibility = ViewStates.Gone;
            this.buttonsContainer.StackRowView.Visibility = ViewStates.Gone;
            this.commentValueEditText = base.FindViewById<MidaToEditText>(Resource.Id.CommentValueEditText);
            this.commentValueEditText.TextChanged += CommentValueEditText_TextChanged;
        }

        private void CommentValueEditText_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.data.Comment = this.commentValueEditText.Text;
        }

        void SetSource(RadioButtonFormControl data)
        {
            // data is stored first because setting the comment text below raises TextChanged,
            // whose handler writes to data.Comment.
            this.data = data;
            base.SetModel(data);

            this.commentValueEditText.VisibleIfTrue(data.ShowComment);
            var radioAdapter = new RadioButtonsAdapter(this.Context, data.BoolControls);
            this.buttonsContainer.Adapter = radioAdapter;
            this.buttonsContainer.SeparatorLine.VisibleIfTrue(false);
            // With no BoolControls the whole list is hidden.
            this.buttonsContainer.Visibility = data.BoolControls.Count > 0 ? ViewStates.Visible : ViewStates.Gone;
            this.contentLinearLayout = this.buttonsContainer.FindViewById<LinearLayout>(Resource.Id.contentLinearLayout);
            this.contentLinearLayout.SetPadding(0, 0, 0, 0);

            radioAdapter.ItemSelected += (object sender, int i) =>
            {
                // SelectedId is updated before data.Set, so the model receives the tapped index.
                // NotifyDataChanged then redraws the buttons for the new selection.
                radioAdapter.SelectedId = i;
                data.Set(radioAdapter.SelectedId, true);

                this.buttonsContainer.NotifyDataChanged();
            };

            // Filling the comment runs the TextChanged handler, which writes the same text back to
            // data.Comment.
            this.commentValueEditText.Text = data.Comment;
        }
    }
}
