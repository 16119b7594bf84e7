/*
 * Shows a popup sized to the visible display frame, subscribes to the UploadManager's progress
 * events, and then starts a PUT of the stream to the URL right after the popup appears. Each
 * progress callback becomes a whole percent that is posted to the bar and label. When the upload
 * ends, whether with success, a non-OK status or an exception, the dialog closes with OK. Only a
 * 200 response first awaits CompleteUploadAction. Close and Dismiss both detach from the manager,
 * but only Close also closes the base dialog.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using global::Android.App;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Graphics.Drawables;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Managers;

namespace MidaTo.Android.Pages.Dialogs.Documents
{
    /// <summary>
    /// Dialog that starts a PUT upload as soon as it is shown and tracks progress from the
    /// UploadManager.
    /// </summary>
    public class UploadDialog : DialogBase
    {
        /// <summary>
        /// ShowDialog subscribes to this manager's ProgressChanged, and CloseInternal unsubscribes
        /// from it.
        /// </summary>
        UploadManager mgr;

        private string url;
        private long length;
        /// <summary>
        /// This is sent as the request body, and its Length is passed as the content length, so
        /// Length must be readable when ShowDialog runs.
        /// </summary>
        private Stream byteStream;

        private ProgressBar progressBar;
        private MidaToTextView progressText;

        private OnCloseCallback CloseCallback { get; set; }
        public Func<Task> CompleteUploadAction { get; internal set; }

        public UploadDialog(Context context) : base(context)
        {
            Initialize();
        }

        /// <summary>
        /// The stream and manager must be set before ShowDialog, which subscribes to mgr and reads
        /// byteStream.Length.
        /// </summary>
        public UploadDialog(Context context, ref Stream byteStream, UploadManager mgr, string url) : this(context)
        {
            this.byteStream = byteStream;
            this.mgr = mgr;
            this.url = url;

            Initialize();
        }

        protected override void Inflate()
        {
            template = inflater.Inflate(Resource.Layout.Template_2, null);
        }

        protected override void Initialize()
        {
            base.Initialize();

            var dialogView = inflater.Inflate(Resource.Layout.UploadDialog, null);
            progressBar = dialogView.FindViewById<ProgressBar>(Resource.Id.progressBar);
            progressText = dialogView.FindViewById<MidaToTextView>(Resource.Id.progressText);

            content.AddView(dialogView);
        }

        public override void ShowDialog(View parent = null, int resourceId = -1)
        {
            dlg = new PopupDialog(context);
            dlg.RequestWindowFeature((int)WindowFeatures.NoTitle);

            // The window is sized to the visible display frame measured from the new dialog's
            // decor view, with no scaling.
            var displayRectangle = new Rect();
            dlg.Window.DecorView.GetWindowVisibleDisplayFrame(displayRectangle);
            var displaySmallDimension = displayRectangle.Width();
            var displayBigDimension = displayRectangle.Height();

            dlg.Window.SetLayout(displaySmallDimension, displayBigDimension);
            dlg.Window.SetBackgroundDrawable(new global::Android.Graphics.Drawables.ColorDrawable(global::Android.Graphics.Color.Transparent));

            dlg.SetContentView(ContentView);

            // Subscribing before the upload starts means every progress event from this upload
            // reaches the handler.
            AssignEvents();

            dlg.Show();

            // Only HTTP 200 runs CompleteUploadAction; every other status still closes the dialog
            // with OK.
            Action doUpload = async () =>
            {
                // Exceptions from the upload or from CompleteUploadAction are swallowed here, so
                // the Close below still runs.
                try
                {
                    if(await mgr.UploadAsync(byteStream, url, HttpMethod.Put, byteStream.Length) == System.Net.HttpStatusCode.OK) // OK
                    {
                        if(CompleteUploadAction != null)
                            await CompleteUploadAction();
                    }
                }
                catch (Exception)
                {
                }

                Close(DialogResult.OK);
            };

            // The lambda is invoked without being awaited, so ShowDialog returns while the upload
            // is still in progress.
            doUpload();
        }

        private void AssignEvents()
        {
            this.mgr.ProgressChanged += Mgr_ProgressChanged;
        }

        private void UnAssignEvents()
        {
            this.mgr.ProgressChanged -= Mgr_ProgressChanged;
        }

        protected override void Close(DialogResult result)
        {
            CloseInternal();

            base.Close(result);
        }

        public void Dismiss()
        {
            CloseInternal();
        }

        private void CloseInternal()
        {
            // Detaching first stops further progress events from this manager from reaching the
            // views after close.
            UnAssignEvents();

            if (CloseCallback != null)
                CloseCallback();
        }

        /// <summary>
        /// Progress is a whole percent; for example, sent 512 of 2048 gives 25. Progress events may
        /// come off the UI thread, so the views are updated through the app synchronization
        /// context.
        /// </summary>
        private void Mgr_ProgressChanged(long sent, long total)
        {
            // Dividing as doubles keeps the fraction. Integer division would give 0 for every
            // event until sent equals total.
            int progress = (int)(((double)sent / (double)total) * 100);


            Application.SynchronizationContext.Post((o) => {
                
                progressBar.Progress = progress;
                progressText.Text = $"{progress}%";
            
            }, null);
        }
    }
}
