// Stand-in for MvvmCross 3's Android layer: binding contexts that inflate layouts with MvxBind, and the bindable list, spinner and adapter (see README).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Cirrious.MvvmCross.Binding;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;

namespace Cirrious.MvvmCross.Binding.Droid.BindingContext
{
	/// <summary>
	/// Layouts are inflated through a clone of the holder's inflater, and its factory binds each
	/// view's MvxBind attribute to the owning context. That context stays in a thread-static
	/// Current while inflation runs, so adapters that bindable lists and spinners build during
	/// inflation pick it up. MvxAdapter gives each templated row its own binding context and clears
	/// those bindings whenever the data set changes. It refreshes on collection changes and on
	/// whole-item property changes. The list and spinner read their templates from layout
	/// attributes.
	/// </summary>
	public interface IMvxLayoutInflaterHolder
	{
		LayoutInflater LayoutInflater { get; }
	}

	public interface IMvxAndroidBindingContext : IMvxBindingContext, IMvxLayoutInflaterHolder
	{
		View BindingInflate(int resourceId, ViewGroup viewGroup);
		View BindingInflate(int resourceId, ViewGroup viewGroup, bool attachToRoot);
	}

	/// <summary>
	/// Inflates layouts through a factory that binds each view's local:MvxBind to this context's DataContext.
	/// Adapters made while a layout inflates take this context (Current).
	/// </summary>
	public class MvxAndroidBindingContext : MvxBindingContext, IMvxAndroidBindingContext
	{
		[ThreadStatic] static MvxAndroidBindingContext current;
		readonly Context context;
		readonly IMvxLayoutInflaterHolder holder;

		public MvxAndroidBindingContext(Context context, IMvxLayoutInflaterHolder layoutInflaterHolder, object source = null) : base(source)
		{
			this.context = context;
			holder = layoutInflaterHolder;
		}

		internal static MvxAndroidBindingContext Current { get { return current; } }

		public LayoutInflater LayoutInflater { get { return holder?.LayoutInflater ?? LayoutInflater.From(context); } }

		public View BindingInflate(int resourceId, ViewGroup viewGroup) { return BindingInflate(resourceId, viewGroup, viewGroup != null); }

		public View BindingInflate(int resourceId, ViewGroup viewGroup, bool attachToRoot)
		{
			var inflater = LayoutInflater.CloneInContext(context);
			inflater.Factory = new Factory(this);
			var outer = current;
			current = this;
			try { return inflater.Inflate(resourceId, viewGroup, attachToRoot); }
			finally { current = outer; }
		}

		sealed class Factory : Java.Lang.Object, LayoutInflater.IFactory
		{
			readonly MvxAndroidBindingContext owner;

			public Factory(MvxAndroidBindingContext owner) { this.owner = owner; }

			public View OnCreateView(string name, Context context, IAttributeSet attrs)
			{
				var view = LayoutInflater.From(context).CreateView(name, null, attrs);
				var bind = attrs.GetAttributeValue(null, "MvxBind");
				if (bind != null)
					foreach (var d in MvxBindingDescription.Parse(bind)) owner.Bind(view, d);
				return view;
			}
		}
	}

	public static class MvxAndroidBindingContextExtensions
	{
		public static View BindingInflate(this IMvxBindingContextOwner owner, int resourceId, ViewGroup viewGroup)
		{
			return owner.BindingContext.BindingInflate(resourceId, viewGroup);
		}

		public static View BindingInflate(this IMvxBindingContextOwner owner, int resourceId, ViewGroup viewGroup, bool attachToRoot)
		{
			return ((IMvxAndroidBindingContext)owner.BindingContext).BindingInflate(resourceId, viewGroup, attachToRoot);
		}

		public static View BindingInflate(this IMvxBindingContext context, int resourceId, ViewGroup viewGroup)
		{
			return ((IMvxAndroidBindingContext)context).BindingInflate(resourceId, viewGroup);
		}
	}
}

namespace Cirrious.MvvmCross.Binding.Droid.Views
{
	/// <summary>An item view: the template inflated into it and bound to the item.</summary>
	public class MvxListItemView : FrameLayout, IMvxBindingContextOwner
	{
		public MvxListItemView(Context context, IMvxLayoutInflaterHolder holder, object dataContext, int templateId) : base(context)
		{
			TemplateId = templateId;
			var bindingContext = new MvxAndroidBindingContext(context, holder, dataContext);
			BindingContext = bindingContext;
			bindingContext.BindingInflate(templateId, this, true);
		}

		public int TemplateId { get; private set; }
		public IMvxBindingContext BindingContext { get; set; }
		public object DataContext { get { return BindingContext.DataContext; } set { BindingContext.DataContext = value; } }
	}

	/// <summary>
	/// Items from ItemsSource (refreshed when it is set, when it raises CollectionChanged, or when an item raises
	/// PropertyChanged for all its properties), each shown by its template bound to it; no template shows its text.
	/// </summary>
	public class MvxAdapter : BaseAdapter
	{
		sealed class Item : Java.Lang.Object
		{
			public Item(object value) { Value = value; }
			public object Value { get; private set; }
			public override string ToString() { return Value?.ToString(); }
		}

		IEnumerable itemsSource;
		readonly List<MvxListItemView> made = new List<MvxListItemView>();
		readonly HashSet<INotifyPropertyChanged> watched = new HashSet<INotifyPropertyChanged>();

		public MvxAdapter(Context context) : this(context, MvxAndroidBindingContext.Current) { }

		public MvxAdapter(Context context, IMvxAndroidBindingContext bindingContext)
		{
			Context = context;
			BindingContext = bindingContext;
		}

		public Context Context { get; private set; }
		public IMvxAndroidBindingContext BindingContext { get; private set; }
		public int ItemTemplateId { get; set; }
		public int DropDownItemTemplateId { get; set; }

		public virtual IEnumerable ItemsSource
		{
			get { return itemsSource; }
			set
			{
				if (itemsSource is INotifyCollectionChanged old) old.CollectionChanged -= OnCollectionChanged;
				itemsSource = value;
				if (value is INotifyCollectionChanged now) now.CollectionChanged += OnCollectionChanged;
				NotifyDataSetChanged();
			}
		}

		void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) { MvxBindingTools.OnMainThread(NotifyDataSetChanged); }

		void OnItemChanged(object sender, PropertyChangedEventArgs e)
		{
			if (string.IsNullOrEmpty(e.PropertyName)) MvxBindingTools.OnMainThread(NotifyDataSetChanged);
		}

		public override int Count { get { return itemsSource == null ? 0 : itemsSource.Cast<object>().Count(); } }

		public virtual object GetRawItem(int position) { return itemsSource?.Cast<object>().ElementAtOrDefault(position); }

		public virtual int GetPosition(object item)
		{
			var i = 0;
			foreach (var x in itemsSource ?? new object[0])
			{
				if (Equals(x, item)) return i;
				i++;
			}
			return -1;
		}

		public override Java.Lang.Object GetItem(int position) { return new Item(GetRawItem(position)); }

		public override long GetItemId(int position) { return position; }

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			return GetBindableView(convertView, GetRawItem(position), ItemTemplateId);
		}

		public override View GetDropDownView(int position, View convertView, ViewGroup parent)
		{
			return GetBindableView(convertView, GetRawItem(position), DropDownItemTemplateId != 0 ? DropDownItemTemplateId : ItemTemplateId);
		}

		/// <summary>The rows are made again after a change, so the bindings of the old ones are let go.</summary>
		public override void NotifyDataSetChanged()
		{
			foreach (var v in made) v.BindingContext.ClearAllBindings();
			made.Clear();
			foreach (var n in watched) n.PropertyChanged -= OnItemChanged;
			watched.Clear();
			base.NotifyDataSetChanged();
		}

		protected virtual View GetBindableView(View convertView, object dataContext, int templateId)
		{
			if (dataContext is INotifyPropertyChanged n && watched.Add(n)) n.PropertyChanged += OnItemChanged;
			// This stub makes a new TextView on every call and never reuses convertView for
			// untemplated rows, unlike MvvmCross, which recycles convertView for its plain text
			// rows.
			if (templateId == 0) return new TextView(Context) { Text = dataContext?.ToString() };
			var view = convertView as MvxListItemView;
			if (view != null && view.TemplateId == templateId)
			{
				view.DataContext = dataContext;
				return view;
			}
			view = new MvxListItemView(Context, BindingContext, dataContext, templateId);
			made.Add(view);
			return view;
		}
	}

	/// <summary>A list of ItemsSource by its item template (local:MvxItemTemplate); a row click runs ItemClick with the item.</summary>
	public class MvxListView : ListView
	{
		public MvxListView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Adapter = new MvxAdapter(context) { ItemTemplateId = attrs?.GetAttributeResourceValue(null, "MvxItemTemplate", 0) ?? 0 };
			base.ItemClick += (s, e) =>
			{
				var item = Adapter?.GetRawItem(e.Position);
				if (ItemClick != null && ItemClick.CanExecute(item)) ItemClick.Execute(item);
			};
		}

		/// <summary>A new adapter takes the template and items of the one it replaces when it has none.</summary>
		public new MvxAdapter Adapter
		{
			get { return base.Adapter as MvxAdapter; }
			set
			{
				var old = Adapter;
				if (old != null && value != null)
				{
					if (value.ItemTemplateId == 0) value.ItemTemplateId = old.ItemTemplateId;
					if (value.ItemsSource == null && old.ItemsSource != null) value.ItemsSource = old.ItemsSource;
				}
				base.Adapter = value;
			}
		}

		public IEnumerable ItemsSource { get { return Adapter?.ItemsSource; } set { Adapter.ItemsSource = value; } }

		public int ItemTemplateId { get { return Adapter.ItemTemplateId; } set { Adapter.ItemTemplateId = value; Adapter.NotifyDataSetChanged(); } }

		public new ICommand ItemClick { get; set; }
	}

	/// <summary>A spinner of ItemsSource; SelectedItem follows the selection both ways (SelectedItemChanged).</summary>
	public class MvxSpinner : Spinner
	{
		object wanted;

		public MvxSpinner(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Adapter = new MvxAdapter(context)
			{
				ItemTemplateId = attrs?.GetAttributeResourceValue(null, "MvxItemTemplate", 0) ?? 0,
				DropDownItemTemplateId = attrs?.GetAttributeResourceValue(null, "MvxDropDownItemTemplate", 0) ?? 0
			};
			ItemSelected += (s, e) =>
			{
				wanted = SelectedItem;
				SelectedItemChanged?.Invoke(this, EventArgs.Empty);
			};
		}

		public new MvxAdapter Adapter { get { return base.Adapter as MvxAdapter; } set { base.Adapter = value; } }

		public IEnumerable ItemsSource
		{
			get { return Adapter.ItemsSource; }
			set
			{
				Adapter.ItemsSource = value;
				Select(wanted);
			}
		}

		public new object SelectedItem
		{
			get { return SelectedItemPosition < 0 ? null : Adapter.GetRawItem(SelectedItemPosition); }
			set
			{
				wanted = value;
				Select(value);
			}
		}

		void Select(object item)
		{
			var i = Adapter.GetPosition(item);
			if (i >= 0) SetSelection(i);
		}

		public event EventHandler SelectedItemChanged;
	}
}
