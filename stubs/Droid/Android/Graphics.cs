// Stand-in for Android.Graphics and its drawables: colours convert for real, bitmaps are blank, drawing does nothing (see README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Android.Content.Res;

namespace Android.Graphics
{
	public struct Color
	{
		readonly int argb;

		public Color(int argb) { this.argb = argb; }
		public Color(int r, int g, int b) : this(r, g, b, 255) { }
		public Color(int r, int g, int b, int a) { argb = (a & 255) << 24 | (r & 255) << 16 | (g & 255) << 8 | (b & 255); }

		public int ToArgb() { return argb; }

		public static implicit operator int(Color c) { return c.argb; }
		public static bool operator ==(Color a, Color b) { return a.argb == b.argb; }
		public static bool operator !=(Color a, Color b) { return a.argb != b.argb; }
		public override bool Equals(object o) { return o is Color c && c.argb == argb; }
		public override int GetHashCode() { return argb; }
		public override string ToString() { return "#" + ((uint)argb).ToString("X8"); }

		/// <summary>#RGB, #ARGB, #RRGGBB or #AARRGGBB.</summary>
		public static Color ParseColor(string colorString)
		{
			// Unlike Android, the '#' is optional, the three- and four-digit forms are expanded by
			// doubling each digit ("#F0A" becomes "FF00AA", then "FFFF00AA"), and colour names
			// such as "red" throw instead of resolving.
			var h = (colorString ?? "").Trim().TrimStart('#');
			if (h.Length == 3 || h.Length == 4) h = string.Concat(h.Select(c => new string(c, 2)));
			if (h.Length == 6) h = "FF" + h;
			if (h.Length != 8 || !uint.TryParse(h, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var v))
				throw new ArgumentException("Unknown color: " + colorString);
			return new Color((int)v);
		}

		public static Color Black { get { return new Color(0, 0, 0); } }
		public static Color White { get { return new Color(255, 255, 255); } }
		public static Color Red { get { return new Color(255, 0, 0); } }
		public static Color Blue { get { return new Color(0, 0, 255); } }
		public static Color Cyan { get { return new Color(0, 255, 255); } }
		public static Color LightGray { get { return new Color(211, 211, 211); } }
		public static Color Transparent { get { return new Color(0); } }
	}

	public class Bitmap : Java.Lang.Object
	{
		public sealed class Config : Java.Lang.Object
		{
			public static Config Argb8888 { get; } = new Config();
		}

		public int Width { get; private set; }
		public int Height { get; private set; }
		public bool IsRecycled { get; private set; }

		public static Bitmap CreateBitmap(int width, int height, Config config) { return new Bitmap { Width = width, Height = height }; }

		public void Recycle() { IsRecycled = true; }
	}

	public static class BitmapFactory
	{
		public class Options : Java.Lang.Object
		{
			public bool InScaled { get; set; }
			public int InSampleSize { get; set; }
		}

		/// <summary>
		/// The resource and options are never read; every call gives a blank 1x1 bitmap, where
		/// Android decodes the image.
		/// </summary>
		public static Bitmap DecodeResource(Resources res, int id, Options opts) { return Bitmap.CreateBitmap(1, 1, Bitmap.Config.Argb8888); }
	}

	public class Paint : Java.Lang.Object
	{
		public Color Color { get; set; }
		public bool AntiAlias { get; set; }
		/// <summary>
		/// The mode is returned but not kept, so later drawing is unaffected, where Android stores
		/// it on the paint.
		/// </summary>
		public Xfermode SetXfermode(Xfermode xfermode) { return xfermode; }
	}

	public class Xfermode : Java.Lang.Object { }

	public class PorterDuffXfermode : Xfermode
	{
		public PorterDuffXfermode(PorterDuff.Mode mode) { }
	}

	public static class PorterDuff
	{
		public enum Mode { SrcIn }
	}

	public class RectF : Java.Lang.Object
	{
		public RectF(float left, float top, float right, float bottom) { }
	}

	public class Rect : Java.Lang.Object
	{
		public Rect() { }
		public Rect(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
		public int Left { get; set; }
		public int Top { get; set; }
		public int Right { get; set; }
		public int Bottom { get; set; }
	}

	public class Canvas : Java.Lang.Object
	{
		public Canvas() { }
		public Canvas(Bitmap bitmap) { }
		public void DrawRoundRect(RectF rect, float rx, float ry, Paint paint) { }
		public void DrawBitmap(Bitmap bitmap, float left, float top, Paint paint) { }
	}

	public enum TypefaceStyle { Normal = 0, Bold = 1, Italic = 2, BoldItalic = 3 }

	/// <summary>A font by name; a missing asset file gives the default face.</summary>
	public class Typeface : Java.Lang.Object
	{
		public static Typeface Default { get; } = new Typeface();

		/// <summary>
		/// Neither the asset manager nor the path is read, so each call gives a new face with
		/// nothing of the font file that Android would load.
		/// </summary>
		public static Typeface CreateFromAsset(AssetManager mgr, string path) { return new Typeface(); }
	}
}

namespace Android.Content.Res
{
	public class ColorStateList : Java.Lang.Object
	{
		public ColorStateList(int color) { DefaultColor = color; }
		public int DefaultColor { get; private set; }
		public static ColorStateList ValueOf(Android.Graphics.Color color) { return new ColorStateList(color); }
	}
}

namespace Android.Graphics.Drawables
{
	public class Drawable : Java.Lang.Object
	{
		public abstract class ConstantState : Java.Lang.Object
		{
			public abstract Drawable NewDrawable();
		}

		sealed class Copy : ConstantState
		{
			readonly Drawable of;
			public Copy(Drawable of) { this.of = of; }
			public override Drawable NewDrawable() { return of.Clone(); }
		}

		protected virtual Drawable Clone() { return (Drawable)MemberwiseClone(); }

		public int Alpha { get; set; } = 255;

		public void SetAlpha(int alpha) { Alpha = alpha; }

		public virtual ConstantState GetConstantState() { return new Copy(this); }

		public virtual Drawable Mutate() { return this; }

		const string Ns = "{http://schemas.android.com/apk/res/android}";

		/// <summary>A drawable XML file: shape, animation-list, bitmap or color; anything else is a blank shape.</summary>
		internal static Drawable FromXml(XElement xml, Resources res)
		{
			switch (xml.Name.LocalName)
			{
				case "animation-list":
					var a = new AnimationDrawable { OneShot = (string)xml.Attribute(Ns + "oneshot") == "true" };
					foreach (var item in xml.Elements("item"))
						a.AddFrame(res.DrawableFrom((string)item.Attribute(Ns + "drawable")), (int?)item.Attribute(Ns + "duration") ?? 0);
					return a;
				case "bitmap":
					// Any bitmap element gives a blank 1x1 bitmap here; its source image is never
					// loaded.
					return new BitmapDrawable(Bitmap.CreateBitmap(1, 1, Bitmap.Config.Argb8888));
				case "color":
					return new ColorDrawable(Color.ParseColor(ResourceTable.Resolve((string)xml.Attribute(Ns + "color"))));
			}
			var g = new GradientDrawable();
			var solid = (string)xml.Element("solid")?.Attribute(Ns + "color");
			if (solid != null) g.SetColor(Color.ParseColor(ResourceTable.Resolve(solid)));
			var radius = (string)xml.Element("corners")?.Attribute(Ns + "radius");
			if (radius != null) g.SetCornerRadius(res.Dimension(radius));
			return g;
		}
	}

	public class ColorDrawable : Drawable
	{
		public ColorDrawable() { }
		public ColorDrawable(Color color) { Color = color; }
		public Color Color { get; set; }
	}

	public class BitmapDrawable : Drawable
	{
		public BitmapDrawable(Bitmap bitmap) { Bitmap = bitmap; }
		public Bitmap Bitmap { get; private set; }
	}

	public class GradientDrawable : Drawable
	{
		public ColorStateList Color { get; private set; }
		public float CornerRadius { get; private set; }
		public void SetColor(int argb) { Color = new ColorStateList(argb); }
		public void SetCornerRadius(float radius) { CornerRadius = radius; }
	}

	/// <summary>Keeps its states in order; the first that matches is the one drawn.</summary>
	public class StateListDrawable : Drawable
	{
		readonly List<KeyValuePair<int[], Drawable>> states = new List<KeyValuePair<int[], Drawable>>();
		public void AddState(int[] stateSet, Drawable drawable) { states.Add(new KeyValuePair<int[], Drawable>(stateSet, drawable)); }
		public int StateCount { get { return states.Count; } }
		public int[] GetStateSet(int index) { return states[index].Key; }
		public Drawable GetStateDrawable(int index) { return states[index].Value; }
	}

	/// <summary>Frames are kept; Start only marks it running.</summary>
	public class AnimationDrawable : Drawable
	{
		readonly List<Drawable> frames = new List<Drawable>();
		public bool OneShot { get; set; }
		public bool IsRunning { get; private set; }
		public void AddFrame(Drawable frame, int duration) { frames.Add(frame); }
		public void Start() { IsRunning = true; }
	}

	public class LayerDrawable : Drawable
	{
		/// <summary>
		/// The layers are dropped, so none of them can be read back, unlike Android's
		/// LayerDrawable.
		/// </summary>
		public LayerDrawable(Drawable[] layers) { }
	}

	public class TransitionDrawable : LayerDrawable
	{
		public TransitionDrawable(Drawable[] layers) : base(layers) { }
		public bool CrossFadeEnabled { get; set; }
		public void StartTransition(int durationMillis) { }
	}
}
