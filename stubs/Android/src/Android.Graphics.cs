// Stands in for Android.Graphics and Android.Graphics.Drawables (Mono.Android): a colour and a
// drawable filled with one.
namespace Android.Graphics
{
	public struct Color
	{
		public Color(int r, int g, int b, int a)
		{
			R = (byte)r;
			G = (byte)g;
			B = (byte)b;
			A = (byte)a;
		}

		public byte R { get; }
		public byte G { get; }
		public byte B { get; }
		public byte A { get; }
	}
}

namespace Android.Graphics.Drawables
{
	public class Drawable
	{
	}

	public class ColorDrawable : Drawable
	{
		public ColorDrawable(Android.Graphics.Color color)
		{
			Color = color;
		}

		public Android.Graphics.Color Color { get; }
	}
}
