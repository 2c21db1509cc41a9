// Stand-in for Android.OS, Android.Util and Android.Net: bundles, the build, the UI thread's handler, metrics, logging and URIs (see README).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Android.OS
{
	public enum BuildVersionCodes { JellyBeanMr2 = 18, Kitkat = 19, Lollipop = 21, M = 23 }

	public static class Build
	{
		public static class VERSION
		{
			/// <summary>
			/// Fixed at API 23 and release "6.0" in this stub; on a device both come from the
			/// running system.
			/// </summary>
			public static BuildVersionCodes SdkInt { get { return BuildVersionCodes.M; } }
			public static string Release { get { return "6.0"; } }
		}
	}

	public interface IBinder { }

	internal sealed class Binder : Java.Lang.Object, IBinder { }

	public class Bundle : Java.Lang.Object
	{
		/// <summary>
		/// Holds only strings in this stub; Android's Bundle also stores numbers, arrays,
		/// parcelables and nested bundles.
		/// </summary>
		readonly Dictionary<string, string> map = new Dictionary<string, string>();

		public Bundle() { }

		public Bundle(Bundle b) { foreach (var e in b.map) map[e.Key] = e.Value; }

		public void PutString(string key, string value) { map[key] = value; }
		public string GetString(string key) { return map.TryGetValue(key, out var v) ? v : null; }
	}

	public sealed class Looper : Java.Lang.Object
	{
		public static Looper MainLooper { get; } = new Looper();
	}

	/// <summary>Posts to the UI thread through the device host.</summary>
	public class Handler : Java.Lang.Object
	{
		public Handler() { }
		/// <summary>
		/// The looper is ignored in this stub: every post goes through the device host, unlike
		/// Android, which runs the action on that looper's thread.
		/// </summary>
		public Handler(Looper looper) { }

		public bool Post(Action action) { Android.App.DeviceHost.Current.Post(action); return true; }

		public bool PostDelayed(Action action, long delayMillis) { Android.App.DeviceHost.Current.PostDelayed(action, delayMillis); return true; }
	}
}

namespace Android.Util
{
	public class AndroidException : Java.Lang.Exception
	{
		public AndroidException() { }
		public AndroidException(string message) : base(message) { }
	}

	public enum DisplayMetricsDensity { Medium = 160, Xhigh = 320 }

	/// <summary>An xhdpi phone, 720 by 1280 pixels.</summary>
	public class DisplayMetrics : Java.Lang.Object
	{
		public const int DensityMedium = 160;
		public float Density { get; set; } = 2f;
		public DisplayMetricsDensity DensityDpi { get; set; } = DisplayMetricsDensity.Xhigh;
		public float ScaledDensity { get; set; } = 2f;
		public float Xdpi { get; set; } = 320f;
	}

	public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2, Pt = 3, In = 4, Mm = 5 }

	public static class TypedValue
	{
		public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics)
		{
			switch (unit)
			{
				case ComplexUnitType.Dip: return value * metrics.Density;
				case ComplexUnitType.Sp: return value * metrics.ScaledDensity;
				case ComplexUnitType.Pt: return value * metrics.Xdpi / 72f;
				case ComplexUnitType.In: return value * metrics.Xdpi;
				case ComplexUnitType.Mm: return value * metrics.Xdpi / 25.4f;
				default: return value;
			}
		}
	}

	public static class StateSet
	{
		public static readonly int[] WildCard = new int[0];
	}

	/// <summary>Writes to standard error as logcat lines.</summary>
	public static class Log
	{
		/// <summary>
		/// Always returns 0 in this stub; on Android these calls return the number of bytes
		/// written.
		/// </summary>
		static int Write(string level, string tag, string msg) { Console.Error.WriteLine(level + "/" + tag + ": " + msg); return 0; }
		public static int Debug(string tag, string msg) { return Write("D", tag, msg); }
		public static int Warn(string tag, string msg) { return Write("W", tag, msg); }
		public static int Error(string tag, string msg) { return Write("E", tag, msg); }
	}
}

namespace Android.Net
{
	/// <summary>A parsed URI: scheme:[//authority]path[?query][#fragment]; Query has no leading '?'.</summary>
	public class Uri : Java.Lang.Object
	{
		readonly string text;

		Uri(string text)
		{
			this.text = text;
			var rest = text;
			var i = rest.IndexOf(':');
			if (i > 0 && rest.Substring(0, i).All(c => char.IsLetterOrDigit(c) || c == '+' || c == '-' || c == '.'))
			{
				Scheme = rest.Substring(0, i);
				rest = rest.Substring(i + 1);
			}
			i = rest.IndexOf('#');
			if (i >= 0) { Fragment = rest.Substring(i + 1); rest = rest.Substring(0, i); }
			i = rest.IndexOf('?');
			if (i >= 0) { Query = rest.Substring(i + 1); rest = rest.Substring(0, i); }
			if (rest.StartsWith("//"))
			{
				rest = rest.Substring(2);
				i = rest.IndexOf('/');
				Authority = i < 0 ? rest : rest.Substring(0, i);
				rest = i < 0 ? "" : rest.Substring(i);
				Host = Authority.Split('@').Last().Split(':')[0];
			}
			Path = rest;
		}

		public static Uri Parse(string uriString) { return new Uri(uriString); }

		public static Uri WithAppendedPath(Uri baseUri, string pathSegment)
		{
			return new Uri(baseUri.text.TrimEnd('/') + "/" + System.Uri.EscapeDataString(pathSegment));
		}

		public string Scheme { get; private set; }
		public string Authority { get; private set; }
		public string Host { get; private set; }
		/// <summary>
		/// Path, Query, Fragment and the path segments stay percent-encoded in this stub, while
		/// Android's getters return them decoded.
		/// </summary>
		public string Path { get; private set; }
		public string Query { get; private set; }
		public string Fragment { get; private set; }

		public IList<string> PathSegments { get { return (Path ?? "").Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries); } }

		public string LastPathSegment { get { return PathSegments.LastOrDefault(); } }

		public override string ToString() { return text; }
		public override bool Equals(object o) { return o is Uri u && u.text == text; }
		public override int GetHashCode() { return text.GetHashCode(); }
	}
}
