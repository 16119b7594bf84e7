/*
 * Loads an image from a content or file URI, decodes it downsampled to roughly fit a maximum size,
 * then scales it further and turns it upright by its EXIF orientation. BitmapBytesByUri returns
 * the result as JPEG bytes and BitmapByUri returns the Bitmap itself. Both open the stream twice:
 * a bounds-only pass feeds CalculateInSampleSize, then a second stream decodes the pixels.
 * BitmapOrientation and ExifToDegrees turn the file's EXIF tag into a rotation angle. Another
 * scheme, a stream that cannot be opened or decoded, or any exception yields null.
 */
using System;
using global::Android.Graphics;
using global::Android.Media;
using global::Android.Provider;
using global::Android.Content;
using global::Android.Net;
using global::Android.Runtime;
using MidaTo.Android.Managers;

namespace MidaTo.Android
{
	public static class ImagesManager
	{
		#region - Supporting Methods -

		/// <summary>
		/// The scale and rotation step needs a file path from PhotoManager.ToPath, so without one
		/// the bytes come from the sampled bitmap alone. The returned array is new on each call.
		/// </summary>
		public static byte[] BitmapBytesByUri(global::Android.Net.Uri uri, int maxWidth, int maxHeight)
		{
			byte[] result = null;

			string schemeContent = "content";
			string schemeFile = "file";

			string scheme = uri.Scheme;
			if (schemeContent.Equals(scheme) || schemeFile.Equals(scheme))
			{
				try
				{
					System.IO.Stream imageStream = global::Android.App.Application.Context.ContentResolver.OpenInputStream(uri);
					if (imageStream != null)
					{
						BitmapFactory.Options result_bitmap_options = new BitmapFactory.Options();
						// This pass only fills OutWidth and OutHeight without allocating pixels,
						// which is all CalculateInSampleSize needs.
						result_bitmap_options.InJustDecodeBounds = true;
						BitmapFactory.DecodeStream(imageStream, null, result_bitmap_options);
						result_bitmap_options.InSampleSize = CalculateInSampleSize(result_bitmap_options, maxWidth, maxHeight);
						result_bitmap_options.InJustDecodeBounds = false;
						//Shrinks the source image to width and height that are as close as possible to targetWidth and targetHeight. Before this process shrinks, it reads information from the image.
						imageStream.Flush();
						imageStream.Close();
						imageStream.Dispose();

						// Reopened because the bounds pass has already read from the first stream.
						imageStream = global::Android.App.Application.Context.ContentResolver.OpenInputStream(uri);

						if (imageStream != null)
						{
							Bitmap result_bitmap = BitmapFactory.DecodeStream(imageStream, null, result_bitmap_options);

							#region - Photos Rotation -

							if (result_bitmap != null)
							{
								string path = PhotoManager.ToPath(uri, BaseManager.CurrentActivity);

								if (!string.IsNullOrEmpty(path))
								{
									Matrix matrix = null;
									float scale = 1F;
									// Sampling divides by a whole factor only, so the decoded
									// bitmap can still exceed the limits. Example: a 2000x1500
									// decode with max 1000x1000 takes the width branch, scale
									// 1000/2000 = 0.5, giving 1000x750; a 1500x2000 decode uses
									// the height ratio and becomes 750x1000.
									if (result_bitmap.Width > maxWidth || result_bitmap.Height > maxHeight)
									{
										if (result_bitmap.Width > result_bitmap.Height)
										{
											scale = (float)maxWidth / result_bitmap.Width;
										}
										else
										{
											scale = (float)maxHeight / result_bitmap.Height;
										}
										matrix = new Matrix();
										matrix.PreScale(scale, scale); // умножить scale
									}

									// Rotation goes into the same matrix so scaling and turning
									// cost a single CreateBitmap copy.
									int bitmapOrientation = BitmapOrientation(path);
									if (bitmapOrientation != 0)
									{
										if (matrix == null)
										{
											matrix = new Matrix();
										}
										matrix.PreRotate(bitmapOrientation); // умножить degrees
									}

									if (matrix != null)
									{
										// The filter flag smooths the resampled pixels; the source
										// is recycled right after because only the transformed
										// copy is kept.
										Bitmap transformedBitmap = Bitmap.CreateBitmap(result_bitmap, 0, 0, result_bitmap.Width, result_bitmap.Height, matrix, true);
										matrix.Dispose(); matrix = null;
										result_bitmap.Recycle();
										result_bitmap.Dispose(); result_bitmap = null;

										result_bitmap = transformedBitmap;
									}
								}

								using (var stream = new System.IO.MemoryStream())
								{
									// Quality 90 JPEG; JPEG has no alpha channel, so transparency
									// is lost.
									result_bitmap.Compress(Bitmap.CompressFormat.Jpeg, 90, stream);
									result = stream.ToArray();
									stream.Flush();
									stream.Close();
								}

								result_bitmap.Recycle();
								result_bitmap.Dispose(); result_bitmap = null;
							}
							#endregion

							result_bitmap_options.Dispose(); result_bitmap_options = null;

							imageStream.Flush();
							imageStream.Close();
							imageStream.Dispose();
						}
					}
				}
				catch (Exception exception)
				{
				}
			}

			return result;
		}

		/// <summary>
		/// Same pipeline as BitmapBytesByUri, but the transformed Bitmap is returned without being
		/// recycled, so freeing it is left to the caller.
		/// </summary>
		public static Bitmap BitmapByUri(global::Android.Net.Uri uri, int maxWidth, int maxHeight)
		{
			Bitmap result = null;

			string schemeContent = "content";
			string schemeFile = "file";

			string scheme = uri.Scheme;
			if (schemeContent.Equals(scheme) || schemeFile.Equals(scheme))
			{
				try
				{
					System.IO.Stream imageStream = global::Android.App.Application.Context.ContentResolver.OpenInputStream(uri);
					if (imageStream != null)
					{
						BitmapFactory.Options result_bitmap_options = new BitmapFactory.Options();
						result_bitmap_options.InJustDecodeBounds = true;
						BitmapFactory.DecodeStream(imageStream, null, result_bitmap_options);
						result_bitmap_options.InSampleSize = CalculateInSampleSize(result_bitmap_options, maxWidth, maxHeight);
						result_bitmap_options.InJustDecodeBounds = false;
						//Shrinks the source image to width and height that are as close as possible to targetWidth and targetHeight. Before this process shrinks, it reads information from the image.
						imageStream.Flush();
						imageStream.Close();
						imageStream.Dispose();

						imageStream = global::Android.App.Application.Context.ContentResolver.OpenInputStream(uri);

						if (imageStream != null)
						{
							Bitmap result_bitmap = BitmapFactory.DecodeStream(imageStream, null, result_bitmap_options);

							#region - Photos Rotation -

							if (result_bitmap != null)
							{
								string path = PhotoManager.ToPath(uri, BaseManager.CurrentActivity);

								if (!string.IsNullOrEmpty(path))
								{
									Matrix matrix = null;
									float scale = 1F;
									if (result_bitmap.Width > maxWidth || result_bitmap.Height > maxHeight)
									{
										if (result_bitmap.Width > result_bitmap.Height)
										{
											scale = (float)maxWidth / result_bitmap.Width;
										}
										else
										{
											scale = (float)maxHeight / result_bitmap.Height;
										}
										matrix = new Matrix();
										matrix.PreScale(scale, scale); // умножить scale
									}

									int bitmapOrientation = BitmapOrientation(path);
									if (bitmapOrientation != 0)
									{
										if (matrix == null)
										{
											matrix = new Matrix();
										}
										matrix.PreRotate(bitmapOrientation); // умножить degrees
									}

									if (matrix != null)
									{
										Bitmap transformedBitmap = Bitmap.CreateBitmap(result_bitmap, 0, 0, result_bitmap.Width, result_bitmap.Height, matrix, true);
										matrix.Dispose(); matrix = null;
										result_bitmap.Recycle();
										result_bitmap.Dispose(); result_bitmap = null;

										result_bitmap = transformedBitmap;
									}
								}
							}
							#endregion

							result = result_bitmap;

							result_bitmap_options.Dispose(); result_bitmap_options = null;

							imageStream.Flush();
							imageStream.Close();
							imageStream.Dispose();
						}
					}
				}
				catch (Exception exception)
				{
				}
			}

			return result;
		}

		/// <summary>
		/// Takes the larger rounded ratio of decoded size to limit. Example: 4000x3000 against
		/// 1000x1000 gives round(4.0) = 4 and round(3.0) = 3, so 4 and a 1000x750 decode. Images
		/// within the limits give 0 or 1, which BitmapFactory treats as no sampling; other values
		/// are rounded down by the decoder to a power of two, so 3 acts as 2.
		/// </summary>
		private static int CalculateInSampleSize(BitmapFactory.Options options, int maxWidth, int maxHeight)
		{
			int widthRatio = (int)System.Math.Round((float)options.OutWidth / (float)maxWidth);
			int heightRatio = (int)System.Math.Round((float)options.OutHeight / (float)maxHeight);
			if (widthRatio > heightRatio)
				return widthRatio;
			else
				return heightRatio;
		}

		/// <summary>
		/// A missing orientation tag stays Undefined and yields 0 degrees.
		/// </summary>
		private static int BitmapOrientation(string path)
		{
			int result = 0;
			ExifInterface exif = new ExifInterface(path);
			Orientation exifOrientation = (Orientation)exif.GetAttributeInt(ExifInterface.TagOrientation, (int)Orientation.Undefined);
			if (exifOrientation != Orientation.Undefined)
			{
				result = ExifToDegrees(exifOrientation);
			}

			return result;
		}

		/// <summary>
		/// Only the three plain rotations map to degrees; normal and mirrored orientations give 0,
		/// so mirroring is not undone.
		/// </summary>
		private static int ExifToDegrees(Orientation exifOrientation)
		{
			if (exifOrientation == Orientation.Rotate90)
				return 90;
			if (exifOrientation == Orientation.Rotate180)
				return 180;
			if (exifOrientation == Orientation.Rotate270)
				return 270;
			else
				return 0;
		}

		#endregion
	}
}
