// Stand-in for Android's LayoutInflater and AttributeSet: builds the views an embedded layout names (see README).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Util;

namespace Android.Util
{
	/// <summary>A view's XML attributes: by index or by namespace URI (null for any) and local name.</summary>
	public interface IAttributeSet
	{
		int AttributeCount { get; }
		string GetAttributeName(int index);
		string GetAttributeNamespace(int index);
		string GetAttributeValue(int index);
		string GetAttributeValue(string namespaceURI, string name);
		int GetAttributeResourceValue(string namespaceURI, string attribute, int defaultValue);
	}

	internal sealed class XmlAttributeSet : Java.Lang.Object, IAttributeSet
	{
		readonly List<XAttribute> list;

		public XmlAttributeSet(XElement e) { list = e.Attributes().Where(a => !a.IsNamespaceDeclaration).ToList(); }

		public int AttributeCount { get { return list.Count; } }
		public string GetAttributeName(int index) { return list[index].Name.LocalName; }
		public string GetAttributeNamespace(int index) { return list[index].Name.NamespaceName; }
		public string GetAttributeValue(int index) { return list[index].Value; }

		public string GetAttributeValue(string namespaceURI, string name)
		{
			return list.FirstOrDefault(a => a.Name.LocalName == name && (namespaceURI == null || a.Name.NamespaceName == namespaceURI))?.Value;
		}

		public int GetAttributeResourceValue(string namespaceURI, string attribute, int defaultValue)
		{
			var r = ResourceTable.Ref(GetAttributeValue(namespaceURI, attribute));
			return r == null ? defaultValue : ResourceTable.Id(r[0], r[1], r[0] == "id");
		}
	}
}

namespace Android.Views
{
	/// <summary>
	/// Builds layouts: framework short names are Android.Widget/Views/Webkit types, android.support.* names
	/// the Android.Support.* stand-ins, other dotted names .NET types (a prefix like "Mvx." is looked up by
	/// the simple name), each made with (Context, IAttributeSet) unless the Factory makes it.
	/// </summary>
	public class LayoutInflater : Java.Lang.Object
	{
		public interface IFactory
		{
			View OnCreateView(string name, Context context, IAttributeSet attrs);
		}

		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

		protected LayoutInflater(Context context) { Context = context; }

		public static LayoutInflater From(Context context) { return new LayoutInflater(context); }

		public Context Context { get; private set; }

		public IFactory Factory { get; set; }

		public virtual LayoutInflater CloneInContext(Context newContext) { return new LayoutInflater(newContext) { Factory = Factory }; }

		public View Inflate(int resource, ViewGroup root) { return Inflate(resource, root, root != null); }

		public View Inflate(int resource, ViewGroup root, bool attachToRoot)
		{
			var n = Android.Content.Res.Resources.Entry(resource, "layout");
			var xml = ResourceTable.Xml(n[0], n[1]);
			if (xml == null) throw new Android.Content.Res.Resources.NotFoundException("Layout " + n[1]);
			var view = CreateFromTag(xml);
			ViewGroup.LayoutParams lp = null;
			if (root != null)
			{
				lp = root.GenerateLayoutParams(view.AttributeSet);
				if (!attachToRoot) view.LayoutParameters = lp;
			}
			InflateChildren(xml, view as ViewGroup);
			view.FinishInflate();
			if (root == null || !attachToRoot) return view;
			root.AddView(view, lp);
			return root;
		}

		void InflateChildren(XElement xml, ViewGroup parent)
		{
			if (parent == null) return;
			foreach (var e in xml.Elements())
			{
				var view = CreateFromTag(e);
				var lp = parent.GenerateLayoutParams(view.AttributeSet);
				InflateChildren(e, view as ViewGroup);
				view.FinishInflate();
				parent.AddView(view, lp);
			}
		}

		View CreateFromTag(XElement e)
		{
			// Every element is built as a view by its name, including merge, include and
			// requestFocus, which Android's inflater treats as special tags.
			var name = e.Name.LocalName == "view" ? (string)e.Attribute("class") : e.Name.LocalName;
			var attrs = new XmlAttributeSet(e);
			return Factory?.OnCreateView(name, Context, attrs) ?? CreateView(name, null, attrs);
		}

		/// <summary>Makes the view a tag names (prefix + name) with (Context, IAttributeSet).</summary>
		public View CreateView(string name, string prefix, IAttributeSet attrs)
		{
			try
			{
				return (View)Activator.CreateInstance(ViewType(prefix + name), Context, attrs);
			}
			catch (TargetInvocationException e)
			{
				// The constructor's own exception is rethrown with its stack kept, where Android
				// wraps a constructor failure in an InflateException.
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}

		internal static Type ViewType(string name)
		{
			lock (types)
			{
				if (types.TryGetValue(name, out var t)) return t;
				var names = name.Contains('.')
					? new[] { name, string.Join(".", name.Split('.').Select(s => char.ToUpperInvariant(s[0]) + s.Substring(1))) }
					: new[] { "Android.Widget." + name, "Android.Views." + name, "Android.Webkit." + name };
				for (var pass = 0; pass < 2 && t == null; pass++)
				{
					var asms = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).ToList();
					t = names.SelectMany(n => asms.Select(a => a.GetType(n))).FirstOrDefault(x => x != null)
						?? asms.SelectMany(Exported).FirstOrDefault(x => x.Name == name.Split('.').Last() && typeof(View).IsAssignableFrom(x));
					if (t == null && pass == 0)
						foreach (var r in asms.SelectMany(a => a.GetReferencedAssemblies()).ToList())
							try { AppDomain.CurrentDomain.Load(r); } catch (Exception) { }
				}
				if (t == null) throw new InflateException("Binary XML file: Error inflating class " + name);
				return types[name] = t;
			}
		}

		static IEnumerable<Type> Exported(Assembly a)
		{
			try { return a.GetExportedTypes(); } catch (Exception) { return new Type[0]; }
		}
	}
}
