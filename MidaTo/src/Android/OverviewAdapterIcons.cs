/*
 * Renders SVG drawables into bitmaps at fixed dp sizes and caches each one in a static field. Each
 * property builds its bitmap on first read and returns the same instance afterwards. Initialize
 * renders all of them up front, replacing any already cached. Pairs such as CommentsNormal and
 * CommentsDisable share a drawable and size and differ only in that the first passes a
 * colour-mapping string to SvgColorMapperFactory.
 */
using global::Android.App;
using global::Android.Graphics;
using XamSvg;
using XamSvg.Shared.Cross;

namespace MidaTo.Android
{
	public static class OverviewAdapterIcons
	{
		/// <summary>
		/// Each field stays null until its getter or Initialize fills it. After that, every caller
		/// gets the same Bitmap instance.
		/// </summary>
		static Bitmap arrowUp;
		private static Bitmap arrowDown;
		static Bitmap commentsNormal;
		static Bitmap commentsDisable;
		static Bitmap notesNormal;
		static Bitmap notesDisable;
		static Bitmap lockNormal;
		static Bitmap lockDisable;
		static Bitmap crossAddEmpty;
		static Bitmap trashbin;
		static Bitmap lockBig;

		static public Bitmap ArrowUp
		{
			get
			{
				if (arrowUp == null)
				{
					// Sizes are given in dp and converted to pixels in Load. Here the arrow is 8
					// by 4 dp.
					arrowUp = Load(Resource.Drawable.arrow_up, 8, 4);
				}

				return arrowUp;
			}
		}

		public static Bitmap ArrowDown
		{
			get
			{
				if (arrowDown == null)
				{
					arrowDown = Load(Resource.Drawable.arrow_down, 8, 4);
				}

				return arrowDown;
			}
		}

		static public Bitmap CommentsNormal
		{
			get
			{
				if (commentsNormal == null)
				{
					// Applying the colour mapper to the same ic_comments drawable and size is what
					// sets this bitmap apart from CommentsDisable.
					commentsNormal = Load(Resource.Drawable.ic_comments, 12, 17, SvgColorMapperFactory.FromString("FFCFCFCF=FFFF0000"));
				}

				return commentsNormal;
			}
		}

		static public Bitmap CommentsDisable
		{
			get
			{
				if (commentsDisable == null)
				{
					commentsDisable = Load(Resource.Drawable.ic_comments, 12, 17);
				}

				return commentsDisable;
			}
		}

		static public Bitmap NotesNormal
		{
			get
			{
				if (notesNormal == null)
				{
					notesNormal = Load(Resource.Drawable.ic_category, 12, 16, SvgColorMapperFactory.FromString("FFCFCFCF=FFFF0000"));
				}

				return notesNormal;
			}
		}

		static public Bitmap NotesDisable
		{
			get
			{
				if (notesDisable == null)
				{
					notesDisable = Load(Resource.Drawable.ic_category, 12, 16);
				}

				return notesDisable;
			}
		}

		static public Bitmap LockNormal
		{
			get
			{
				if (lockNormal == null)
				{
					// The lock drawable serves three bitmaps, LockNormal, LockDisable and LockBig,
					// which differ only in size and colour mapping.
					lockNormal = Load(Resource.Drawable.@lock, 12, 16, SvgColorMapperFactory.FromString("cfcfcf=363636"));
				}

				return lockNormal;
			}
		}

		static public Bitmap LockDisable
		{
			get
			{
				if (lockDisable == null)
				{
					lockDisable = Load(Resource.Drawable.@lock, 12, 16);
				}

				return lockDisable;
			}
		}

		static public Bitmap CrossAddEmpty
		{
			get
			{
				if (crossAddEmpty == null)
				{
					crossAddEmpty = Load(Resource.Drawable.cross_add_empty, 8, 8);
				}

				return crossAddEmpty;
			}
		}

		static public Bitmap Trashbin
		{
			get
			{
				if (trashbin == null)
				{
					trashbin = Load(Resource.Drawable.trashbin, 16, 25);
				}

				return trashbin;
			}
		}

		static public Bitmap LockBig
		{
			get
			{
				if (lockBig == null)
				{
					// This is the same lock drawable at a larger 19 by 25 dp, with its own colour
					// mapping.
					lockBig = Load(Resource.Drawable.@lock, 19, 25, SvgColorMapperFactory.FromString("cfcfcf=FFDC59"));
				}

				return lockBig;
			}
		}

		private static Bitmap Load(int id, int width, int height, ISvgColorMapper colorMapper = null)
		{
			var resources = Application.Context.Resources;
			// Uses the application context's resources, so icons can be loaded without an
			// Activity. Width and height are converted with ValueConverterManager.DpToPx before
			// rendering, and a null mapper renders the SVG's own colours.
			return SvgFactory.GetBitmap(resources, id, ValueConverterManager.DpToPx(width), ValueConverterManager.DpToPx(height), colorMapper);
		}

		/// <summary>
		/// Renders every icon eagerly, overwriting any cached bitmap, so later property reads hit
		/// the cache.
		/// </summary>
		public static void Initialize()
		{
			var resources = Application.Context.Resources;

			arrowUp = Load(Resource.Drawable.arrow_up, 8, 4);
			arrowDown = Load(Resource.Drawable.arrow_down, 8, 4);
			commentsNormal = Load(Resource.Drawable.ic_comments, 12, 17, SvgColorMapperFactory.FromString("FFCFCFCF=FFFF0000"));
			commentsDisable = Load(Resource.Drawable.ic_comments, 12, 17);
			notesNormal = Load(Resource.Drawable.ic_category, 12, 16, SvgColorMapperFactory.FromString("cfcfcf=ff0000"));
			notesDisable = Load(Resource.Drawable.ic_category, 12, 16);
			lockNormal = Load(Resource.Drawable.@lock, 12, 16, SvgColorMapperFactory.FromString("cfcfcf=363636"));
			lockDisable = Load(Resource.Drawable.@lock, 12, 16);
			crossAddEmpty = Load(Resource.Drawable.cross_add_empty, 8, 8);
			trashbin = Load(Resource.Drawable.trashbin, 16, 25);
			lockBig = Load(Resource.Drawable.@lock, 19, 25, SvgColorMapperFactory.FromString("cfcfcf=FFDC59"));
		}

		static CxColor Mapper(CxColor arg)
		{
			return new CxColor(1, 255, 0, 0);
			
		}
	}
}
