/*
 * Pairs one pencil stroke path with the color it is drawn in.
 */
using global::Android.Graphics;

namespace MidaTo.Android
{
	public class PencilPathInfo
	{

		public Path Path { get; set; }

		public Color Color { get; set; }

		public PencilPathInfo()
		{
		}
	}
}
