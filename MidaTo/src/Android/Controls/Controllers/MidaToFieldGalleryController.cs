/*
 * Connects a gallery field view to its data model. The constructor fills in the label only if it
 * is empty, stores the image callbacks, and sets the add button and the shown value from the
 * model. AssignEvents and UnAssignEvents attach and detach the row-click handler. On each click
 * that handler builds a new recycler adapter over the model's items and gives it to the navigation
 * manager. The callbacks are only stored in fields and reach the gallery page only through that
 * click.
 */
using System;
using System.Threading.Tasks;
using global::Android.App;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Adapters;
using MidaTo.Android.Adapters.Recycler;
using MidaTo.Android.Controls.Fields.Dynamic;
using MidaTo.Android.Enums;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.ControlDataModels;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Android.Controls.Controllers
{
    /// <summary>
    /// Binds an image gallery field and opens the gallery page, passing the image edit callbacks
    /// only when adding is allowed.
    /// </summary>
    public class MidaToFieldGalleryController : BaseControlController
    {
        /// <summary>
        /// The activity is used only as the context for the adapter built on each click.
        /// </summary>
        Activity _activity;
        MidaToFieldGalleryView _field;
        IGalleryControlDataModel _model;
        Action<ImageMetaData> _addImageCallback;
        Action<int> _deleteImageCallback;
        Action _resultCallback;
        /// <summary>
        /// Both cancel callbacks are optional and, when omitted, are passed on to the gallery page
        /// as null.
        /// </summary>
        Func<Task<BaseResult>> _tryCancelCallback;
        Func<Task<BaseResult>> _forceCancelCallback;

        public MidaToFieldGalleryController(Activity activity, MidaToFieldGalleryView field, IGalleryControlDataModel model, Action<ImageMetaData> addImageCallback, Action<int> deleteImageCallback, Action resultCallback, Func<Task<BaseResult>> tryCancelCallback = null, Func<Task<BaseResult>> forceCancelCallback = null)
        {
            _activity = activity;
            _field = field;
            _model = model;
            if (string.IsNullOrEmpty(_field.LabelText))
            {
                _field.LabelText = LocalizationManager.Translate(_model.LabelKey);
            }
            _addImageCallback = addImageCallback;
            _deleteImageCallback = deleteImageCallback;
            _resultCallback = resultCallback;
            _tryCancelCallback = tryCancelCallback;
            _forceCancelCallback = forceCancelCallback;
            // UpdateDisplay runs only here, so later model changes do not refresh the button or
            // the shown value.
            UpdateDisplay();
        }

        private void UpdateDisplay()
        {
            _field.ButtonVisible = _model.AllowAddImage;
            // A read-only gallery with an empty display value shows "0" rather than a blank; an
            // editable one shows the display value as it is.
            _field.Value = _model.AllowAddImage ? _model.DisplayValue : string.IsNullOrEmpty(_model.DisplayValue) ? "0" : _model.DisplayValue;
        }

        /// <summary>
        /// Each call adds another subscription, so calls must be paired with UnAssignEvents or one
        /// click opens the page more than once.
        /// </summary>
        public override void AssignEvents()
        {
            _field.RowClicked += Field_RowClicked;
        }

        public override void UnAssignEvents()
        {
            _field.RowClicked -= Field_RowClicked;
        }

        private void Field_RowClicked(object sender, EventArgs e)
        {
            // Without AllowAddImage the gallery opens with no callbacks, so images can be viewed
            // only.
            if (_model.AllowAddImage)
            {
                // The adapter is rebuilt on every click, so it reads the model's Items as they are
                // at that moment.
                NavigationManager.ForwardToGalleryPageWRecycler(new GalleryAdapterRecycle(_activity, _model.Items), _addImageCallback, _deleteImageCallback, _resultCallback, _tryCancelCallback, _forceCancelCallback);
            }
            else
            {
                NavigationManager.ForwardToGalleryPageWRecycler(new GalleryAdapterRecycle(_activity, _model.Items));
            }
        }
    }
}
