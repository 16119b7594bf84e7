/*
 * Chooses a folder for storing pictures, preferring a removable storage volume and falling back to
 * the app's external files folder. InitializeExternalStoragePath must run first, because it fills
 * both path fields that AvailableStoragePath reads. Candidate volumes come from the platform's
 * external files dirs or, if none qualify, from shell mount output. They are filtered by a name
 * pattern that depends on the API level, then each is test-written before being accepted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using global::Android.Content;
using global::Android.OS;
using Java.IO;
using Vector;

namespace MidaTo.Android
{
    public static class ExternalStorageManager
    {
        const string SMART_DOC_PICTURES_FOLDER = ".SDP";
        /// <summary>
        /// Candidate removable path with the picture folder appended; null until initialization
        /// finds a volume.
        /// </summary>
        static string externalStoragePath;
        static string internalStoragePath;
        const string tempFileName = "tempFile.txt";
        const string checkString = "check string";

        public static string AvailableStoragePath
        {
            // Returns the external path only when it is set, its volume state is "mounted" and
            // AllowExternal is true; otherwise it returns the internal path. Any exception also
            // falls back to the internal path.
            get
            {
                try
                {
                    var res = false;
                    if (!string.IsNullOrEmpty(externalStoragePath))
                    {
                        Java.IO.File f = new Java.IO.File(externalStoragePath);
                        res = "mounted".Equals(global::Android.OS.Environment.GetExternalStorageState(f));
                    }
                    var path = res && AllowExternal ? externalStoragePath : internalStoragePath;
                    // A false AllowExternal therefore affects a single read only, and every later
                    // read may use external storage again.
                    if (!AllowExternal)
                        AllowExternal = true;
                    return path;
                }
                catch (Exception)
                {
                    return internalStoragePath;
                }
            }
        }

        public static bool AllowExternal = true;

        /// <summary>
        /// Only the first returned entry is used, and only if it is non-empty. The internal path is
        /// always set, from GetExternalFilesDir with the same folder name.
        /// </summary>
        public static void InitializeExternalStoragePath()
        {
            var externalPaths = GetExternalStorageDirectories(global::Android.App.Application.Context);
            if (externalPaths.Length > 0 && !string.IsNullOrEmpty(externalPaths[0]))
            {
                externalStoragePath = Path.Combine(externalPaths[0], SMART_DOC_PICTURES_FOLDER);
            }

            internalStoragePath = global::Android.App.Application.Context.GetExternalFilesDir(SMART_DOC_PICTURES_FOLDER).Path;
        }

        private static string[] GetExternalStorageDirectories(Context context)
        {
            List<string> outFileFolders = new List<string>();
            // From API 21 a volume is kept only if the platform reports it as removable; on 19–20
            // it is kept if its state is "mounted". Below 19 this step adds nothing.
            if ((int)Build.VERSION.SdkInt >= 19)
            {
                Java.IO.File[] externalStorageVolumes;
                externalStorageVolumes = context.GetExternalFilesDirs(null);

                foreach (Java.IO.File f in externalStorageVolumes)
                {
                    if (f != null)
                    {
                        string path = f.Path;

                        var res = false;
                        if ((int)Build.VERSION.SdkInt >= 21)
                        {
                            res = Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop ? global::Android.OS.Environment.InvokeIsExternalStorageRemovable(f) : false;
                        }
                        else
                        {
                            res = "mounted".Equals(global::Android.OS.Environment.GetExternalStorageState(f));
                        }

                        if (res)
                            outFileFolders.Add(path);
                    }
                }
            }

            // Fallback when no volume qualified: runs a shell command and takes the third
            // space-separated field of each output line as a folder. Lines with fewer than three
            // fields are skipped. Any failure leaves the output empty.
            if (outFileFolders.Count == 0)
            {
                string output = "";
                try
                {
                    var pro = new global::Java.Lang.ProcessBuilder(new string[] { }).Command(new string[] { "sh", "-c", "mount | grep /dev/block/vold" }).RedirectErrorStream(true).Start();
                    pro.WaitFor();
                    var inStream = pro.InputStream;

                    byte[] byteArr = new byte[1024];
                    int read;
                    while ((read = inStream.Read(byteArr, 0, byteArr.Length)) > 0)
                    {
                        output += Encoding.Default.GetString(byteArr, 0, read);
                    }
                    inStream.Close();
                }
                catch (Exception)
                {
                }

                output = output.Trim();
                if (!string.IsNullOrEmpty(output))
                {
                    string[] lines = output.Split('\n');
                    foreach (var item in lines)
                    {
                        string[] lineEls = item.Split(' ');
                        if (lineEls.Length < 3)
                            continue;
                        string folder = lineEls[2];
                        outFileFolders.Add(folder);
                    }
                }
            }

            // Name filter. From API 23 a path must contain four hex digits, a hyphen and four more
            // hex digits, compared in lower case; earlier it must contain "ext" or "sdcard". The
            // j-- after RemoveAt keeps the index on the element that shifted down.
            if ((int)Build.VERSION.SdkInt >= 23)
            {
                for (int j = 0; j < outFileFolders.Count; j++)
                {
                    if (!Regex.IsMatch(outFileFolders[j].ToLower(), ".*[0-9a-f]{4}[-][0-9a-f]{4}"))
                    {
                        outFileFolders.RemoveAt(j--);
                    }
                }
            }
            else
            {
                for (int j = 0; j < outFileFolders.Count; j++)
                {
                    if (!outFileFolders[j].ToLower().Contains("ext") && !outFileFolders[j].ToLower().Contains("sdcard"))
                    {
                        outFileFolders.RemoveAt(j--);
                    }
                }
            }

            // The result has one slot per candidate. A folder that fails the write and read test
            // leaves its slot null, so callers should check entries for null.
            var filtered = new string[outFileFolders.Count];

            for (int i = 0; i < outFileFolders.Count; i++)
            {
                try
                {
                    // Probe: creates the folder if needed, writes checkString to a temp file,
                    // reads it back and deletes it. Any exception skips the candidate.
                    string newFile = Path.Combine(outFileFolders[i], tempFileName);
                    Java.IO.File folder = new Java.IO.File(outFileFolders[i]);
                    if (!folder.Exists())
                    {
                        folder.Mkdirs();
                    }
                    using (var sw = new StreamWriter(newFile, false))
                    {
                        sw.WriteLine(checkString);
                    }
                    using (var sr = new StreamReader(newFile))
                    {
                        var res = sr.ReadToEnd();
                    }
                    var temFile = new Java.IO.File(newFile);
                    temFile.Delete();
                }
                catch (System.Exception)
                {
                    continue;
                }
                filtered[i] = outFileFolders[i];
            }
            return filtered;
        }
    }
}
