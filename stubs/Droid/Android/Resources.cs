// Stand-in for Android's resources: Resources, AssetManager, TypedArray and the framework's R, read from the app's embedded Resources/, Assets/ and manifest (see README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;

namespace Android
{
	/// <summary>The framework ids the code names (values as on a device).</summary>
	public static class Resource
	{
		public static class Attribute { public const int StatePressed = 16842919; }
		public static class Color { public const int Black = 17170444; }
		public static class Id { public const int Tabs = 16908307; }
		public static class Style { public const int TextAppearanceSmall = 16973894; }
		public static class Interpolator { public const int FastOutSlowIn = 17563661; }
		public static class Animation { public const int DecelerateInterpolator = 17432582; }
	}
}

namespace Android.Content.Res
{
	/// <summary>
	/// Id to (type, name) from every loaded assembly's Resource class (the app's first), and the files that
	/// assemblies embed as Resources/..., Assets/... and AndroidManifest.xml (the app's win over libraries').
	/// </summary>
	internal static class ResourceTable
	{
		internal static readonly object Sync = new object();
		static Assembly[] loaded;
		static Assembly app;
		static List<Assembly> bearing = new List<Assembly>();
		static bool built;
		static int nextId = 0x7f990000;
		static Dictionary<int, string[]> names;
		static Dictionary<string, int> ids;
		static Dictionary<string, string> values;
		static Dictionary<string, KeyValuePair<Assembly, string>> files;

		static void Scan()
		{
			var asms = AppDomain.CurrentDomain.GetAssemblies();
			if (loaded != null && asms.Length == loaded.Length) return;
			loaded = asms;
			bearing = asms.Where(a => !a.IsDynamic && a.GetManifestResourceNames().Any(n => n == "AndroidManifest.xml" || n.StartsWith("Resources/") || n.StartsWith("Assets/"))).ToList();
			app = bearing.FirstOrDefault(a => a.GetManifestResourceNames().Contains("AndroidManifest.xml"));
			bearing = bearing.OrderBy(a => a == app ? 0 : 1).ToList();
			built = false;
		}

		internal static Assembly App { get { lock (Sync) { Scan(); return app; } } }

		internal static List<Assembly> Libraries() { lock (Sync) { Scan(); return bearing.ToList(); } }

		internal static Type ResourceClass(Assembly a)
		{
			Type[] types;
			try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
			return types.FirstOrDefault(t => t.Name == "Resource" && t.DeclaringType == null && t.GetNestedTypes().Length > 0);
		}

		static string TypeName(string nested)
		{
			switch (nested)
			{
				case "Attribute": return "attr";
				case "Dimension": return "dimen";
				case "Animation": return "anim";
				case "Boolean": return "bool";
				default: return nested.ToLowerInvariant();
			}
		}

		static string Norm(string name)
		{
			return name.StartsWith("android:") ? name.Replace("_", "").ToLowerInvariant() : name.Replace('.', '_');
		}

		static void Add(string type, string name, int id)
		{
			var key = type + "/" + Norm(name);
			if (!ids.ContainsKey(key)) ids[key] = id;
			if (!names.ContainsKey(id)) names[id] = new[] { type, Norm(name) };
		}

		static void Ensure()
		{
			Scan();
			if (built) return;
			Android.Runtime.ResourceIdManager.UpdateIdValues();
			names = new Dictionary<int, string[]>();
			ids = new Dictionary<string, int>();
			values = new Dictionary<string, string> { { "color/android:black", "#FF000000" }, { "color/android:white", "#FFFFFFFF" }, { "color/android:transparent", "#00000000" } };
			files = new Dictionary<string, KeyValuePair<Assembly, string>>(StringComparer.OrdinalIgnoreCase);
			foreach (var nested in typeof(Android.Resource).GetNestedTypes())
				foreach (var f in nested.GetFields())
					Add(TypeName(nested.Name), "android:" + f.Name, (int)f.GetValue(null));
			foreach (var a in bearing)
			{
				var rc = ResourceClass(a);
				if (rc == null) continue;
				foreach (var nested in rc.GetNestedTypes().Where(n => n.Name != "Styleable"))
					foreach (var f in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
						Add(TypeName(nested.Name), f.Name, (int)f.GetValue(null));
			}
			foreach (var a in Enumerable.Reverse(bearing))
				foreach (var n in a.GetManifestResourceNames().Where(n => n.StartsWith("Resources/")))
				{
					var parts = n.Split('/');
					if (parts.Length != 3) continue;
					var type = parts[1].Split('-')[0];
					if (type == "values")
						ReadValues(a, n);
					else
						files[type + "/" + Path.GetFileNameWithoutExtension(parts[2])] = new KeyValuePair<Assembly, string>(a, n);
				}
			built = true;
		}

		static void ReadValues(Assembly a, string resource)
		{
			using (var s = a.GetManifestResourceStream(resource))
				foreach (var e in XDocument.Load(s).Root.Elements())
				{
					var name = (string)e.Attribute("name");
					var tag = e.Name.LocalName;
					if (name == null || tag == "public" || tag == "declare-styleable" || tag == "attr") continue;
					if (tag == "item") tag = (string)e.Attribute("type") ?? tag;
					values[tag + "/" + Norm(name)] = tag == "style" ? (string)e.Attribute("parent") ?? "" : e.Value;
				}
		}

		/// <summary>The id of a resource by type and name; ids that no Resource class lists get fresh ones when create is set.</summary>
		internal static int Id(string type, string name, bool create = false)
		{
			lock (Sync)
			{
				Ensure();
				if (ids.TryGetValue(type + "/" + Norm(name), out var id)) return id;
				if (!create) return 0;
				Add(type, name, id = nextId++);
				return id;
			}
		}

		internal static string[] Name(int id)
		{
			lock (Sync)
			{
				Ensure();
				return names.TryGetValue(id, out var n) ? n : null;
			}
		}

		static readonly Regex reference = new Regex(@"^[@?]\+?(android:)?(?:(\w+)/)?([\w.]+)$");

		/// <summary>"@+id/x", "@string/x", "@android:color/x" as (type, name); null for a plain value.</summary>
		internal static string[] Ref(string raw)
		{
			var m = raw == null ? null : reference.Match(raw.Trim());
			if (m == null || !m.Success || !m.Groups[2].Success) return null;
			return new[] { m.Groups[2].Value, m.Groups[1].Value + m.Groups[3].Value };
		}

		/// <summary>A value from values/ by type and name, references followed.</summary>
		internal static string Value(string type, string name)
		{
			lock (Sync)
			{
				Ensure();
				return values.TryGetValue(type + "/" + Norm(name), out var v) ? Resolve(v) : null;
			}
		}

		/// <summary>A raw attribute or value with any reference to a value resource replaced by that value.</summary>
		internal static string Resolve(string raw)
		{
			var r = Ref(raw);
			if (r == null || r[0] == "id" || r[0] == "layout" || r[0] == "drawable" || r[0] == "style") return raw;
			return Value(r[0], r[1]) ?? raw;
		}

		internal static Stream File(string type, string name)
		{
			lock (Sync)
			{
				Ensure();
				return files.TryGetValue(type + "/" + Norm(name), out var f) ? f.Key.GetManifestResourceStream(f.Value) : null;
			}
		}

		internal static XElement Xml(string type, string name)
		{
			using (var s = File(type, name))
				return s == null ? null : XDocument.Load(s).Root;
		}

		internal static XElement Manifest
		{
			get
			{
				var a = App;
				if (a == null) return null;
				using (var s = a.GetManifestResourceStream("AndroidManifest.xml"))
					return XDocument.Load(s).Root;
			}
		}

		internal static Stream Asset(string path)
		{
			foreach (var a in Libraries())
			{
				var s = a.GetManifestResourceStream("Assets/" + path.TrimStart('/'));
				if (s != null) return s;
			}
			return null;
		}

		internal static string[] AssetList(string path)
		{
			var prefix = "Assets/" + (path.Trim('/').Length > 0 ? path.Trim('/') + "/" : "");
			return Libraries().SelectMany(a => a.GetManifestResourceNames()).Where(n => n.StartsWith(prefix))
				.Select(n => n.Substring(prefix.Length).Split('/')[0]).Distinct().ToArray();
		}
	}

	public sealed class Configuration : Java.Lang.Object { }

	/// <summary>The app's resources; values and files as ResourceTable finds them.</summary>
	public class Resources : Java.Lang.Object
	{
		internal static readonly Resources Instance = new Resources();

		internal Resources() { }

		public sealed class Theme : Java.Lang.Object { }

		public class NotFoundException : AndroidException
		{
			public NotFoundException(string message) : base(message) { }
		}

		public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();

		internal static string[] Entry(int id, string type = null)
		{
			var n = ResourceTable.Name(id);
			if (n == null || (type != null && n[0] != type))
				throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
			return n;
		}

		string ValueOf(int id, string type)
		{
			var n = Entry(id, type);
			var v = ResourceTable.Value(n[0], n[1]);
			if (v == null) throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
			return v;
		}

		public string GetString(int id) { return Unescape(ValueOf(id, "string")); }

		internal static string Unescape(string s)
		{
			s = s.Trim();
			if (s.Length > 1 && s[0] == '"' && s[s.Length - 1] == '"') s = s.Substring(1, s.Length - 2);
			return s.Replace("\\'", "'").Replace("\\\"", "\"").Replace("\\n", "\n");
		}

		public Color GetColor(int id) { return Color.ParseColor(ValueOf(id, "color")); }

		public float GetDimension(int id) { return Dimension(ValueOf(id, "dimen")); }

		/// <summary>
		/// Rounds by adding 0.5 and truncating, so 0.3 px gives 0 and -1.5 px gives -1. Android
		/// rounds away from zero and turns any nonzero size under one pixel into 1 or -1, so 0.3
		/// gives 1 and -1.5 gives -2.
		/// </summary>
		public int GetDimensionPixelSize(int id) { return (int)(GetDimension(id) + 0.5f); }

		static readonly Regex dimension = new Regex(@"^\s*(-?[\d.]+)\s*(dp|dip|sp|px|pt|in|mm)?\s*$");

		internal float Dimension(string raw)
		{
			var m = dimension.Match(ResourceTable.Resolve(raw) ?? "");
			if (!m.Success) throw new NotFoundException("Not a dimension: " + raw);
			var unit = ComplexUnitType.Px;
			switch (m.Groups[2].Value)
			{
				case "dp": case "dip": unit = ComplexUnitType.Dip; break;
				case "sp": unit = ComplexUnitType.Sp; break;
				case "pt": unit = ComplexUnitType.Pt; break;
				case "in": unit = ComplexUnitType.In; break;
				case "mm": unit = ComplexUnitType.Mm; break;
			}
			return TypedValue.ApplyDimension(unit, float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), DisplayMetrics);
		}

		public Drawable GetDrawable(int id)
		{
			var n = Entry(id);
			if (n[0] == "color") return new ColorDrawable(GetColor(id));
			var xml = ResourceTable.Xml(n[0], n[1]);
			if (xml != null) return Drawable.FromXml(xml, this);
			using (var s = ResourceTable.File(n[0], n[1]))
				if (s != null) return new BitmapDrawable(Bitmap.CreateBitmap(1, 1, Bitmap.Config.Argb8888));
			throw new NotFoundException("Drawable ID #0x" + id.ToString("x"));
		}

		/// <summary>
		/// The theme is ignored in this stub; Android applies it to theme attributes in the
		/// drawable.
		/// </summary>
		public Drawable GetDrawable(int id, Theme theme) { return GetDrawable(id); }

		/// <summary>A background or src attribute: a drawable or colour reference, or a colour.</summary>
		internal Drawable DrawableFrom(string raw)
		{
			var r = ResourceTable.Ref(raw);
			if (r == null) return new ColorDrawable(Color.ParseColor(raw));
			var id = ResourceTable.Id(r[0], r[1]);
			return r[0] == "color" && id == 0 ? new ColorDrawable(Color.ParseColor(ResourceTable.Resolve(raw))) : GetDrawable(id);
		}

		public string GetResourceEntryName(int id) { return Entry(id)[1]; }

		/// <summary>The app's resources by name; framework ones (package "android") are not there and give 0.</summary>
		public int GetIdentifier(string name, string defType, string defPackage)
		{
			// Only plain entry names are looked up in this stub; Android also accepts a full
			// "package:type/entry" name.
			return defPackage == "android" ? 0 : ResourceTable.Id(defType, name);
		}
	}

	/// <summary>Reads the app's Assets/ as an APK's assets.</summary>
	public class AssetManager : Java.Lang.Object
	{
		internal AssetManager() { }

		public Stream Open(string fileName)
		{
			var s = ResourceTable.Asset(fileName);
			if (s == null) throw new FileNotFoundException(fileName);
			return s;
		}

		public string[] List(string path) { return ResourceTable.AssetList(path); }
	}

	/// <summary>The attributes of a set in the order of a styleable's attribute ids.</summary>
	public class TypedArray : Java.Lang.Object
	{
		readonly Resources resources;
		readonly string[] raw;

		/// <summary>
		/// Only attributes written on the set itself are read in this stub, matched by entry name;
		/// Android's obtainStyledAttributes also fills values from the default style and the theme.
		/// </summary>
		internal TypedArray(Resources resources, IAttributeSet set, int[] attrs)
		{
			this.resources = resources;
			raw = attrs.Select(a =>
			{
				var n = ResourceTable.Name(a);
				return n == null || set == null ? null : set.GetAttributeValue(null, n[1]);
			}).ToArray();
		}

		string At(int index) { return index >= 0 && index < raw.Length ? raw[index] : null; }

		string Value(int index) { return ResourceTable.Resolve(At(index)); }

		public bool HasValue(int index) { return At(index) != null; }

		public float GetDimension(int index, float defValue) { return HasValue(index) ? resources.Dimension(At(index)) : defValue; }

		public int GetDimensionPixelSize(int index, int defValue) { return HasValue(index) ? (int)(resources.Dimension(At(index)) + 0.5f) : defValue; }

		public Color GetColor(int index, int defValue) { return HasValue(index) ? Color.ParseColor(Value(index)) : new Color(defValue); }

		public string GetText(int index) { return HasValue(index) ? Resources.Unescape(Value(index)) : null; }

		public int GetResourceId(int index, int defValue)
		{
			var r = ResourceTable.Ref(At(index));
			return r == null ? defValue : ResourceTable.Id(r[0], r[1]);
		}

		/// <summary>
		/// Does nothing in this stub, so the array stays usable afterwards; Android returns it to a
		/// pool and throws if it is recycled twice.
		/// </summary>
		public void Recycle() { }
	}
}
