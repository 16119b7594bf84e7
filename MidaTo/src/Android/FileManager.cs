/*
 * Stores JPEG pictures such as signatures and edited images in folders under
 * ExternalStorageManager.AvailableStoragePath, reports storage capacity through StatFs, and
 * deletes those folders recursively. CanSavePicture is the pre-check: it resolves or creates the
 * target folder through GetFolderForPicture and requires more than MiniMalDiskSizeBytesForPicture
 * free bytes there, showing an alert when either check fails. The PictureType overload of
 * SavePictureAsync picks an online or offline folder from ViewModelBase.IsOffline and writes a
 * timestamped file on a worker thread. CopyToPictures and the delete methods resolve their paths
 * against the same storage root.
 */
using System;
using System.IO;
using global::Android.App;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Media;
using global::Android.OS;
using Directory = Java.IO.File;
using static global::Android.OS.Environment;
using System.Threading.Tasks;
using File = Java.IO.File;
using MidaTo.Shared.ViewModels;
using Vector.Xamarin;
using Vector.Xamarin.Plugins.CurrentActivity;
using MidaTo.Android.Managers;

namespace MidaTo.Android
{
    public static class FileManager
    {
        public const string SIGNATURES_FOLDER = "signatures";
        public const string SIGNATURES_FOLDER_OFFLINE = "signatures_offline";
        /// <summary>
        /// Format pattern where {0} is replaced with DateTime.Now.Ticks when a file is written, so
        /// each save gets a new name such as signature_123.jpg; the edited-picture pattern works
        /// the same way.
        /// </summary>
        public const string SIGNATURE_FILE_NAME = "signature_{0}.jpg";
        public const string EDITED_PICTURES_FOLDER = "edited_pictures";
        public const string EDITED_PICTURES_FOLDER_OFFLINE = "edited_pictures_offline";
        public const string EDITED_PICTURE_FILE_NAME = "edited_{0}.jpg";

        /// <summary>
        /// Total storage capacity [bytes]
        /// </summary>
        public static long TotalMemory(string absoluteDirPath)
        {
            StatFs stat = new StatFs(absoluteDirPath);

            // The long-returning StatFs getters exist only from API level 18. Older devices use
            // the int getters, which are cast to long before multiplying so that, for example,
            // 1,000,000 blocks of 4,096 bytes give 4,096,000,000 instead of overflowing int.
            if ((int)Build.VERSION.SdkInt >= 18)
            {
                return stat.BlockCountLong * stat.BlockSizeLong;
            }
            else
            {
                return ((long)stat.BlockCount * (long)stat.BlockSize);
            }
        }

        /// <summary>
        /// Total free storage capacity [bytes]
        /// </summary>
        public static long FreeMemory(string absoluteDirPath)
        {
            StatFs stat = new StatFs(absoluteDirPath);

            if ((int)Build.VERSION.SdkInt >= 18)
            {
                return stat.AvailableBlocksLong * stat.BlockSizeLong;
            }
            else
            {
                return ((long)stat.AvailableBlocks * (long)stat.BlockSize);
            }
        }

        /// <summary>
        /// Utilized storage capacity [bytes] = TotalMemory - FreeMemory
        /// </summary>
        public static long BusyMemory(string absoluteDirPath)
        {
            StatFs stat = new StatFs(absoluteDirPath);

            if ((int)Build.VERSION.SdkInt >= 18)
            {
                // Both numbers come from the same StatFs reading, so the difference is taken from
                // one snapshot rather than from two separate TotalMemory and FreeMemory calls.
                long total = stat.BlockCountLong * stat.BlockSizeLong;
                long available = stat.AvailableBlocksLong * stat.BlockSizeLong;
                return total - available;
            }
            else
            {
                long total = ((long)stat.BlockCount * (long)stat.BlockSize);
                long available = ((long)stat.AvailableBlocks * (long)stat.BlockSize);
                return total - available;
            }
        }

        /// <summary>
        /// Free inside memory capacity [bytes]
        /// </summary>
        public static long FreeInternalMemory()
        {
            return FreeMemory(DataDirectory.AbsolutePath);
        }

        /// <summary>
        /// Free external storage capacity [bytes]
        /// </summary>
        public static long FreeExternalMemory()
        {
            return FreeMemory(ExternalStorageDirectory.AbsolutePath);
        }

        /// <summary>
        /// Free system memory capacity [bytes]
        /// </summary>
        public static long FreeSystemMemory()
        {
            return FreeMemory(RootDirectory.AbsolutePath);
        }

        private static string floatForm(double d)
        {
            // DecimalFormat "#.##" keeps at most two fraction digits and drops trailing zeros, so
            // 1.5 prints as 1.5 and 3.0 as 3; the decimal separator follows the device's default
            // locale.
            return new Java.Text.DecimalFormat("#.##").Format(d);
        }

        /// <summary>
        /// Picks the largest binary unit, in steps of 1024, that does not exceed the size. For
        /// example, 1536 falls in [Kb, Mb) and gives 1536 / 1024 = 1.5, so the result is "1.5 Kb",
        /// while 500 stays "500 byte". Negative sizes are below Kb and are printed in bytes.
        /// </summary>
        public static string BytesToHuman(long size)
        {
            long Kb = 1 * 1024;
            long Mb = Kb * 1024;
            long Gb = Mb * 1024;
            long Tb = Gb * 1024;
            long Pb = Tb * 1024;
            long Eb = Pb * 1024;

            if (size < Kb) return floatForm(size) + " byte";
            if (size >= Kb && size < Mb) return floatForm((double)size / Kb) + " Kb";
            if (size >= Mb && size < Gb) return floatForm((double)size / Mb) + " Mb";
            if (size >= Gb && size < Tb) return floatForm((double)size / Gb) + " Gb";
            if (size >= Tb && size < Pb) return floatForm((double)size / Tb) + " Tb";
            if (size >= Pb && size < Eb) return floatForm((double)size / Pb) + " Pb";
            if (size >= Eb) return floatForm((double)size / Eb) + " Eb";

            return "???";
        }

        /// <summary>
        /// Public and mutable, so other code can change the threshold; 20971520 is 20 × 1024 × 1024
        /// bytes.
        /// </summary>
        public static int MiniMalDiskSizeBytesForPicture = 20971520; // Default: 20 MB

        public static bool IsEnoughSpaceToSavePicture(string absolutePath)
        {
            long freeMemory = FreeMemory(absolutePath);

            // The comparison is strictly greater, so exactly 20971520 free bytes is reported as
            // not enough.
            return freeMemory > MiniMalDiskSizeBytesForPicture;
        }

        /// <summary>
        /// Outcome of GetFolderForPicture: when CanSave is false, ErrorMessage holds the exception
        /// message and Directory stays null.
        /// </summary>
        private class GetFolderForPictureResult
        {
            public bool CanSave;
            public string ErrorMessage;
            public Directory Directory;
        }

        public enum PictureType
        {
            Signature,
            EditedPicture
        }

        /// <summary>
        /// Checks only the online folders (signatures or edited_pictures), creating them if needed,
        /// even though SavePictureAsync may write to the offline folders. Each failure shows an
        /// alert with an Ok button and returns false.
        /// </summary>
        public static bool CanSavePicture(PictureType pictureType = PictureType.Signature)
        {
            GetFolderForPictureResult folderForPictureResult = null;

            switch (pictureType)
            {
                case PictureType.Signature:
                    folderForPictureResult = GetFolderForPicture(SIGNATURES_FOLDER, SIGNATURE_FILE_NAME);
                    break;
                case PictureType.EditedPicture:
                    folderForPictureResult = GetFolderForPicture(EDITED_PICTURES_FOLDER, EDITED_PICTURE_FILE_NAME);
                    break;
            }

            // Reached only for a PictureType value outside the switch cases, because
            // GetFolderForPicture itself always returns an object.
            if (folderForPictureResult == null)
            {
                AlertManager.Show(LocalizationManager.Translate("Error"), string.Empty, LocalizationManager.Translate("Ok"));

                return false;
            }

            if (!folderForPictureResult.CanSave)
            {
                AlertManager.Show(LocalizationManager.Translate("Error"), folderForPictureResult.ErrorMessage, LocalizationManager.Translate("Ok"));

                return false;
            }

            if (!IsEnoughSpaceToSavePicture(folderForPictureResult.Directory.AbsolutePath))
            {
                AlertManager.Show(LocalizationManager.Translate("Error"), LocalizationManager.Translate("LowStorageSpace"), LocalizationManager.Translate("Ok"));

                return false;
            }

            return true;
        }

        /// <summary>
        /// Routes to the private overload with the folder chosen by ViewModelBase.IsOffline. For a
        /// PictureType value outside the two cases it returns null instead of a Task, so awaiting
        /// that result throws.
        /// </summary>
        public static Task<string> SavePictureAsync(Bitmap bitmap, PictureType pictureType)
        {
            switch (pictureType)
            {
                case PictureType.Signature:
                    if (ViewModelBase.IsOffline)
                    {
                        return SavePictureAsync(bitmap, SIGNATURES_FOLDER_OFFLINE, SIGNATURE_FILE_NAME);
                    }
                    else
                    {
                        return SavePictureAsync(bitmap, SIGNATURES_FOLDER, SIGNATURE_FILE_NAME);
                    }

                case PictureType.EditedPicture:
                    if (ViewModelBase.IsOffline)
                    {
                        return SavePictureAsync(bitmap, EDITED_PICTURES_FOLDER_OFFLINE, EDITED_PICTURE_FILE_NAME);
                    }
                    else
                    {
                        return SavePictureAsync(bitmap, EDITED_PICTURES_FOLDER, EDITED_PICTURE_FILE_NAME);
                    }
            }

            return null;
        }

        /// <summary>
        /// Builds AvailableStoragePath/folderName, and an empty folderName yields the storage root
        /// itself. Mkdirs also creates missing parents. A false return from Mkdirs is tolerated
        /// when the folder exists afterwards. Any exception, including the IOException thrown here,
        /// becomes a result with CanSave false instead of propagating.
        /// </summary>
        private static GetFolderForPictureResult GetFolderForPicture(string folderName, string fileName)
        {
            File myDirectory = null;

            var wrapper = new ContextWrapper(Application.Context);

            try
            {
                myDirectory = new Java.IO.File(System.IO.Path.Combine(ExternalStorageManager.AvailableStoragePath, folderName));

                if (!myDirectory.Exists())
                {
                    if (!myDirectory.Mkdirs() && !myDirectory.Exists())
                    {
                        throw new IOException("Unable to create folder " + myDirectory.AbsolutePath);
                    }
                }
            }
            catch (Exception e)
            {
                // Return GetFolderForPictureResult
                return new GetFolderForPictureResult()
                {
                    CanSave = false,
                    ErrorMessage = e.Message
                };
            }

            // Return GetFolderForPictureResult
            return new GetFolderForPictureResult()
            {
                CanSave = true,
                Directory = myDirectory
            };
        }

        /// <summary>
        /// Rewrites the JPEG at the given path on a worker thread and returns that path. The
        /// ExifInterface is opened on the existing file before it is overwritten, so the attributes
        /// it holds in memory come from the previous image. SaveAttributes then writes them into
        /// the new file.
        /// </summary>
        public static Task<string> SavePictureAsync(Bitmap bitmap, string fileName)
        {
            return Task.Run(() =>
           {
               if (bitmap == null)
               {
                   throw new ArgumentNullException(nameof(bitmap));
               }

               ExifInterface exif = new ExifInterface(fileName);

               string latitude = exif.GetAttribute(ExifInterface.TagGpsLatitude);
               string longitude = exif.GetAttribute(ExifInterface.TagGpsLongitude);
               string latitudeRef = exif.GetAttribute(ExifInterface.TagGpsLatitudeRef);
               string longitudeRef = exif.GetAttribute(ExifInterface.TagGpsLongitudeRef);

               // Create truncates an existing file, so no old bytes remain after the new data.
               using (var stream = new FileStream(fileName, FileMode.Create))
               {
                   try
                   {
                       // Writes a JPEG at quality 90 out of 100, the same setting the folder-based
                       // overload uses.
                       bitmap.Compress(Bitmap.CompressFormat.Jpeg, 90, stream);
                   }
                   catch
                   {
                       fileName = null;
                   }
                   finally
                   {
                       stream.Flush();
                       stream.Close();
                   }
               }

               // Marks the new image as upright, replacing any orientation tag carried over from
               // the previous file.
               exif.SetAttribute(ExifInterface.TagOrientation, ((int)global::Android.Media.Orientation.Normal).ToString());

               latitude = exif.GetAttribute(ExifInterface.TagGpsLatitude);
               longitude = exif.GetAttribute(ExifInterface.TagGpsLongitude);
               latitudeRef = exif.GetAttribute(ExifInterface.TagGpsLatitudeRef);
               longitudeRef = exif.GetAttribute(ExifInterface.TagGpsLongitudeRef);

               var location = $"{latitude}{latitudeRef}; {longitude}{longitudeRef}";

               // SaveAttributes runs only for paths ending in .jpg, compared case-insensitively;
               // other names keep the new bytes without the Exif rewrite.
               if (fileName.ToLower().EndsWith(".jpg"))
               {
                   exif.SaveAttributes();
               }

               return fileName;
           });
        }

        /// <summary>
        /// Copies the content behind url into the storage root (GetFolderForPicture with an empty
        /// folder name) under a new name, so photo.png becomes photo_&lt;ticks&gt;.png. The url is
        /// read as a file path for the name and as an Android Uri for ContentResolver. It returns
        /// null when the folder cannot be used; copy errors are logged and rethrown.
        /// </summary>
        public static string CopyToPictures(string url)
        {
            Java.IO.File file = new Java.IO.File(url);
            string fileName = System.IO.Path.GetFileNameWithoutExtension(file.Name);
            string fileExtension = System.IO.Path.GetExtension(file.Name);

            var directoryResult = GetFolderForPicture(string.Empty, fileName);
            Directory picturesDirectory = directoryResult.Directory;

            if (picturesDirectory == null)
            {
                return null;
            }

            string destPath = System.IO.Path.Combine(picturesDirectory.AbsolutePath, $"{fileName}_{DateTime.Now.Ticks}{fileExtension}");

            try
            {
                using (System.IO.Stream inputStream = Resolver.Resolve<ICurrentActivity>().Activity.ContentResolver.OpenInputStream(global::Android.Net.Uri.Parse(url)))
                using (var destStream = new BinaryWriter(new FileStream(destPath, FileMode.Create)))
                {
                    // Copies in 2 KB chunks until Read returns 0 at end of stream. Only count
                    // bytes of each chunk are written, because the last read usually fills the
                    // buffer only partly.
                    byte[] buffer = new byte[2048];
                    int count = 0;

                    while ((count = inputStream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        destStream.Write(buffer, 0, count);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);

                throw;
            }

            return destPath;
        }

        /// <summary>
        /// Resolves or creates the folder, then writes the file named from the pattern and the
        /// current ticks. It returns a file Uri string on success, or null when the folder cannot
        /// be used or Compress throws. FileMode.CreateNew throws if the name already exists; that
        /// line is outside the try, so the exception faults the returned task.
        /// </summary>
        private static Task<string> SavePictureAsync(Bitmap bitmap, string folderName, string fileName)
        {
            return Task.Run(() =>
            {
                if (bitmap == null)
                {
                    throw new ArgumentNullException(nameof(bitmap));
                }

                var directoryResult = GetFolderForPicture(folderName, fileName);

                Directory picturesDirectory = directoryResult.Directory;

                if (picturesDirectory == null)
                {
                    return null;
                }

                // Example: the pattern signature_{0}.jpg with 123 ticks gives signature_123.jpg
                // inside the resolved folder.
                string path = System.IO.Path.Combine(picturesDirectory.AbsolutePath, string.Format(fileName, DateTime.Now.Ticks));

                using (FileStream stream = new FileStream(path, FileMode.CreateNew))
                {
                    try
                    {
                        bitmap.Compress(Bitmap.CompressFormat.Jpeg, 90, stream);
                        // The caller receives a Uri string with the file scheme rather than the
                        // plain absolute path.
                        path = global::Android.Net.Uri.FromFile(new File(path)).ToString();
                    }
                    catch
                    {
                        path = null;
                    }
                    finally
                    {
                        stream.Flush();
                        stream.Close();
                    }
                }

                return path;
            });
        }

        private static async Task DeletePicturesFolderAsync(string folderName)
        {
            var wrapper = new ContextWrapper(Application.Context);

            // Deletes AvailableStoragePath/folderName and everything in it; errors are only logged
            // by DeleteFile.
            await DeleteFile(new Directory(ExternalStorageManager.AvailableStoragePath, folderName));
        }

        /// <summary>
        /// Clears the two online folders, edited pictures first; the offline folders are left as
        /// they are.
        /// </summary>
        public static async Task DeleteTempFoldersAsync()
        {
            await DeletePicturesFolderAsync(FileManager.EDITED_PICTURES_FOLDER);
            await DeletePicturesFolderAsync(FileManager.SIGNATURES_FOLDER);
        }

        /// <summary>
        /// Deletes the whole storage root, including the directory itself. Because it is async
        /// void, it returns at the first incomplete await, so callers cannot wait for the deletion
        /// to finish.
        /// </summary>
        public static async void DeleteImages()
        {
            await DeleteFile(new Directory(ExternalStorageManager.AvailableStoragePath));
        }

        /// <summary>
        /// Recursively delete a file or folder.
        /// This method result not guarenteed, but by the time this returns we claim the deletion as complete.
        /// Must be it of i.e. a background thread where some delay does not cause a ruckus.
        /// </summary>
        private static async Task DeleteFile(File file)
        {
            try
            {
                // if the file is a folder/directory, we need to delete everything within this folder first
                if (file.IsDirectory)
                {
                    // Children are deleted first, depth first, because a java.io.File directory
                    // can be deleted only when it is empty.
                    File[] fileArray = await file.ListFilesAsync();

                    // Each recursive call has its own try, so a failure on one child is logged and
                    // the loop continues with the rest and then the parent.
                    foreach (File item in fileArray)
                    {
                        await FileManager.DeleteFile(item);
                    }
                }

                // delete the file or folder
                file.Delete();
            }
            catch (Exception ex)
            {
                // don't bother surfacing anything to the user just write this out to the console as a precaution
                Console.WriteLine(ex);
            }
        }
    }
}
