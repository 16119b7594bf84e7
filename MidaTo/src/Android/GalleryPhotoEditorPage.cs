/*
 * Runs an Android photo editor screen. It loads an image from a location passed in the starting
 * intent, lets the user draw pencil strokes in four colors, undo them, and drag a text overlay up
 * or down, then saves the result and returns the new location as the activity result. OnCreate
 * binds the views and reads the intent extra, and Initialize starts a Glide load whose callbacks
 * hide the progress bar and enable the OK button. Handlers are attached in OnResume and detached
 * in OnPause. currentMode and ChangeToolBarMode switch between the normal and pencil toolbars, and
 * a back press first leaves pencil mode and then asks before discarding edits.
 */
using System.Threading;
using System.Threading.Tasks;

using global::Android.App;
using global::Android.Content.PM;
using global::Android.Graphics;
using global::Android.Graphics.Drawables;
using global::Android.OS;
using global::Android.Views;
using global::Android.Widget;

using MidaTo.Android.Managers;
using SDProgressView = MidaTo.Android.SDProgressView;

using Bumptech.Glide.Load.Engine;
using Bumptech.Glide.Request;

namespace MidaTo.Android
{
    /// <summary>
    /// ConfigurationChanges lists orientation and screen size, so Android does not recreate the
    /// activity for those changes and the fields set in OnCreate survive them.
    /// </summary>
    [Activity(Label = "Photo Editor", Icon = "@drawable/icon", Theme = "@android:style/Theme.NoTitleBar", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, WindowSoftInputMode = SoftInput.AdjustPan)]
    public class GalleryPhotoEditorPage : Activity, IRequestListener, View.IOnTouchListener
    {
        /// <summary>
        /// The same extra key is read in OnCreate for the source image and written in
        /// OkButton_Click for the saved image.
        /// </summary>
        public const string EDITOR_URI = "EDITOR_URI";
        public const int EDITOR_REQUEST_CODE = 2134;

        /// <summary>
        /// Holds the intent value until OkButton_Click replaces it with the location returned by
        /// Save.
        /// </summary>
        public string URL { get; private set; }
        /// <summary>
        /// A static property shared by every instance: OnCreate sets it, OnTouch reads it, and
        /// OnDestroy clears it.
        /// </summary>
        public static View View { get; set; }

        protected MidaToScaleImageFullEditableView viewPhotoImageView;
        protected SDProgressView viewPhotoProgressBar;

        protected FrameLayout pencilSection;
        protected FrameLayout redColorSection;
        protected FrameLayout yellowColorSection;
        protected FrameLayout blackColorSection;
        protected FrameLayout whiteColorSection;

        protected FrameLayout toolBarSection;

        protected MidaToFrameLayout textDrawSection;

        protected LinearLayout pencilToolsSection;
        protected View pencilColorSection;
        protected View undoSection;
        protected View textSection;
        protected MidaToEditText textSectionEditText;

        protected MidaToButton okButton;

        /// <summary>
        /// OnBackPressed reads this to decide whether a back press only leaves pencil mode or asks
        /// to close the editor.
        /// </summary>
        protected ToolBarModes currentMode;

        /// <summary>
        /// Raw screen Y of the finger at the last Down on the text overlay.
        /// </summary>
        int yTouchOffset;
        /// <summary>
        /// Top of the text overlay relative to the root view, measured at the last Down, and -1
        /// before any Down.
        /// </summary>
        private int yScreenOffset = -1;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.galleryPhotoEditorPage);


            View = FindViewById<FrameLayout>(Resource.Id.root_view);
            viewPhotoImageView = FindViewById<MidaToScaleImageFullEditableView>(Resource.Id.view_photo_imageview);

            pencilSection = FindViewById<FrameLayout>(Resource.Id.pencil_section);

            redColorSection = FindViewById<FrameLayout>(Resource.Id.red_color_section);
            yellowColorSection = FindViewById<FrameLayout>(Resource.Id.yellow_color_section);
            blackColorSection = FindViewById<FrameLayout>(Resource.Id.black_color_section);
            whiteColorSection = FindViewById<FrameLayout>(Resource.Id.white_color_section);

            undoSection = FindViewById<View>(Resource.Id.pencil_undo_section);
            textSection = FindViewById<View>(Resource.Id.text_section);

            toolBarSection = FindViewById<FrameLayout>(Resource.Id.photo_editor_toolbar_section);

            pencilToolsSection = FindViewById<LinearLayout>(Resource.Id.pencil_tools_section);
            pencilColorSection = FindViewById<View>(Resource.Id.pencil_color_selected_section);


            textSectionEditText = FindViewById<MidaToEditText>(Resource.Id.text_editor);

            textDrawSection = FindViewById<MidaToFrameLayout>(Resource.Id.text_draw);
            // The activity handles touches on the text overlay itself so OnTouch can drag it
            // vertically.
            textDrawSection.SetOnTouchListener(this);
            textDrawSection.IsIntercept = true;

            viewPhotoProgressBar = FindViewById<SDProgressView>(Resource.Id.view_photo_progress_bar);
            viewPhotoProgressBar.ApplyColorFilter(Color.Transparent);

            okButton = FindViewById<MidaToButton>(Resource.Id.editor_ok_btn);


            // The activity expects the EDITOR_URI extra to be present, because ToString is called
            // directly on its value.
            URL = Intent.GetStringExtra(EDITOR_URI).ToString();
            Initialize();

        }


        /// <summary>
        /// The progress bar stays visible and OK stays disabled until OnResourceReady runs, so
        /// saving cannot start before the image is shown. Glide is given a 1400 by 1400 override
        /// size and skips both disk and memory caches, so each open decodes the source again.
        /// </summary>
        protected void Initialize()
        {
            viewPhotoProgressBar.Visibility = ViewStates.Visible;
            

            okButton.Enabled = false;

            Bumptech.Glide.Glide.With(this)
                .Load(URL)
                .Apply(Bumptech.Glide.Request.RequestOptions.OverrideOf(1400, 1400).SetDiskCacheStrategy(Bumptech.Glide.Load.Engine.DiskCacheStrategy.None).SkipMemoryCache(true))
                .Listener(this)
                .Into(viewPhotoImageView);

            viewPhotoImageView.State = EditorStates.Normal;
            currentMode = ToolBarModes.Normal;
            // The drawable is created once and mutated so that later SetColor calls change only
            // this view's copy and not the shared resource state.
            if (pencilColorSection.Background == null)
            {
                pencilColorSection.Background = (GradientDrawable)(Resources.GetDrawable(Resource.Drawable.pencil_circle_default)).Mutate();
            }
        }



        /// <summary>
        /// Returning false lets Glide apply its default failure handling; the progress bar stays
        /// visible and OK stays disabled.
        /// </summary>
        public bool OnLoadFailed(GlideException p0, Java.Lang.Object p1, Bumptech.Glide.Request.Target.ITarget p2, bool p3)
        {

            return false;
        }

        /// <summary>
        /// Returning true tells Glide the resource was handled here, so Glide does not set it on
        /// the target. The drawable is instead posted to the UI synchronization context, and the
        /// cast requires the loaded resource to be a BitmapDrawable.
        /// </summary>
        public bool OnResourceReady(Java.Lang.Object p0, Java.Lang.Object p1, Bumptech.Glide.Request.Target.ITarget p2, Bumptech.Glide.Load.DataSource p3, bool p4)
        {
            
            Application.SynchronizationContext.Post(new SendOrPostCallback(o =>
            {
                viewPhotoImageView.SetImageDrawable((BitmapDrawable)p0);
            }), null);

            
            
            viewPhotoProgressBar.Visibility = ViewStates.Gone;
            okButton.Enabled = true;

            return true;
        }

        /// <summary>
        /// Updates both the color indicator circle and the pen color. If the indicator background
        /// is not a GradientDrawable, only the pen color changes.
        /// </summary>
        protected void SelectPencilColor(Color color)
        {
            var drawable = pencilColorSection.Background as GradientDrawable;
            if (drawable != null)
            {
                drawable.SetColor(color);
            }

            viewPhotoImageView.PencilColor = color;
        }


        /// <summary>
        /// PencilDraw hides the text button and shows the pencil tools, plus undo when strokes
        /// exist. Normal hides undo and the pencil tools, shows the text button again and returns
        /// the image view to its normal state. Any other value skips the switch but still runs the
        /// two steps that follow.
        /// </summary>
        protected void ChangeToolBarMode(ToolBarModes mode)
        {
            switch (mode)
            {
                case ToolBarModes.PencilDraw:
                    VisibilityTextSection(false);
                    VisibilityPencilToolsSection(true);
                    VisibilityUndo(viewPhotoImageView.UndoCount > 0);
                    break;
                case ToolBarModes.Normal:
                    VisibilityUndo(false);
                    VisibilityPencilToolsSection(false);
                    VisibilityTextSection(true);
                    viewPhotoImageView.State = EditorStates.Normal;
                    break;

            }

            // Simulates the keyboard's Done action so that, while the handlers are attached,
            // TextSectionEditText_EditorAction recenters the text and hides an empty overlay.
            textSectionEditText.OnEditorAction(global::Android.Views.InputMethods.ImeAction.Done);

            currentMode = mode;
        }

        protected void VisibilityToolBar(bool visible)
        {
            toolBarSection.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
        }

        protected void VisibilityUndo(bool visible)
        {
            undoSection.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// The pencil tools and the selected-color indicator are always shown or hidden together.
        /// </summary>
        protected void VisibilityPencilToolsSection(bool visible)
        {
            pencilToolsSection.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
            pencilColorSection.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
        }

        protected void VisibilityTextSection(bool visible)
        {
            textSection.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
        }

        protected void VisibilityTextDrawSection(bool visible)
        {
            textDrawSection.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
        }

        #region View.IOnTouchListener implementation

        /// <summary>
        /// Drags the text overlay vertically. The cast requires the view's parent to be a
        /// FrameLayout, and the left/top gravity makes TopMargin count from the parent's top edge.
        /// Down records the finger's raw Y and pins the overlay at its current offset from the root
        /// view. Move sets the margin to that offset plus the finger's travel. For example, with
        /// the overlay at screen Y 400 and the root at 100, the offset is 300; a finger down at 500
        /// that moves to 560 gives a margin of 360. Returning false leaves the view's own touch
        /// handling in place.
        /// </summary>
        public bool OnTouch(View view, MotionEvent e)
        {
            var layoutParams = (FrameLayout.LayoutParams)view.LayoutParameters;
            layoutParams.Gravity = GravityFlags.Left | GravityFlags.Top;

            switch (view.Id)
            {
                case Resource.Id.text_draw:

                    switch (e.Action)
                    {
                        case MotionEventActions.Move:

                            layoutParams.TopMargin = yScreenOffset + (int)e.RawY - yTouchOffset;

                            view.LayoutParameters = layoutParams;

                            break;
                        case MotionEventActions.Down:

                            yTouchOffset = (int)e.RawY;

                            int[] array = new int[2];
                            textDrawSection.GetLocationOnScreen(array);
                            yScreenOffset = array[1];

                            // Subtracting the root view's screen Y turns the overlay's screen
                            // position into a margin inside the root.
                            GalleryPhotoEditorPage.View.GetLocationOnScreen(array);
                            yScreenOffset = yScreenOffset - array[1];

                            layoutParams.TopMargin = yScreenOffset;

                            view.LayoutParameters = layoutParams;

                      
                            break;
                        case MotionEventActions.Cancel:
                            break;

                    }

                    break;


            }

            return false;

        }
        #endregion

        /// <summary>
        /// In pencil mode, a back press only returns to the normal toolbar. Otherwise the activity
        /// closes only if the discard check resolves to true.
        /// </summary>
        public override async void OnBackPressed()
        {
            if (currentMode != ToolBarModes.Normal)
            {
                ChangeToolBarMode(ToolBarModes.Normal);
            }
			else
			{
			    bool ans = await TryCancelWithDefaultAlertDialog();
				if (!ans)
					return;
				
				base.OnBackPressed();
			}

        }

        /// <summary>
        /// Resolves true at once when there are no strokes and the text overlay is hidden.
        /// Otherwise the task completes only when the user answers the alert: Yes undoes every
        /// stroke under a progress message and yields true, and No yields false.
        /// </summary>
        public async Task<bool> TryCancelWithDefaultAlertDialog()
        {
            TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
            if (viewPhotoImageView.UndoCount > 0 || textDrawSection.Visibility == ViewStates.Visible)
            {
                AlertManager.Show(LocalizationManager.Translate("Warning"), LocalizationManager.Translate("RegisterNotSavedAlert"), LocalizationManager.Translate("Yes"), LocalizationManager.Translate("No"), () =>
                {
                    ProgressManager.Message(LocalizationManager.Translate("Loading"), false);
                    // The loop relies on each UndoDraw call lowering UndoCount.
                    while (viewPhotoImageView.UndoCount > 0)
                    {
                        viewPhotoImageView.UndoDraw();
                    }
                    ProgressManager.End();
                    tcs.SetResult(true);
                }, () =>
                {
                    tcs.SetResult(false);
                });
                return await tcs.Task;
            }
                tcs.SetResult(true);
            return true;
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Handlers are attached on each resume and removed on each pause, so they are never
            // stacked when the activity is paused and resumed repeatedly.
            AssignEvents();
        }

        protected override void OnPause()
        {
            base.OnPause();
            UnassignEvents();
        }

        protected override void OnDestroy()
        {
            // Clearing the static property stops it from referencing this activity's view
            // hierarchy after destruction.
            View = null;

            System.GC.Collect(1, System.GCCollectionMode.Forced);
            base.OnDestroy();
        }

        protected void AssignEvents()
        {
            undoSection.Click += UndoSection_Click;
            textSection.Click += TextSection_Click;
            pencilSection.Click += PencilSection_Click;

            redColorSection.Click += RedColorSection_Click;
            yellowColorSection.Click += YellowColorSection_Click;
            blackColorSection.Click += BlackColorSection_Click;
            whiteColorSection.Click += WhiteColorSection_Click;

            viewPhotoImageView.StartDrawing += ViewPhotoImageView_StartDrawing;
            viewPhotoImageView.EndDrawing += ViewPhotoImageView_EndDrawing;


            textSectionEditText.EditorAction += TextSectionEditText_EditorAction;
            textSectionEditText.StartEdit += TextSectionEditText_StartEdit;
            textSectionEditText.BackPressed += TextSectionEditText_BackPressed;

            textDrawSection.SingleTap += TextDrawSection_SingleTap;

            okButton.Click += OkButton_Click;

        }

        /// <summary>
        /// Must remove exactly what AssignEvents adds. A handler left attached here would be added
        /// again on the next resume and run twice.
        /// </summary>
        protected void UnassignEvents()
        {
            undoSection.Click -= UndoSection_Click;
            textSection.Click -= TextSection_Click;
            pencilSection.Click -= PencilSection_Click;

            redColorSection.Click -= RedColorSection_Click;
            yellowColorSection.Click -= YellowColorSection_Click;
            blackColorSection.Click -= BlackColorSection_Click;
            whiteColorSection.Click -= WhiteColorSection_Click;

            viewPhotoImageView.StartDrawing -= ViewPhotoImageView_StartDrawing;
            viewPhotoImageView.EndDrawing -= ViewPhotoImageView_EndDrawing;

            textSectionEditText.EditorAction -= TextSectionEditText_EditorAction;
            textSectionEditText.StartEdit -= TextSectionEditText_StartEdit;
            textSectionEditText.BackPressed -= TextSectionEditText_BackPressed;

            textDrawSection.SingleTap -= TextDrawSection_SingleTap;

            okButton.Click -= OkButton_Click;
        }

        protected void UndoSection_Click(object sender, System.EventArgs e)
        {
            viewPhotoImageView.UndoDraw();

            // Hides the undo button as soon as the last stroke has been removed.
            VisibilityUndo(viewPhotoImageView.UndoCount > 0);
        }

        protected void TextSection_Click(object sender, System.EventArgs e)
        {
            // The overlay is shown only when no text exists yet. In every case the editor gets
            // focus and the keyboard opens.
            if (string.IsNullOrEmpty(textSectionEditText.Text))
            {
                VisibilityTextDrawSection(true);
            }
            textSectionEditText.RequestFocus();
            KeyboardManager.ShowSoftKeyboard(textSectionEditText);
        }

        protected void PencilSection_Click(object sender, System.EventArgs e)
        {
            // Toggles drawing. Entering it always resets the pen to the pencil1 color, the same
            // color the red button selects.
            viewPhotoImageView.State = viewPhotoImageView.State == EditorStates.Drawing ? EditorStates.Normal : EditorStates.Drawing;

            if (viewPhotoImageView.State == EditorStates.Drawing)
            {
                var drawable = pencilColorSection.Background as GradientDrawable;
                if (drawable != null)
                {
                    var color = Resources.GetColor(Resource.Color.pencil1);
                    drawable.SetColor(color);
                    viewPhotoImageView.PencilColor = color;
                }

                ChangeToolBarMode(ToolBarModes.PencilDraw);
            }
            else
            {
                ChangeToolBarMode(ToolBarModes.Normal);
            }

        }

        protected void RedColorSection_Click(object sender, System.EventArgs e)
        {
            SelectPencilColor(Resources.GetColor(Resource.Color.pencil1));
        }

        protected void YellowColorSection_Click(object sender, System.EventArgs e)
        {
            SelectPencilColor(Resources.GetColor(Resource.Color.pencil2));
        }

        protected void BlackColorSection_Click(object sender, System.EventArgs e)
        {
            SelectPencilColor(Color.Black);
        }

        protected void WhiteColorSection_Click(object sender, System.EventArgs e)
        {
            SelectPencilColor(Color.White);
        }

        protected void ViewPhotoImageView_StartDrawing(object sender, System.EventArgs e)
        {
            // Hides the toolbar while a stroke is in progress and restores it in EndDrawing, where
            // undo also reflects the new stroke count.
            VisibilityToolBar(false);
        }

        protected void ViewPhotoImageView_EndDrawing(object sender, System.EventArgs e)
        {
            VisibilityToolBar(true);
            VisibilityUndo(viewPhotoImageView.UndoCount > 0);
        }

        protected void TextSectionEditText_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            // Done centers the text and removes the overlay when the text is empty. BackPressed
            // below does the same, and StartEdit left-aligns the text while typing.
            if (e.ActionId == global::Android.Views.InputMethods.ImeAction.Done)
            {
                textSectionEditText.Gravity = GravityFlags.CenterHorizontal;

                if (string.IsNullOrEmpty(textSectionEditText.Text))
                {
                    VisibilityTextDrawSection(false);
                }
            }
        }

        protected void TextSectionEditText_StartEdit(object sender, System.EventArgs e)
        {
            textSectionEditText.Gravity = GravityFlags.Left;
        }

        protected void TextSectionEditText_BackPressed(object sender, System.EventArgs e)
        {
            textSectionEditText.Gravity = GravityFlags.CenterHorizontal;

            if (string.IsNullOrEmpty(textSectionEditText.Text))
            {
                VisibilityTextDrawSection(false);
            }
        }

        protected void TextDrawSection_SingleTap(object sender, System.EventArgs e)
        {
            // A tap on the overlay reopens the keyboard on the text editor.
            textSectionEditText.RequestFocus();
            KeyboardManager.ShowSoftKeyboard(textSectionEditText);
        }

        protected async void OkButton_Click(object sender, System.EventArgs e)
        {
            // Returns silently when FileManager refuses the save.
            if (!FileManager.CanSavePicture(FileManager.PictureType.Signature))
                return;

            ProgressManager.Message(LocalizationManager.Translate("Saving"), false);

            // The text overlay is handed to the image view so Save can include it. Save returns
            // the location that is sent back in the result intent.
            viewPhotoImageView.DrawTextView = textDrawSection;
            URL = await viewPhotoImageView.Save(URL);

            ProgressManager.End();


            global::Android.Content.Intent intent = new global::Android.Content.Intent();
            intent.PutExtra(EDITOR_URI, URL);
            SetResult(Result.Ok, intent);
            this.Finish();
        }
    }
}
