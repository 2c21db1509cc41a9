// Stand-in for the Java runtime as the Android bindings expose it: Java.Lang, Java.Util, Java.Text, Java.Interop (see README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.Runtime;

namespace Java.Lang
{
	/// <summary>
	/// Java runtime types backed by .NET: handles come from a counter, maps from a list, and
	/// memory, locale, currency and number formats from .NET, with no Java VM behind them.
	/// </summary>
	public interface ICharSequence { }

	public interface IRunnable { void Run(); }

	/// <summary>Base of every bound type. Handle is a number of its own that GetObject maps back to the object.</summary>
	public class Object : IDisposable, IJavaObject
	{
		static long next;
		static readonly Dictionary<IntPtr, WeakReference<Object>> peers = new Dictionary<IntPtr, WeakReference<Object>>();
		IntPtr handle;

		public Object() { }

		public Object(IntPtr handle, JniHandleOwnership transfer) { this.handle = handle; }

		public IntPtr Handle
		{
			get
			{
				lock (peers)
				{
					if (handle == IntPtr.Zero)
					{
						handle = new IntPtr(++next);
						peers[handle] = new WeakReference<Object>(this);
					}
				}
				return handle;
			}
		}

		public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class
		{
			Object o = null;
			lock (peers)
				if (peers.TryGetValue(handle, out var w)) w.TryGetTarget(out o);
			return o as T;
		}

		public void Dispose() { Dispose(true); }

		protected virtual void Dispose(bool disposing) { }

		public static implicit operator Object(int value) { return new Integer(value); }

		public static implicit operator Object(string value) { return value == null ? null : new String(value); }
	}

	public sealed class Integer : Object
	{
		readonly int value;
		public Integer(int value) { this.value = value; }
		public override bool Equals(object o) { return o is Integer i && i.value == value; }
		public override int GetHashCode() { return value; }
		public override string ToString() { return value.ToString(CultureInfo.InvariantCulture); }
	}

	public sealed class String : Object, ICharSequence
	{
		readonly string value;
		public String(string value) { this.value = value; }
		public override bool Equals(object o) { return o is String s && s.value == value; }
		public override int GetHashCode() { return value.GetHashCode(); }
		public override string ToString() { return value; }
	}

	public class Runnable : Object, IRunnable
	{
		readonly Action action;
		public Runnable(Action action) { this.action = action; }
		public virtual void Run() { action?.Invoke(); }
	}

	public class Throwable : System.Exception
	{
		public Throwable() { }
		public Throwable(string message) : base(message) { }
	}

	public class Exception : Throwable
	{
		public Exception() { }
		public Exception(string message) : base(message) { }
	}

	public class IllegalArgumentException : Exception
	{
		public IllegalArgumentException(string message) : base(message) { }
	}

	/// <summary>System properties; http.proxyHost/Port follow the device's proxy (HTTPS_PROXY or HTTP_PROXY).</summary>
	public static class JavaSystem
	{
		static readonly Dictionary<string, string> props = Load();

		static Dictionary<string, string> Load()
		{
			var p = new Dictionary<string, string>();
			var proxy = Environment.GetEnvironmentVariable("HTTPS_PROXY") ?? Environment.GetEnvironmentVariable("HTTP_PROXY");
			if (System.Uri.TryCreate(proxy ?? "", UriKind.Absolute, out var u))
			{
				p["http.proxyHost"] = u.Host;
				p["http.proxyPort"] = u.Port.ToString(CultureInfo.InvariantCulture);
			}
			return p;
		}

		public static string GetProperty(string key) { return props.TryGetValue(key, out var v) ? v : null; }
	}

	public sealed class Runtime : Object
	{
		/// <summary>
		/// Each call makes a new instance, and the figures come from the .NET garbage collector,
		/// unlike Java, where getRuntime returns one shared object that reports Java heap sizes.
		/// </summary>
		public static Runtime GetRuntime() { return new Runtime(); }
		public long TotalMemory() { return GC.GetTotalMemory(false); }
		public long MaxMemory() { return GC.GetGCMemoryInfo().TotalAvailableMemoryBytes; }
	}
}

namespace Java.Util
{
	/// <summary>The device's locale: the process culture when it names a country, else en-US.</summary>
	public sealed class Locale : Java.Lang.Object
	{
		internal readonly CultureInfo Culture;
		Locale(CultureInfo culture) { Culture = culture; }

		public static Locale Default
		{
			get
			{
				var c = CultureInfo.CurrentCulture;
				return new Locale(c.IsNeutralCulture || c.Name.IndexOf('-') < 0 ? new CultureInfo("en-US") : c);
			}
		}
	}

	/// <summary>An ISO 4217 currency; the symbol comes from a region that uses it.</summary>
	public sealed class Currency : Java.Lang.Object
	{
		static readonly Dictionary<string, string> symbols = CultureInfo.GetCultures(CultureTypes.SpecificCultures)
			.Select(c => { try { return new RegionInfo(c.Name); } catch (ArgumentException) { return null; } })
			.Where(r => r != null).GroupBy(r => r.ISOCurrencySymbol)
			.ToDictionary(g => g.Key, g => g.First().CurrencySymbol);

		Currency(string code) { CurrencyCode = code; }

		public string CurrencyCode { get; private set; }

		public string Symbol { get { return symbols.TryGetValue(CurrencyCode, out var s) ? s : CurrencyCode; } }

		public static Currency GetInstance(string currencyCode)
		{
			// A null code throws IllegalArgumentException here, where Java throws
			// NullPointerException, and each call returns a new instance rather than Java's single
			// instance per code.
			if (currencyCode == null || !symbols.ContainsKey(currencyCode))
				throw new Java.Lang.IllegalArgumentException("Unsupported ISO 4217 currency code: " + currencyCode);
			return new Currency(currencyCode);
		}

		public static Currency GetInstance(Locale locale) { return GetInstance(new RegionInfo(locale.Culture.Name).ISOCurrencySymbol); }
	}

	public class LinkedHashMap : Java.Lang.Object
	{
		readonly List<KeyValuePair<Java.Lang.Object, Java.Lang.Object>> entries = new List<KeyValuePair<Java.Lang.Object, Java.Lang.Object>>();

		public int Size() { return entries.Count; }

		public Java.Lang.Object Get(Java.Lang.Object key) { return entries.FirstOrDefault(e => Equals(e.Key, key)).Value; }

		public Java.Lang.Object Put(Java.Lang.Object key, Java.Lang.Object value)
		{
			var old = Get(key);
			// Putting a key that is already present moves it to the end, unlike Java's
			// insertion-ordered LinkedHashMap, which keeps the key in its first place.
			entries.RemoveAll(e => Equals(e.Key, key));
			entries.Add(new KeyValuePair<Java.Lang.Object, Java.Lang.Object>(key, value));
			return old;
		}
	}
}

namespace Java.Text
{
	/// <summary>Formats with the default locale's number format, in the currency that is set.</summary>
	public class NumberFormat : Java.Lang.Object
	{
		readonly CultureInfo culture = Java.Util.Locale.Default.Culture;

		public static NumberFormat CurrencyInstance { get { return new NumberFormat(); } }

		public Java.Util.Currency Currency { get; set; }

		public string Format(double value)
		{
			var nf = (NumberFormatInfo)culture.NumberFormat.Clone();
			if (Currency != null)
				nf.CurrencySymbol = Currency.Symbol;
			return value.ToString("C", nf);
		}
	}
}

namespace Java.Interop
{
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class ExportAttribute : Attribute
	{
		public ExportAttribute() { }
		public ExportAttribute(string name) { Name = name; }
		public string Name { get; private set; }
	}
}
