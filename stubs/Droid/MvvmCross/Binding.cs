// Stand-in for MvvmCross 3's Android layer: the binding engine (contexts, bindings both ways, fluent sets, target factories, converters by name) (see README).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Input;
using Android.Views;
using Android.Widget;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Converters;
using Cirrious.CrossCore.Core;
using Cirrious.MvvmCross.Binding.Binders;
using Cirrious.MvvmCross.Binding.Bindings;
using Cirrious.MvvmCross.Binding.Bindings.Target;
using Cirrious.MvvmCross.Binding.Bindings.Target.Construction;

namespace Cirrious.MvvmCross.Binding
{
	/// <summary>
	/// Binding engine modelled on MvvmCross: Parse or the fluent set yields descriptions,
	/// MvxBindingContext.Bind turns each into an MvxBinding over a target from
	/// MvxTargetBindingFactoryRegistry.Create, and setting DataContext re-reads every source path;
	/// values pass through an optional converter and Coerce, and update failures are logged as
	/// warnings rather than thrown.
	/// </summary>
	public enum MvxBindingMode { Default, TwoWay, OneWay }

	/// <summary>What one binding joins: a target property (null for the view's default), a source path, conversion and mode.</summary>
	public class MvxBindingDescription
	{
		public string TargetName { get; set; }
		public string SourcePath { get; set; }
		public IMvxValueConverter Converter { get; set; }
		public string ConverterName { get; set; }
		public object ConverterParameter { get; set; }
		public MvxBindingMode Mode { get; set; }

		/// <summary>Parses an MvxBind text: "Text Email; Click SignInCommand", "Text Date, Converter=ShortDate".</summary>
		public static List<MvxBindingDescription> Parse(string text)
		{
			var list = new List<MvxBindingDescription>();
			foreach (var clause in text.Split(';').Select(c => c.Trim()).Where(c => c.Length > 0))
			{
				var sp = clause.IndexOfAny(new[] { ' ', '\t', '\n' });
				var parts = (sp < 0 ? "" : clause.Substring(sp + 1)).Split(',');
				var d = new MvxBindingDescription { TargetName = sp < 0 ? clause : clause.Substring(0, sp), SourcePath = parts[0].Trim() };
				foreach (var kv in parts.Skip(1).Select(p => p.Split(new[] { '=' }, 2)).Where(kv => kv.Length == 2))
				{
					var v = kv[1].Trim().Trim('\'', '"');
					// Keys other than Converter, ConverterParameter and Mode, such as
					// FallbackValue, are silently ignored here, and a comma inside a quoted
					// parameter still splits the clause, where MvvmCross's parser handles both.
					switch (kv[0].Trim())
					{
						case "Converter": d.ConverterName = v; break;
						case "ConverterParameter": d.ConverterParameter = v; break;
						// Only Default, TwoWay and OneWay exist in this enum, so Mode=OneTime or
						// OneWayToSource, which MvvmCross accepts, makes Enum.Parse throw.
						case "Mode": d.Mode = (MvxBindingMode)Enum.Parse(typeof(MvxBindingMode), v); break;
					}
				}
				list.Add(d);
			}
			return list;
		}
	}

	internal static class MvxBindingTools
	{
		/// <summary>The most derived public instance property of that name (one hidden with new wins).</summary>
		public static PropertyInfo Property(Type type, string name)
		{
			for (var t = type; t != null; t = t.BaseType)
			{
				var p = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
				if (p != null) return p;
			}
			return null;
		}

		public static string PathOf(LambdaExpression e)
		{
			var names = new List<string>();
			var x = e.Body;
			while (true)
			{
				while (x is UnaryExpression u) x = u.Operand;
				if (!(x is MemberExpression m)) break;
				names.Insert(0, m.Member.Name);
				x = m.Expression;
			}
			return string.Join(".", names);
		}

		public static void OnMainThread(Action action)
		{
			if (Mvx.CanResolve<IMvxMainThreadDispatcher>()) Mvx.Resolve<IMvxMainThreadDispatcher>().RequestMainThreadAction(action);
			else action();
		}

		public static void Warn(string message) { Android.Util.Log.Warn("MvxBind", message); }

		/// <summary>A value made fit for a property of the given type: bool to ViewStates, anything to string, numbers and enums parsed.</summary>
		public static object Coerce(object value, Type type)
		{
			if (type == typeof(object) || type.IsInstanceOfType(value)) return value;
			var nullable = Nullable.GetUnderlyingType(type);
			if (value == null || (value is string s0 && s0.Length == 0 && type != typeof(string)))
				return type.IsValueType && nullable == null ? Activator.CreateInstance(type) : null;
			type = nullable ?? type;
			if (type == typeof(string)) return Convert.ToString(value, CultureInfo.CurrentCulture);
			if (type == typeof(ViewStates) && value is bool b) return b ? ViewStates.Visible : ViewStates.Gone;
			if (type.IsEnum) return value is string s ? Enum.Parse(type, s) : Enum.ToObject(type, value);
			return Convert.ChangeType(value, type, CultureInfo.CurrentCulture);
		}
	}
}

namespace Cirrious.MvvmCross.Binding.Bindings.Target
{
	/// <summary>Sets a value on a target and tells when the target's own value changes (for two-way bindings).</summary>
	public abstract class MvxTargetBinding : IDisposable
	{
		protected MvxTargetBinding(object target) { Target = target; }

		public object Target { get; private set; }
		public virtual Type TargetType { get { return typeof(object); } }
		public event Action<object> ValueChanged;

		protected void FireValueChanged(object value) { ValueChanged?.Invoke(value); }

		public abstract void SetValue(object value);

		public virtual void Dispose() { }
	}

	/// <summary>A target property by reflection; two-way when the target has a PropertyChanged or PropertyChange event.</summary>
	public class MvxPropertyInfoTargetBinding : MvxTargetBinding
	{
		readonly EventInfo changed;
		readonly Delegate handler;

		public MvxPropertyInfoTargetBinding(object target, PropertyInfo targetPropertyInfo) : base(target)
		{
			TargetPropertyInfo = targetPropertyInfo;
			var name = targetPropertyInfo.Name;
			changed = target.GetType().GetEvent(name + "Changed") ?? target.GetType().GetEvent(name + "Change");
			if (changed == null) return;
			handler = Delegate.CreateDelegate(changed.EventHandlerType, this, typeof(MvxPropertyInfoTargetBinding).GetMethod(nameof(OnTargetChanged), BindingFlags.NonPublic | BindingFlags.Instance));
			changed.AddEventHandler(target, handler);
		}

		public PropertyInfo TargetPropertyInfo { get; private set; }
		public override Type TargetType { get { return TargetPropertyInfo.PropertyType; } }

		void OnTargetChanged(object sender, EventArgs e) { FireValueChanged(TargetPropertyInfo.GetValue(Target)); }

		public override void SetValue(object value) { SetValueImpl(Target, value); }

		protected virtual void SetValueImpl(object target, object value)
		{
			if (TargetPropertyInfo.CanWrite) TargetPropertyInfo.SetValue(target, MvxBindingTools.Coerce(value, TargetPropertyInfo.PropertyType));
		}

		public override void Dispose() { changed?.RemoveEventHandler(Target, handler); }
	}

	/// <summary>Base of the app's own property bindings, registered with RegisterPropertyInfoBindingFactory.</summary>
	public class MvxPropertyInfoTargetBinding<TView> : MvxPropertyInfoTargetBinding where TView : class
	{
		public MvxPropertyInfoTargetBinding(object target, PropertyInfo targetPropertyInfo) : base(target, targetPropertyInfo) { }

		protected TView View { get { return Target as TView; } }
	}

	/// <summary>"Click": a click runs the command when it can execute; CanExecute sets Enabled.</summary>
	public class MvxViewClickBinding : MvxTargetBinding
	{
		ICommand command;

		public MvxViewClickBinding(View view) : base(view) { view.Click += OnClick; }

		View View { get { return (View)Target; } }
		public override Type TargetType { get { return typeof(ICommand); } }

		void OnClick(object sender, EventArgs e)
		{
			if (command != null && command.CanExecute(null)) command.Execute(null);
		}

		void OnCanExecuteChanged(object sender, EventArgs e) { MvxBindingTools.OnMainThread(Refresh); }

		void Refresh() { View.Enabled = command != null && command.CanExecute(null); }

		public override void SetValue(object value)
		{
			var c = value as ICommand;
			if (c != command)
			{
				if (command != null) command.CanExecuteChanged -= OnCanExecuteChanged;
				command = c;
				if (c != null) c.CanExecuteChanged += OnCanExecuteChanged;
			}
			Refresh();
		}

		public override void Dispose()
		{
			View.Click -= OnClick;
			if (command != null) command.CanExecuteChanged -= OnCanExecuteChanged;
		}
	}

	/// <summary>"Visible" (true shows) and "Hidden" (true hides) from a bool.</summary>
	public class MvxVisibilityTargetBinding : MvxTargetBinding
	{
		readonly bool hidden;

		public MvxVisibilityTargetBinding(View view, bool hidden) : base(view) { this.hidden = hidden; }

		public override Type TargetType { get { return typeof(bool); } }

		public override void SetValue(object value)
		{
			var on = value is bool b ? b : value != null;
			((View)Target).Visibility = on != hidden ? ViewStates.Visible : ViewStates.Gone;
		}
	}
}

namespace Cirrious.MvvmCross.Binding.Bindings.Target.Construction
{
	public interface IMvxTargetBindingFactoryRegistry
	{
		void RegisterPropertyInfoBindingFactory(Type bindingType, Type targetType, string propertyName);
		bool TryCreateBinding(object target, string targetName, out MvxTargetBinding binding);
	}

	/// <summary>Binding types for a property of a view type; the last registered that fits the target wins.</summary>
	public class MvxTargetBindingFactoryRegistry : IMvxTargetBindingFactoryRegistry
	{
		readonly List<Tuple<Type, Type, string>> factories = new List<Tuple<Type, Type, string>>();

		public void RegisterPropertyInfoBindingFactory(Type bindingType, Type targetType, string propertyName)
		{
			factories.Add(Tuple.Create(bindingType, targetType, propertyName));
		}

		public bool TryCreateBinding(object target, string targetName, out MvxTargetBinding binding)
		{
			var f = factories.LastOrDefault(x => x.Item3 == targetName && x.Item2.IsInstanceOfType(target));
			binding = f == null ? null : (MvxTargetBinding)Activator.CreateInstance(f.Item1, target, MvxBindingTools.Property(target.GetType(), targetName));
			return binding != null;
		}

		/// <summary>Registered factories first, then Click, Visible, Hidden, then any property of the target.</summary>
		public static MvxTargetBinding Create(object target, string name)
		{
			MvxTargetBinding binding;
			if (Mvx.CanResolve<IMvxTargetBindingFactoryRegistry>() && Mvx.Resolve<IMvxTargetBindingFactoryRegistry>().TryCreateBinding(target, name, out binding))
				return binding;
			var view = target as View;
			if (view != null && name == "Click") return new MvxViewClickBinding(view);
			if (view != null && (name == "Visible" || name == "Hidden")) return new MvxVisibilityTargetBinding(view, name == "Hidden");
			var p = MvxBindingTools.Property(target.GetType(), name);
			return p == null ? null : new MvxPropertyInfoTargetBinding(target, p);
		}
	}
}

namespace Cirrious.MvvmCross.Binding.Binders
{
	public interface IMvxValueConverterLookup
	{
		IMvxValueConverter Find(string name);
	}

	/// <summary>Converters by name: a class XConverter is found as "X".</summary>
	public class MvxValueConverterRegistry : IMvxValueConverterLookup
	{
		readonly Dictionary<string, IMvxValueConverter> converters = new Dictionary<string, IMvxValueConverter>();

		public void AddOrOverwrite(string name, IMvxValueConverter converter) { converters[name] = converter; }

		public void Fill(IEnumerable<Assembly> assemblies)
		{
			foreach (var t in assemblies.Distinct().SelectMany(a => a.GetTypes()).Where(t => typeof(IMvxValueConverter).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null))
				AddOrOverwrite(t.Name.EndsWith("Converter") ? t.Name.Substring(0, t.Name.Length - 9) : t.Name, (IMvxValueConverter)Activator.CreateInstance(t));
		}

		public IMvxValueConverter Find(string name)
		{
			IMvxValueConverter c;
			return name != null && converters.TryGetValue(name, out c) ? c : null;
		}
	}
}

namespace Cirrious.MvvmCross.Binding.Bindings
{
	/// <summary>
	/// One target bound to a source path of the data context. Source changes (PropertyChanged along the path)
	/// update the target; target changes write back unless OneWay. Neither direction echoes the other.
	/// </summary>
	public class MvxBinding : IDisposable
	{
		readonly MvxTargetBinding target;
		readonly string[] path;
		readonly MvxBindingDescription description;
		readonly IMvxValueConverter converter;
		readonly List<INotifyPropertyChanged> watched = new List<INotifyPropertyChanged>();
		object source;
		bool updatingSource, updatingTarget;

		MvxBinding(MvxTargetBinding target, MvxBindingDescription description)
		{
			this.target = target;
			this.description = description;
			path = (description.SourcePath ?? "").Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
			converter = description.Converter;
			if (converter == null && description.ConverterName != null)
			{
				converter = Mvx.CanResolve<IMvxValueConverterLookup>() ? Mvx.Resolve<IMvxValueConverterLookup>().Find(description.ConverterName) : null;
				if (converter == null) MvxBindingTools.Warn("No converter " + description.ConverterName);
			}
			target.ValueChanged += OnTargetChanged;
		}

		/// <summary>Null when the target has nothing of that name.</summary>
		public static MvxBinding Create(object target, MvxBindingDescription description)
		{
			var name = description.TargetName ?? DefaultName(target);
			var t = MvxTargetBindingFactoryRegistry.Create(target, name);
			if (t != null) return new MvxBinding(t, description);
			MvxBindingTools.Warn("No target " + name + " on " + target.GetType().Name);
			return null;
		}

		static string DefaultName(object target)
		{
			if (target is CompoundButton) return "Checked";
			if (target is Button || target is ImageButton) return "Click";
			if (target is TextView) return "Text";
			if (target is AdapterView) return "ItemsSource";
			return "Click";
		}

		public void SetSource(object dataContext)
		{
			Unwatch();
			source = dataContext;
			Watch();
			UpdateTarget();
		}

		void Watch()
		{
			var o = source;
			for (var i = 0; i < path.Length && o != null; i++)
			{
				if (o is INotifyPropertyChanged n)
				{
					n.PropertyChanged += OnSourceChanged;
					watched.Add(n);
				}
				o = MvxBindingTools.Property(o.GetType(), path[i])?.GetValue(o);
			}
		}

		void Unwatch()
		{
			foreach (var n in watched) n.PropertyChanged -= OnSourceChanged;
			watched.Clear();
		}

		void OnSourceChanged(object sender, PropertyChangedEventArgs e)
		{
			if (updatingSource || (!string.IsNullOrEmpty(e.PropertyName) && !path.Contains(e.PropertyName))) return;
			Unwatch();
			Watch();
			UpdateTarget();
		}

		/// <summary>The object holding the last path step (the source for an empty path); false when the path breaks.</summary>
		bool Resolve(out object holder, out PropertyInfo last)
		{
			holder = source;
			last = null;
			for (var i = 0; i < path.Length; i++)
			{
				if (holder == null) return false;
				var p = MvxBindingTools.Property(holder.GetType(), path[i]);
				if (p == null) return false;
				if (i == path.Length - 1) { last = p; return true; }
				holder = p.GetValue(holder);
			}
			return holder != null;
		}

		void UpdateTarget()
		{
			object holder;
			PropertyInfo last;
			if (!Resolve(out holder, out last)) return;
			var value = last == null ? holder : last.GetValue(holder);
			updatingTarget = true;
			try
			{
				if (converter != null) value = converter.Convert(value, target.TargetType, description.ConverterParameter, CultureInfo.CurrentUICulture);
				target.SetValue(value);
			}
			catch (Exception e) { MvxBindingTools.Warn("Cannot show " + description.SourcePath + ": " + (e.InnerException ?? e).Message); }
			finally { updatingTarget = false; }
		}

		void OnTargetChanged(object value)
		{
			object holder;
			PropertyInfo last;
			// Default acts as TwoWay here for every target that raises ValueChanged, whereas in
			// MvvmCross each target binding supplies its own default mode.
			if (updatingTarget || description.Mode == MvxBindingMode.OneWay || !Resolve(out holder, out last) || last == null || !last.CanWrite) return;
			updatingSource = true;
			try
			{
				if (converter != null) value = converter.ConvertBack(value, last.PropertyType, description.ConverterParameter, CultureInfo.CurrentUICulture);
				last.SetValue(holder, MvxBindingTools.Coerce(value, last.PropertyType));
			}
			catch (Exception e) { MvxBindingTools.Warn("Cannot set " + description.SourcePath + ": " + (e.InnerException ?? e).Message); }
			finally { updatingSource = false; }
		}

		public void Dispose()
		{
			Unwatch();
			target.ValueChanged -= OnTargetChanged;
			target.Dispose();
		}
	}
}

namespace Cirrious.MvvmCross.Binding.BindingContext
{
	public interface IMvxBindingContext
	{
		object DataContext { get; set; }
		void Bind(object target, MvxBindingDescription description);
		void ClearAllBindings();
	}

	public interface IMvxBindingContextOwner
	{
		IMvxBindingContext BindingContext { get; set; }
	}

	/// <summary>Holds bindings to one data context; setting DataContext rebinds them all.</summary>
	public class MvxBindingContext : IMvxBindingContext
	{
		readonly List<MvxBinding> bindings = new List<MvxBinding>();
		object dataContext;

		public MvxBindingContext(object dataContext = null) { this.dataContext = dataContext; }

		public object DataContext
		{
			get { return dataContext; }
			set
			{
				dataContext = value;
				foreach (var b in bindings.ToList()) b.SetSource(value);
			}
		}

		public void Bind(object target, MvxBindingDescription description)
		{
			var b = MvxBinding.Create(target, description);
			if (b == null) return;
			bindings.Add(b);
			b.SetSource(dataContext);
		}

		public void ClearAllBindings()
		{
			foreach (var b in bindings) b.Dispose();
			bindings.Clear();
		}
	}

	public static class MvxBindingContextOwnerExtensions
	{
		public static MvxFluentBindingDescriptionSet<TOwner, TSource> CreateBindingSet<TOwner, TSource>(this TOwner owner) where TOwner : class, IMvxBindingContextOwner
		{
			return new MvxFluentBindingDescriptionSet<TOwner, TSource>(owner);
		}
	}

	/// <summary>Bindings described in code; Apply binds those described since the last Apply to the owner's context.</summary>
	public class MvxFluentBindingDescriptionSet<TOwner, TSource> where TOwner : class, IMvxBindingContextOwner
	{
		readonly TOwner owner;
		readonly List<KeyValuePair<object, MvxBindingDescription>> pending = new List<KeyValuePair<object, MvxBindingDescription>>();

		public MvxFluentBindingDescriptionSet(TOwner owner) { this.owner = owner; }

		public MvxFluentBindingDescription<TTarget, TSource> Bind<TTarget>(TTarget target) where TTarget : class
		{
			var d = new MvxFluentBindingDescription<TTarget, TSource>();
			pending.Add(new KeyValuePair<object, MvxBindingDescription>(target, d.Description));
			return d;
		}

		public void Apply()
		{
			var context = owner.BindingContext;
			if (context == null) throw new InvalidOperationException("Apply needs the owner's binding context");
			var list = pending.ToList();
			pending.Clear();
			foreach (var p in list) context.Bind(p.Key, p.Value);
		}
	}

	public class MvxFluentBindingDescription<TTarget, TSource> where TTarget : class
	{
		internal readonly MvxBindingDescription Description = new MvxBindingDescription();

		public MvxFluentBindingDescription<TTarget, TSource> For(string targetPropertyName) { Description.TargetName = targetPropertyName; return this; }

		public MvxFluentBindingDescription<TTarget, TSource> For(Expression<Func<TTarget, object>> targetProperty) { return For(MvxBindingTools.PathOf(targetProperty)); }

		public MvxFluentBindingDescription<TTarget, TSource> To(string sourcePath) { Description.SourcePath = sourcePath; return this; }

		public MvxFluentBindingDescription<TTarget, TSource> To(Expression<Func<TSource, object>> sourceProperty) { return To(MvxBindingTools.PathOf(sourceProperty)); }

		public MvxFluentBindingDescription<TTarget, TSource> To<TOtherSource>(Expression<Func<TOtherSource, object>> sourceProperty) { return To(MvxBindingTools.PathOf(sourceProperty)); }

		public MvxFluentBindingDescription<TTarget, TSource> WithConversion(IMvxValueConverter converter, object converterParameter = null)
		{
			Description.Converter = converter;
			Description.ConverterParameter = converterParameter;
			return this;
		}

		public MvxFluentBindingDescription<TTarget, TSource> WithConversion(string converterName, object converterParameter = null)
		{
			Description.ConverterName = converterName;
			Description.ConverterParameter = converterParameter;
			return this;
		}

		public MvxFluentBindingDescription<TTarget, TSource> OneWay() { Description.Mode = MvxBindingMode.OneWay; return this; }

		public MvxFluentBindingDescription<TTarget, TSource> TwoWay() { Description.Mode = MvxBindingMode.TwoWay; return this; }
	}
}
