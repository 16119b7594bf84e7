/*
 * Hands a URL to the system DownloadManager, which saves it under the given name in the public
 * Downloads folder with a notification that stays after completion. It then queries the new
 * download once by its id and closes the cursor.
 */
using System;
using global::Android.App;
using global::Android.Content;
using global::Android.Database;
using global::Android.OS;
using global::Android.Webkit;
using Java.Nio;

namespace MidaTo.Android.Helpers
{
	public class DownloadHelper
	{
		public static void Enqueue(Context context, string url, string filename)
		{
			DownloadManager dm = (DownloadManager)context.GetSystemService(Context.DownloadService);

			DownloadManager.Request request = new DownloadManager.Request(global::Android.Net.Uri.Parse(url));
			request.SetNotificationVisibility(DownloadVisibility.VisibleNotifyCompleted);
			request.SetDestinationInExternalPublicDir(global::Android.OS.Environment.DirectoryDownloads, filename);

			// The returned id is the only handle to this download and is used to filter the query
			// below.
			long downloadId = dm.Enqueue(request);

			DownloadManager.Query q = new DownloadManager.Query();
			q.SetFilterById(new long[] { downloadId });
			ICursor cursor = dm.InvokeQuery(q);
			cursor.MoveToFirst();

			var bytesSoFar = cursor.GetInt(cursor.GetColumnIndex(DownloadManager.ColumnBytesSoFar));

			// The cursor is closed after the single read, and the method returns nothing.
			cursor.Close();
		}
	}
}
