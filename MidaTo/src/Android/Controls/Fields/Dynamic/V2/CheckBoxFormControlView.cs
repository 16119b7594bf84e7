/*
 * Renders a checkbox-list form control. InitializeContainer inflates the layout and finds the
 * list, comment box and description. SetSource then binds the model, fills the list through a
 * CheckBoxesAdapter, and wires row taps and comment edits back into the model. A tapped row flips
 * that item's checked state through the model's Set, and the adapter is told to redraw. Comment
 * text is copied into the model on every change.
 */
using System.Linq;
using global::Android.Widget;
using global::Android.Text;
using MidaTo.Shared.Models.Forms.ControlsV2;
using MidaTo.Android.Managers;
using MidaTo.Android.Controls.Fields.Dynamic.V2.Adapters;

namespace MidaTo.Android.Controls.Fields.Dynamic.V2
{
    public class CheckBoxFormControlView : FormControlBaseView
    {
        MidaToFieldListFieldView buttonsContainer;
        MidaToEditText commentValueEditText;
        CheckBoxFormControl data;
        MidaToTextView descriptionText;
        MidaToFrameLayout mainFrameLayout;
        LinearLayout contentLinearLayout;

        public CheckBoxFormControlView(global::Android.Content.Context context, CheckBoxFormControl data) : base(context)
        {
            this.SetSource(data);
        }

        protected override void InitializeContainer(int id)
        {
            // The id argument is ignored; this view always inflates its own checkbox layout.
            base.InitializeContainer(Resource.Layout.MidaToFormControlCheckBox);

            buttonsContainer = FindViewById<MidaToFieldListFieldView>(Resource.Id.listView);
            commentValueEditText = FindViewById<MidaToEditText>(Resource.Id.commentValueEditText);
            descriptionText = FindViewById<MidaToTextView>(Resource.Id.descriptionText);
            mainFrameLayout = FindViewById<MidaToFrameLayout>(Resource.Id.MainFrameLayout);

            buttonsContainer.LabelTextView.Visibility = global::Android.Views.ViewStates.Gone;
            buttonsContainer.StackRowView.Visibility = global::Android.Views.ViewStates.Gone; 
            commentValueEditText.TextChanged += CommentValueEditText_TextChanged;

            // Appends a 200-character limit to the title's existing filters rather than replacing
            // them.
            var currentFilters = titleTextView.GetFilters().ToList();
            currentFilters.Add(new InputFilterLengthFilter(200));
            titleTextView.SetFilters(currentFilters.ToArray());
        }

        void CommentValueEditText_TextChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            data.Comment = commentValueEditText.Text;
        }

        void SetSource(CheckBoxFormControl data)
        {
            this.SetModel(data);

            // Stored before the comment text is assigned below, because that assignment raises
            // TextChanged and the handler writes through this field.
            this.data = data;

            this.commentValueEditText.VisibleIfTrue(data.ShowComment);
            this.buttonsContainer.SeparatorLine.VisibleIfTrue(false);
            this.descriptionText.VisibleIfTrue(data.ShowDescription);

            var radioAdapter = new CheckBoxesAdapter(Context, data.BoolControls);
            this.buttonsContainer.Adapter = radioAdapter;

            // An empty item list collapses the list view entirely instead of showing an empty box.
            this.buttonsContainer.Visibility = this.data.BoolControls.Count > 0 ? global::Android.Views.ViewStates.Visible : global::Android.Views.ViewStates.Gone;

            contentLinearLayout = buttonsContainer.FindViewById<LinearLayout>(Resource.Id.contentLinearLayout);
            contentLinearLayout.SetPadding(0, 0, 0, 0);

            radioAdapter.ItemSelected += (sender, i) =>
            {
                // Index i is the tapped row: tapping row 1 while it is checked calls Set(1,
                // false), then NotifyDataSetChanged redraws the rows from the updated model.
                data.Set(i, !data.BoolControls[i].IsChecked);
                radioAdapter.NotifyDataSetChanged();
            };

            commentValueEditText.Text = data.Comment;
            descriptionText.Text = data.Description;
        }
    }
}
