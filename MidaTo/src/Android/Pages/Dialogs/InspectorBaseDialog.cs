using global::Android.Content;
using global::Android.Views;

namespace MidaTo.Android.Pages.Dialogs
{
    /// <summary>
    /// Base of the dialogs that inspect an item: the template shows the item's icon and name
    /// above the dialog's content, and the dialog is shown at a fraction of the screen.
    /// </summary>
    public abstract class InspectorBaseDialog : DialogBase
    {
        /// <summary>
        /// The name of the inspected item.
        /// </summary>
        protected MidaToTextView titleTextView;

        /// <summary>
        /// The icon of the inspected item.
        /// </summary>
        protected View iconView;

        /// <summary>
        /// Builds the dialog's views on the given context.
        /// </summary>
        protected InspectorBaseDialog(Context context) : base(context)
        {
        }

        /// <summary>
        /// Finds the template's title and icon as well.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            titleTextView = template.FindViewById<MidaToTextView>(Resource.Id.titleTextView);
            iconView = template.FindViewById<View>(Resource.Id.iconImageView);
        }

        /// <summary>
        /// Shows the dialog; widthFracture is the part of the screen it takes.
        /// </summary>
        public virtual void ShowDialog(float widthFracture = 1f)
        {
            base.ShowDialog();
        }
    }
}
