// Stand-in for Android.Content and Android.Content.PM: contexts, intents, content providers by authority, the package manager (see README).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.Database;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Uri = Android.Net.Uri;

namespace Android.Content
{
	public enum DialogButtonType { Positive = -1, Negative = -2, Neutral = -3 }

	public class DialogClickEventArgs : EventArgs
	{
		public DialogClickEventArgs(int which) { Which = which; }
		public int Which { get; private set; }
	}

	[Flags]
	public enum ActivityFlags { ClearTask = 32768, ClearTop = 67108864, NewTask = 268435456, SingleTop = 536870912 }

	public class ActivityNotFoundException : AndroidException
	{
		public ActivityNotFoundException(string message) : base(message) { }
	}

	public abstract class Context : Java.Lang.Object
	{
		public const string InputMethodService = "input_method";
		public const string LayoutInflaterService = "layout_inflater";

		static readonly AssetManager assets = new AssetManager();
		static readonly Resources.Theme theme = new Resources.Theme();

		/// <summary>The app's data folder (TALSALOR_DATA, default talsalor-data in the temp folder).</summary>
		internal static string DataDir
		{
			get { return Environment.GetEnvironmentVariable("TALSALOR_DATA") ?? Path.Combine(Path.GetTempPath(), "talsalor-data"); }
		}

		public virtual Resources Resources { get { return Resources.Instance; } }
		public virtual Resources.Theme Theme { get { return theme; } }
		public virtual AssetManager Assets { get { return assets; } }
		public virtual Context ApplicationContext { get { return Application.Context; } }
		public virtual ContentResolver ContentResolver { get { return ContentResolver.Instance; } }
		public virtual PackageManager PackageManager { get { return PackageManager.Instance; } }
		public virtual string PackageName { get { return PackageManager.AppPackage; } }

		public string GetString(int resId) { return Resources.GetString(resId); }

		public virtual Java.Lang.Object GetSystemService(string name)
		{
			switch (name)
			{
				case InputMethodService: return InputMethodManager.Instance;
				case LayoutInflaterService: return LayoutInflater.From(this);
				// Only the input method and layout inflater names are recognized here; every other
				// name gives null, including services that Android itself provides.
				default: return null;
			}
		}

		public TypedArray ObtainStyledAttributes(IAttributeSet set, int[] attrs) { return new TypedArray(Resources, set, attrs); }

		public virtual void StartActivity(Intent intent) { DeviceHost.Current.StartActivity(this, intent); }

		public void StartActivity(Type type) { StartActivity(new Intent(this, type)); }
	}

	public class Intent : Java.Lang.Object
	{
		public const string ActionMain = "android.intent.action.MAIN";
		public const string ActionView = "android.intent.action.VIEW";
		public const string CategoryDefault = "android.intent.category.DEFAULT";
		public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
		public const string CategoryLauncher = "android.intent.category.LAUNCHER";

		Android.OS.Bundle extras;

		public Intent() { }
		public Intent(string action) { Action = action; }
		public Intent(string action, Uri uri) { Action = action; Data = uri; }
		/// <summary>
		/// The context is ignored and only the type is kept, with no package, unlike Android, where
		/// the component takes its package from the context.
		/// </summary>
		public Intent(Context packageContext, Type type) { ComponentType = type; }

		/// <summary>The activity class the intent names (null for an implicit intent).</summary>
		public Type ComponentType { get; set; }
		public string Action { get; set; }
		public Uri Data { get; set; }
		public ActivityFlags Flags { get; set; }

		public Intent SetData(Uri data) { Data = data; return this; }
		public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
		public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }

		Android.OS.Bundle Bag { get { return extras ?? (extras = new Android.OS.Bundle()); } }
		public Intent PutExtra(string name, string value) { Bag.PutString(name, value); return this; }
		public string GetStringExtra(string name) { return extras?.GetString(name); }

		public override string ToString() { return "Intent { " + string.Join(" ", new[] { Action, Data?.ToString(), ComponentType?.FullName }.Where(s => s != null)) + " }"; }
	}

	public sealed class ContentValues : Java.Lang.Object
	{
		internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();

		public ContentValues() { }
		public ContentValues(ContentValues from) { foreach (var e in from.Values) Values[e.Key] = e.Value; }

		public void Put(string key, string value) { Values[key] = value; }
		public void Put(string key, int value) { Values[key] = value; }
		public void Put(string key, long value) { Values[key] = value; }
		public bool ContainsKey(string key) { return Values.ContainsKey(key); }
		public int Size() { return Values.Count; }
		public void Clear() { Values.Clear(); }
	}

	public static class ContentUris
	{
		public static Uri WithAppendedId(Uri contentUri, long id) { return Uri.Parse(contentUri.ToString().TrimEnd('/') + "/" + id); }
	}

	/// <summary>Paths of an authority with '#' for a number and '*' for any segment.</summary>
	public class UriMatcher : Java.Lang.Object
	{
		public const int NoMatch = -1;
		readonly int noMatch;
		readonly List<Tuple<string, string[], int>> entries = new List<Tuple<string, string[], int>>();

		public UriMatcher(int code) { noMatch = code; }

		public void AddURI(string authority, string path, int code) { entries.Add(Tuple.Create(authority, (path ?? "").Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries), code)); }

		public int Match(Uri uri)
		{
			var segs = uri.PathSegments;
			foreach (var e in entries)
				if (e.Item1 == uri.Authority && e.Item2.Length == segs.Count
					&& e.Item2.Zip(segs, (p, s) => p == "*" || s == p || (p == "#" && s.All(char.IsDigit))).All(x => x))
					return e.Item3;
			return noMatch;
		}
	}

	public abstract class ContentProvider : Java.Lang.Object
	{
		public Context Context { get; internal set; }

		public abstract bool OnCreate();
		public abstract ICursor Query(Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder);
		public abstract Uri Insert(Uri uri, ContentValues values);
		public abstract int Delete(Uri uri, string selection, string[] selectionArgs);
		public abstract int Update(Uri uri, ContentValues values, string selection, string[] selectionArgs);
		public abstract string GetType(Uri uri);
	}

	/// <summary>Routes each call to the provider of the URI's authority, made from the app's manifest on first use.</summary>
	public class ContentResolver : Java.Lang.Object
	{
		internal static readonly ContentResolver Instance = new ContentResolver();
		readonly Dictionary<string, ContentProvider> providers = new Dictionary<string, ContentProvider>();

		ContentProvider Provider(Uri uri)
		{
			lock (providers)
			{
				if (uri.Authority == null) return null;
				if (providers.TryGetValue(uri.Authority, out var p)) return p;
				var ns = (System.Xml.Linq.XNamespace)View.AndroidNs;
				var entry = ResourceTable.Manifest?.Descendants("provider")
					.FirstOrDefault(e => ((string)e.Attribute(ns + "authorities") ?? "").Split(';').Contains(uri.Authority));
				var name = (string)entry?.Attribute(ns + "name");
				var type = name == null ? null : AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null);
				if (type == null) return null;
				// The provider is made, and its OnCreate run, on the first call for its authority
				// rather than at app start as on Android; the result of OnCreate is ignored.
				p = (ContentProvider)Activator.CreateInstance(type, true);
				p.Context = Application.Context;
				p.OnCreate();
				return providers[uri.Authority] = p;
			}
		}

		ContentProvider Known(Uri uri) { return Provider(uri) ?? throw new Java.Lang.IllegalArgumentException("Unknown URL " + uri); }

		public ICursor Query(Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
		{
			return Provider(uri)?.Query(uri, projection, selection, selectionArgs, sortOrder);
		}

		public Uri Insert(Uri url, ContentValues values) { return Known(url).Insert(url, values); }

		public int Delete(Uri url, string where, string[] selectionArgs) { return Known(url).Delete(url, where, selectionArgs); }

		public int Update(Uri uri, ContentValues values, string where, string[] selectionArgs) { return Known(uri).Update(uri, values, where, selectionArgs); }

		public string GetType(Uri url) { return Provider(url)?.GetType(url); }

		/// <summary>
		/// This does nothing here, while Android passes the change to the observers registered for
		/// the URI.
		/// </summary>
		public void NotifyChange(Uri uri, ContentObserver observer) { }
	}
}

namespace Android.Content.PM
{
	[Flags]
	public enum ConfigChanges { KeyboardHidden = 32, Orientation = 128, ScreenSize = 1024 }

	public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1 }

	[Flags]
	public enum PackageInfoFlags { Activities = 1 }

	public class PackageInfo : Java.Lang.Object
	{
		public string PackageName { get; internal set; }
		public string VersionName { get; internal set; }
		public int VersionCode { get; internal set; }
	}

	/// <summary>Knows the app (from its manifest) and the packages the device host lists as installed.</summary>
	public class PackageManager : Java.Lang.Object
	{
		internal static readonly PackageManager Instance = new PackageManager();

		public class NameNotFoundException : AndroidException
		{
			public NameNotFoundException(string name) : base(name) { }
		}

		static System.Xml.Linq.XElement Manifest { get { return ResourceTable.Manifest; } }

		internal static string AppPackage { get { return (string)Manifest?.Attribute("package"); } }

		public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
		{
			var ns = (System.Xml.Linq.XNamespace)View.AndroidNs;
			if (packageName == AppPackage)
				return new PackageInfo { PackageName = packageName, VersionName = (string)Manifest.Attribute(ns + "versionName"), VersionCode = (int?)Manifest.Attribute(ns + "versionCode") ?? 0 };
			if (!DeviceHost.Current.InstalledPackages.Contains(packageName)) throw new NameNotFoundException(packageName);
			// Any other installed package reports a fixed version name "1.0" and code 1 here,
			// where Android gives that package's own values.
			return new PackageInfo { PackageName = packageName, VersionName = "1.0", VersionCode = 1 };
		}
	}
}
