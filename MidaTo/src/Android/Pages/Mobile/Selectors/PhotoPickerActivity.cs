/*
 * Shows a grid of device images for picking and returns the chosen file paths to the caller as one
 * '|'-terminated string in the "data" extra. When the SINGLEIMAGE extra is set, the header is
 * hidden and every check change calls SetResult, which returns as soon as one image is checked.
 * Otherwise a running count of checks drives the count text and the select button. Without
 * external storage permission on newer Android versions, the activity finishes with Canceled
 * before showing anything.
 */
using global::Android.App;
using global::Android.Content;
using global::Android.Content.PM;
using global::Android.OS;
using global::Android.Widget;
using global::Android.Views;
using MidaTo.Android.Adapters.PickCaptureAdapters;
using MidaTo.Android.Managers;

namespace MidaTo.Android.Pages.Mobile.Selectors
{	[Activity(Label = "Photo picker activity", Theme = "@android:style/Theme.NoTitleBar", ScreenOrientation = ScreenOrientation.Portrait)]
	public class PhotoPickerActivity : Activity
    {
		
        GridView imagesGrid;
		Button btnSelect;
		bool singleImage;
        TextView countTextView;
        LinearLayout headerView;
        private ImageAdapter imageAdapter;
        private string[] arrPath;
        private bool[] thumbnailsselection;
        private int count;
        private string selected;
		protected override void OnCreate (Bundle savedInstanceState)
		{
            base.OnCreate(savedInstanceState);
            // Returns before SetContentView, so in this case no views or adapter are set up.
            if (PermissionManager.Instance.MMOrHigher && !PermissionManager.Instance.ExternalStorageAllowed)
            {
                SetResult(Result.Canceled);
                Finish();
                return;
            }
            singleImage = Intent.GetBooleanExtra("SINGLEIMAGE", false);
            selected = LocalizationManager.Translate("CountSelected");
			SetContentView (Resource.Layout.gallery);
			this.OpenConnection ();
            // OpenConnection must run first, because it creates imageAdapter and finds the views
            // used here.
            int selectedItems = imageAdapter.CheckCount;
            countTextView.Text = string.Format(selected, selectedItems);
            // The button is only disabled here; ImageAdapter_IsChecked enables it again once the
            // count rises above zero.
            if (selectedItems <= 0) { btnSelect.Enabled = false; }
        }

		protected override void OnResume () {
            base.OnResume();
            int selectedItems = imageAdapter.CheckCount;
            countTextView.Text = string.Format(selected, selectedItems);
            if (selectedItems <= 0) { btnSelect.Enabled = false; }
        }

        protected override void OnPause()
        {
            base.OnPause();
        }

        private void OpenConnection ()
        {
            this.imagesGrid = this.FindViewById<GridView>(Resource.Id.gallery_imagegrid);
            this.btnSelect = this.FindViewById<Button>(Resource.Id.cmd_RemovePhotos);
            this.countTextView = this.FindViewById<TextView>(Resource.Id.count_textView);
            this.headerView = this.FindViewById<LinearLayout>(Resource.Id.gallery_header);
            this.headerView.Visibility = singleImage ? ViewStates.Gone : ViewStates.Visible;
            // Removing the handler before adding it keeps it attached only once, even if this
            // method runs again.
            this.btnSelect.Click -= this.BtnSelect_Click;
            this.btnSelect.Click += this.BtnSelect_Click;
            this.imageAdapter = new ImageAdapter(this);
			this.imageAdapter.IsChecked += ImageAdapter_IsChecked;
			this.imagesGrid.Adapter = this.imageAdapter;
		}

		void ImageAdapter_IsChecked(bool isChecked)
		{
			if(singleImage)
			{
				SetResult();
				return;
			}
			// Each check adds one and each uncheck subtracts one, so count follows the selection
			// without rescanning the adapter.
			int mAdd = isChecked ? 1 : -1;
            this.count += mAdd;
            this.countTextView.Text = string.Format(selected, count);
			this.btnSelect.Enabled = count > 0;
        }

		void BtnSelect_Click (object sender, System.EventArgs e)
		{
			SetResult();
		}

		void SetResult()
		{
			int cnt = imageAdapter.images.Count;
            int selectCount = 0;
			string result = "";
            for(int i = 0; i < cnt; i++)
            {
                if(imageAdapter.images[i].IsChecked)
                {
                    ++selectCount;
                    // Every path gets a trailing '|', so checked items a.jpg and b.jpg give
                    // a.jpg|b.jpg|.
                    result += imageAdapter.images[i].ArrPath + "|";
                }
            }
			// With nothing checked, the activity stays open and only shows a toast.
			if(selectCount == 0)
			{
				Toast.MakeText(this, "Select at least one item", ToastLength.Short).Show();
				return;
			}
			// The adapter is disposed before Finish, after its paths have been copied into result.
			imageAdapter.Dispose();
			Intent resultIntent = new Intent ();
			resultIntent.PutExtra ("data", result);
			SetResult (Result.Ok, resultIntent);
			Finish ();
		}

        public override void OnBackPressed()
        {
            // Sets Canceled and finishes directly, without calling the base handler.
            this.SetResult(Result.Canceled);
            Finish();
        }

	}
}
