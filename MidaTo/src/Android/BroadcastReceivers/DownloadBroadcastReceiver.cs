/*
 * Listens for finished DownloadManager downloads and looks up the finished one by its id. When its
 * status is Failed, it shows a short toast with the numeric reason code; other outcomes show
 * nothing.
 */
using global::Android.App;
using global::Android.Content;
using global::Android.Database;
using global::Android.OS;
using global::Android.Widget;
using System;

namespace MidaTo.Android.BroadcastReceivers
{
    [BroadcastReceiver]
    [IntentFilter(new[] { DownloadManager.ActionDownloadComplete })]
    public class DownloadBroadcastReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            var action = intent.Action;
            if (DownloadManager.ActionDownloadComplete.Equals(action) && intent.Extras != null)
            {
                Bundle extras = intent.Extras;
                DownloadManager.Query q = new DownloadManager.Query();
                // The id of the download that finished; filtering by it narrows the query to that
                // single row.
                long downloadId = extras.GetLong(DownloadManager.ExtraDownloadId);
                q.SetFilterById(downloadId);

                DownloadManager manager = (DownloadManager)context.GetSystemService(Context.DownloadService);
                ICursor cursor = manager.InvokeQuery(q);
                // MoveToFirst returns false when no row matches the id, and then nothing is shown.
                if (cursor.MoveToFirst())
                {
                    if ((DownloadStatus)cursor.GetInt(cursor.GetColumnIndex(DownloadManager.ColumnStatus)) == DownloadStatus.Failed)
                    {
                        int failReason = cursor.GetInt(cursor.GetColumnIndex(DownloadManager.ColumnReason));
                        Toast.MakeText(Application.Context, "donwload filed: " + failReason, ToastLength.Short).Show();
                    }
                }
            }
        }
    }
}
