/*
 * Maps document-tree nodes and document menu item types to drawable resource ids. Folders get the
 * folder icon. Other nodes are read as files, and the extension from GetExtension picks the icon,
 * with a default for unknown or missing extensions. Menu items have no fallback.
 */
using System;
using global::Android.Graphics;
using global::Android.Graphics.Drawables;
using MidaTo.Shared.Models.Documents;
using MidaTo.Shared.Models.GraphQL;

namespace MidaTo.Android.Helpers
{
	public class DCIconHelper
	{
		/// <summary>
		/// https://uxdesign.cc/the-best-list-icon-for-development-190ea576999b
		/// </summary>
		/// <param name="node"></param>
		/// <returns></returns>
		public static int GetDCDrawableResourceForNode(GQLNode node)
		{
			if (node.Type == GQLNodeType.Folder)
			{
				return Resource.Drawable.document_folder_black_icon_small;
			}

			int resourceId = Resource.Drawable.default_file_black_icon_small;
			var extension = GetExtension((node as GQLFile).Name);

			// A null extension or one not listed, such as ".zip", keeps the default icon.
			// Comparison uses the lowercased extension, so "Photo.JPG" gets the image icon.
			if (!string.IsNullOrEmpty(extension))
			{
				switch (extension)
				{
					case ".jpg":
					case ".png":
					case ".bmp":
						resourceId = Resource.Drawable.image_file_black_icon_small;
						break;
					case ".xls":
					case ".xlsx":
					case ".xlsm":
						resourceId = Resource.Drawable.excel_file_black_icon_small;
						break;
					case ".doc":
					case ".docx":
						resourceId = Resource.Drawable.ms_word_file_black_icon_small;
						break;
					case ".ppt":
					case ".pptx":
						resourceId = Resource.Drawable.ms_ppt_file_black_icon_small;
						break;
					case ".pdf":
						resourceId = Resource.Drawable.pdf_file_black_icon_small;
						break;
					case ".txt":
						resourceId = Resource.Drawable.txt_file_black_icon_small;
						break;
				}
			}

			return resourceId;
		}

		/// <summary>
		/// Returns the text from the last dot onward, lowercased and including the dot. "a.tar.gz"
		/// gives ".gz" and "name." gives ".". A name with no dot, or whose only dot is the first
		/// character such as ".env", gives null.
		/// </summary>
		public static string GetExtension(string name)
		{
			string extension = null;
			var index = name.LastIndexOf(".");
			if (index > 0)
			{
				extension = name.Substring(index, name.Length - index).ToLower();					
            }
			return extension;
		}

		/// <summary>
		/// Any type not listed throws ArgumentOutOfRangeException instead of returning an icon.
		/// </summary>
		public static int GetMenuItemIconResource(DCMenuItemType itemType)
		{
			int resId = 0;
			switch (itemType)
			{
				case DCMenuItemType.EditName:
					resId = Resource.Drawable.dc_edit_name_icon;
					break;
				case DCMenuItemType.NewFolder:
					resId = Resource.Drawable.dc_new_folder_icon;
					break;
				case DCMenuItemType.NewFile:
					resId = Resource.Drawable.dc_new_file_icon;
					break;
				case DCMenuItemType.ViewDetails:
					resId = Resource.Drawable.dc_view_details_icon;
					break;
				case DCMenuItemType.SetPermission:
					resId = Resource.Drawable.dc_set_permission_icon;
					break;
				case DCMenuItemType.MoveToRecycleBin:
					resId = Resource.Drawable.dc_move_to_recyle_bin_icon;
					break;
				default:
					throw new ArgumentOutOfRangeException("resource for specified menuitem type not found");
			}
			return resId;
		}
	}
}
