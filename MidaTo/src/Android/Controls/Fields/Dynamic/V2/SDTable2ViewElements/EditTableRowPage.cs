/*
 * Page for editing one row of a table form control, passed in as an EditRowModel. It hosts an
 * EditTableRowControlView that edits the row's cells and handles images through callbacks into the
 * shared FormsViewModel. Two buttons save the cells and then move to the next row, move back a
 * row, or leave the page. Moving between rows puts a new EditRowModel in Parameter and calls
 * Reload, which rebuilds this same page in place, and a static property keeps the scroll offset
 * across detach and attach.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using global::Android.Animation;
using global::Android.App;
using global::Android.Content;
using global::Android.OS;
using global::Android.Views;
using global::Android.Views.Animations;
using global::Android.Widget;
using MidaTo.Android.Adapters;
using MidaTo.Android.Controls;
using MidaTo.Android.Enums;
using MidaTo.Android.Pages;
using MidaTo.Shared;
using MidaTo.Shared.Enums;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Forms;
using MidaTo.Shared.Models.Forms.ControlsV2;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Android.Controls.Fields.Dynamic.V2.SDTable2ViewElements
{
    public class EditTableRowPage : BaseCancalablePage, View.IOnAttachStateChangeListener
    {
        public EditRowModel Model;

        private FrameLayout tableContainer;

        private MidaToButton saveAndReturnButton;
        private MidaToButton saveAndNextButton;
        private EditTableRowControlView editTableRowControl;

        /// <summary>
        /// Static, so the offset survives the page being rebuilt and is shared by every instance;
        /// Erase resets it to 0.
        /// </summary>
        public static int ScrollPosition { get; set; } = 0;

        private FormsViewModel ViewModel => FormsViewModel.Instance;

        private Form CurrentItem => ViewModel.CurrentItem;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Inflated with a null root, so layout parameters of the XML root are not resolved
            // against a parent.
            View view = inflater.Inflate(Resource.Layout.EditTableRowPage, null);

            // The page listens to its own root view, so the scroll position is saved on detach and
            // restored on attach.
            view.AddOnAttachStateChangeListener(this);

            saveAndReturnButton = view.FindViewById<MidaToButton>(Resource.Id.button_save_return);
            saveAndNextButton = view.FindViewById<MidaToButton>(Resource.Id.button_save_next);
            tableContainer = view.FindViewById<FrameLayout>(Resource.Id.table_container);

            // The edit control is created and added to the container before Initialize, which
            // creates one only if it is still null.
            editTableRowControl = new EditTableRowControlView(Activity);
            tableContainer.AddView(editTableRowControl);

            Initialize();


            return view;
        }

        private void Initialize()
        {
            // Parameter must hold an EditRowModel, since Model is dereferenced below.
            Model = Parameter as EditRowModel;

            if (editTableRowControl == null)
            {
                editTableRowControl = new EditTableRowControlView(Activity);
            }

            editTableRowControl.SetSource(Model);

            // When the table's parent is already submitted, the buttons are relabelled with the
            // GoBack and GoNext wording.
            if (Model.FormControl.IsParentSubmitted)
            {
                saveAndReturnButton.Text = LocalizationManager.Translate("GoBack");
                saveAndNextButton.Text = LocalizationManager.Translate("GoNext");
            }

            // Cancel check: if any cell reports a change, the result has Ambiguous status with a
            // translated title and not-saved message; otherwise the status is OK.
            TryCancelModelCallback = () =>
            {
                BaseResult result = new BaseResult();
                if (editTableRowControl.Cells.Any(cell => cell.IsChanged())) {
                    result.StatusCode = HttpStatusCode.Ambiguous;
                    result.Title = LocalizationManager.Translate("AlertInformation");
                    result.Error = LocalizationManager.Translate("RegisterNotSavedAlert");
                }
                else
                {
                    result.StatusCode = HttpStatusCode.OK;
                }
                return Task.FromResult(result);
            };

            // A forced cancel always returns OK.
            ForceCancelModelCallback = () =>
            {
                return Task.FromResult(new BaseResult()
                {
                    StatusCode = HttpStatusCode.OK
                });
            };

            // Image operations are forwarded to the shared view model: add appends, delete removes
            // by the given int, the result callback saves, and try or force cancel reset images
            // with false or true.
            Action<ImageMetaData> AddImage = (ImageMetaData result) =>
            {
                ViewModel.AppendImage(result);
            };

            Action<int> DeleteImageCallback = (int result) =>
            {
                ViewModel.RemoveImage(result);
            };

            Action ResultCallback = () =>
            {
                ViewModel.SaveImages();
            };

            Func<Task<BaseResult>> TryCancelCallback = () =>
            {
                return Task.FromResult(ViewModel.ResetImages(false));
            };

            Func<Task<BaseResult>> ForceCancelCallback = () =>
            {
                return Task.FromResult(ViewModel.ResetImages(true));
            };

            editTableRowControl.AddImageCallback = AddImage;
            // The content is read-only when the form being edited is submitted.
            editTableRowControl.DisableContent = CurrentItem.IsSubmitted;
            // When pictures are pressed, the view model is told through FieldId which field the
            // image operations belong to.
            editTableRowControl.PicturesPressed += (object s, EventArgs e) => {
                ViewModel.ItemWithImagesContextId = editTableRowControl.FieldId;
            };
            editTableRowControl.ResultCallback = ResultCallback;
            editTableRowControl.AddImageCallback = AddImage;
            editTableRowControl.DeleteImageCallback = DeleteImageCallback;
            editTableRowControl.TryCancelCallback = TryCancelCallback;
            editTableRowControl.ForceCancelCallback = ForceCancelCallback;
        }

        public void Reload()
        {
            // Handlers are removed first and added back last, so the buttons never carry them
            // twice after a rebuild.
            UnassignEvents();
            Initialize();

            View view = View;
            // When the root view is a ScrollView, it is scrolled to the top after layout, so a
            // newly loaded row starts at the top.
            if (view is ScrollView)
            {
                view.Post(() => ((ScrollView)view).SmoothScrollTo(0, 0));
            }

            AssignEvents();
        }

        protected override void AssignEvents()
        {
            saveAndReturnButton.Click += SaveAndReturnButton_Click;
            saveAndNextButton.Click += SaveAndNextButton_Click;
        }

        protected override void UnassignEvents()
        {
            saveAndReturnButton.Click -= SaveAndReturnButton_Click;
            saveAndNextButton.Click -= SaveAndNextButton_Click;
        }

        private void SaveAndNextButton_Click(object sender, System.EventArgs e)
        {
            // Cells save before any navigation, so the edits are kept whether the page leaves or
            // moves to the next row.
            if (editTableRowControl.Cells != null)
            {
                foreach (var cell in editTableRowControl.Cells)
                {
                    cell.Save();
                };
            }

            int index = Model.FormControl.Rows.IndexOf(Model.Row);

            // On the last row there is no next one, so the page goes back instead; with rows 0 to
            // 4, index 4 returns.
            if (index == Model.FormControl.Rows.Count - 1)
            {
                NavigationManager.Backward(false);
                return;
            }

            index++;
            // The next row's cells are copied into TempData with their enabled state, value,
            // indices and character limit, so TempData holds separate cell objects while Row
            // refers to the form's own row.
            TableRowControl tempData = new TableRowControl();

            foreach (var item in Model.FormControl.Rows[index].Cells)
            {
                TableCellControl cell = new TableCellControl()
                {
                    IsEnabled = item.IsEnabled,
                    Value = item.Value,
                    RowIndex = item.RowIndex,
                    ColumnIndex = item.ColumnIndex,
                    CharacterLimitation = item.CharacterLimitation
                };
                tempData.Cells.Add(cell);
            }

            EditRowModel model = new EditRowModel()
            {
                TableName = Model.FormControl.Label,
                RowNum = index,
                Captions = Model.FormControl.Rows[0],
                Row = Model.FormControl.Rows[index],
                FormControl = Model.FormControl,
                TempData = tempData
            };

            Parameter = model;
            NavigationManager.ReplaceParametr(GetType(), Parameter);
            Reload();
        }

        private void SaveAndReturnButton_Click(object sender, System.EventArgs e)
        {
            if (editTableRowControl.Cells != null)
            {
                foreach (var cell in editTableRowControl.Cells)
                {
                    cell.Save();
                };
            }

            int index = Model.FormControl.Rows.IndexOf(Model.Row);

            // Outside a submitted parent this button saves and leaves; inside a submitted one it
            // steps back a row.
            if (!Model.FormControl.IsParentSubmitted)
            {
                NavigationManager.Backward(false);
            }
            else
            {
                // Index 1 is the first row after the captions row 0, so stepping back stops there:
                // index 3 moves to 2, while index 1 goes back out of the page.
                if (index > 1)
                {
                    index--;

                    TableRowControl tempData = new TableRowControl();

                    foreach (var item in Model.FormControl.Rows[index].Cells)
                    {
                        TableCellControl cell = new TableCellControl()
                        {
                            IsEnabled = item.IsEnabled,
                            Value = item.Value,
                            RowIndex = item.RowIndex,
                            ColumnIndex = item.ColumnIndex
                        };
                        tempData.Cells.Add(cell);
                    }

                    EditRowModel model = new EditRowModel()
                    {
                        TableName = Model.FormControl.Label,
                        RowNum = index,
                        Captions = Model.FormControl.Rows[0],
                        Row = Model.FormControl.Rows[index],
                        FormControl = Model.FormControl,
                        TempData = tempData
                    };

                    Parameter = model;
                    Reload();
                }
                else
                {
                    NavigationManager.Backward(false);
                }
            }
        }

        public void OnViewAttachedToWindow(View attachedView)
        {
            // Posted so the scroll runs after the view is laid out; it restores the offset saved
            // at the last detach.
            attachedView.Post(() => attachedView.ScrollTo(0, ScrollPosition));
        }

        public void OnViewDetachedFromWindow(View detachedView)
        {
            // Records the vertical offset of the root view when it leaves the window.
            ScrollPosition = detachedView.ScrollY;
        }

        public static void Erase()
        {
            ScrollPosition = 0;
        }

        public class EditRowModel 
        {
            /// <summary>
            /// RowNum is the index of Row within FormControl.Rows, and TempData holds copied cells
            /// of that row.
            /// </summary>
            public int RowNum;
            public string TableName;
            public TableRowControl Captions;
            public TableRowControl Row;
            public TableFormControl FormControl;
            public TableRowControl TempData;
        }
    }
}
