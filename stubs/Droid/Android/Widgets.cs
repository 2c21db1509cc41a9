// Stand-in for Android.Widget, Android.Text and Android.Webkit: widgets keep their state and fire their events (see README).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Database;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;

namespace Android.Text
{
	[Flags]
	public enum InputTypes
	{
		ClassText = 1, ClassNumber = 2, TextVariationEmailAddress = 32, TextVariationPersonName = 96,
		TextVariationPassword = 128, TextFlagCapWords = 8192, TextFlagMultiLine = 131072
	}

	public class TextChangedEventArgs : EventArgs
	{
		public TextChangedEventArgs(IEnumerable<char> text, int start, int before, int after) { Text = text; Start = start; BeforeCount = before; AfterCount = after; }
		public IEnumerable<char> Text { get; private set; }
		public int Start { get; private set; }
		public int BeforeCount { get; private set; }
		public int AfterCount { get; private set; }
	}

	public class AfterTextChangedEventArgs : EventArgs { }

	public static class TextUtils
	{
		public static bool IsEmpty(string str) { return string.IsNullOrEmpty(str); }
	}

	public enum SpanTypes { ExclusiveExclusive = 33 }

	public interface ISpannable : Java.Lang.ICharSequence
	{
		void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags);
	}

	/// <summary>Text with its spans kept beside it.</summary>
	public class SpannableString : Java.Lang.Object, ISpannable
	{
		readonly string text;
		internal readonly List<Tuple<Java.Lang.Object, int, int>> Spans = new List<Tuple<Java.Lang.Object, int, int>>();
		public SpannableString(string text) { this.text = text; }
		public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags) { Spans.Add(Tuple.Create(what, start, end)); }
		public override string ToString() { return text; }
	}

	public class SpannableFactory : Java.Lang.Object
	{
		public ISpannable NewSpannable(string source) { return new SpannableString(source); }
	}
}

namespace Android.Text.Style
{
	public class ForegroundColorSpan : Java.Lang.Object
	{
		public ForegroundColorSpan(Color color) { ForegroundColor = color; }
		public int ForegroundColor { get; private set; }
	}
}

namespace Android.Widget
{
	public enum Orientation { Horizontal = 0, Vertical = 1 }

	public enum ToastLength { Short = 0, Long = 1 }

	/// <summary>A toast; Show hands it to the device host.</summary>
	public class Toast : Java.Lang.Object
	{
		public static Toast MakeText(Context context, string text, ToastLength duration) { return new Toast { Text = text, Duration = duration }; }

		public static Toast MakeText(Context context, int resId, ToastLength duration) { return MakeText(context, context.Resources.GetString(resId), duration); }

		public string Text { get; private set; }
		public ToastLength Duration { get; set; }

		public void Show() { DeviceHost.Current.ShowToast(this); }
	}

	public class FrameLayout : ViewGroup
	{
		public FrameLayout(Context context) : base(context) { }
		public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
		public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs) { }
		public FrameLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
	}

	public class RelativeLayout : ViewGroup
	{
		public RelativeLayout(Context context) : base(context) { }
		public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public RelativeLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
		public RelativeLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs) { }
		public RelativeLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
	}

	public class LinearLayout : ViewGroup
	{
		public new class LayoutParams : MarginLayoutParams
		{
			public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
			public LayoutParams(MarginLayoutParams source) : base(source) { }
		}

		public LinearLayout(Context context) : base(context) { }
		public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { if (Attr("orientation") == "vertical") Orientation = Orientation.Vertical; }
		public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs) { }
		public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context, attrs) { }
		public LinearLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public Orientation Orientation { get; set; }
	}

	public class ScrollView : FrameLayout
	{
		public ScrollView(Context context) : base(context) { }
		public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public ScrollView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
	}

	public class TextView : View
	{
		public enum BufferType { Normal = 0, Spannable = 1, Editable = 2 }

		string text = "";

		public TextView(Context context) : base(context) { }

		public TextView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			if (Attr("text") != null) text = Text(Attr("text"));
			Hint = Text(Attr("hint"));
			foreach (var t in (Attr("inputType") ?? "").Split('|').Where(s => s.Length > 0))
				InputType |= t == "number" ? InputTypes.ClassNumber : InputTypes.ClassText | (t == "textPassword" ? InputTypes.TextVariationPassword
					: t == "textEmailAddress" ? InputTypes.TextVariationEmailAddress : t == "textMultiLine" ? InputTypes.TextFlagMultiLine
					: t == "textPersonName" ? InputTypes.TextVariationPersonName : t == "textCapWords" ? InputTypes.TextFlagCapWords : 0);
		}

		public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs) { }

		public event EventHandler<TextChangedEventArgs> TextChanged;
		public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;

		public string Text { get { return text; } set { SetText(value, BufferType.Normal); } }


		public string Hint { get; set; }
		public InputTypes InputType { get; set; }
		public float TextSize { get; private set; } = 14f;
		public Color CurrentTextColor { get; private set; } = Color.Black;
		public Typeface Typeface { get; private set; }
		public int TextAppearance { get; private set; }
		public Drawable[] CompoundDrawablesRelative { get; private set; } = new Drawable[4];

		/// <summary>The text events fire when the text changes.</summary>
		public void SetText(string value, BufferType type)
		{
			var old = text;
			text = value ?? "";
			// Setting the same text fires nothing here, while Android fires its text listeners on
			// every SetText.
			if (old == text) return;
			TextChanged?.Invoke(this, new TextChangedEventArgs(text, 0, old.Length, text.Length));
			AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs());
		}

		public void SetText(Java.Lang.ICharSequence value, BufferType type)
		{
			SetText(value?.ToString(), type);
		}

		public void SetTextSize(ComplexUnitType unit, float size) { TextSize = TypedValue.ApplyDimension(unit, size, Resources.DisplayMetrics); }
		public void SetTextColor(Color color) { CurrentTextColor = color; }
		/// <summary>
		/// The style is dropped here; Android applies it, faking bold or italic when the font lacks
		/// it.
		/// </summary>
		public void SetTypeface(Typeface tf, TypefaceStyle style) { Typeface = tf; }
		/// <summary>
		/// Only the resource id is kept; the size, color and typeface of the appearance are not
		/// applied, as they are on Android.
		/// </summary>
		public void SetTextAppearance(Context context, int resId) { TextAppearance = resId; }

		public void SetCompoundDrawablesRelativeWithIntrinsicBounds(Drawable start, Drawable top, Drawable end, Drawable bottom)
		{
			// The drawables are stored as given; Android also sets each one's bounds to its
			// intrinsic size.
			CompoundDrawablesRelative = new[] { start, top, end, bottom };
		}
	}

	public class EditText : TextView
	{
		bool selectAllOnFocus;

		public EditText(Context context) : base(context) { Focusable = true; }
		public EditText(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Focusable = true;
			FocusChange += (s, e) => { if (e.HasFocus && selectAllOnFocus) SelectAll(); };
		}

		public int SelectionStart { get; private set; }
		public int SelectionEnd { get; private set; }

		public void SelectAll() { SelectionStart = 0; SelectionEnd = Text.Length; }
		public void SetSelectAllOnFocus(bool selectAllOnFocus) { this.selectAllOnFocus = selectAllOnFocus; }
	}

	public class Button : TextView
	{
		public Button(Context context) : base(context) { Clickable = true; }
		public Button(Context context, IAttributeSet attrs) : base(context, attrs) { Clickable = true; }
	}

	public class CompoundButton : Button
	{
		public class CheckedChangeEventArgs : EventArgs
		{
			public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
			public bool IsChecked { get; private set; }
		}

		bool isChecked;

		public CompoundButton(Context context) : base(context) { }
		public CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs) { isChecked = Attr("checked") == "true"; }

		public event EventHandler<CheckedChangeEventArgs> CheckedChange;

		public bool Checked
		{
			get { return isChecked; }
			set
			{
				if (isChecked == value) return;
				isChecked = value;
				CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
			}
		}

		public void Toggle() { Checked = !Checked; }

		public override bool PerformClick() { Toggle(); return base.PerformClick(); }
	}

	public class CheckBox : CompoundButton
	{
		public CheckBox(Context context) : base(context) { }
		public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class Switch : CompoundButton
	{
		public Switch(Context context) : base(context) { }
		public Switch(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class CheckedTextView : TextView
	{
		public CheckedTextView(Context context) : base(context) { }
		public CheckedTextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class ImageView : View
	{
		public ImageView(Context context) : base(context) { }
		public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { if (Attr("src") != null) Drawable = Resources.DrawableFrom(Attr("src")); }
		public ImageView(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs) { }
		public ImageView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context, attrs) { }
		public ImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public Drawable Drawable { get; private set; }
		public bool AdjustViewBounds { get; private set; }

		public void SetImageDrawable(Drawable drawable) { Drawable = drawable; }
		public void SetImageBitmap(Bitmap bm) { Drawable = new BitmapDrawable(bm); }
		public void SetImageResource(int resId) { Drawable = Resources.GetDrawable(resId); }
		public void SetAdjustViewBounds(bool adjustViewBounds) { AdjustViewBounds = adjustViewBounds; }
	}

	public class ImageButton : ImageView
	{
		public ImageButton(Context context) : base(context) { Clickable = true; Focusable = true; }
		public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { Clickable = true; Focusable = true; }
	}

	public class ProgressBar : View
	{
		int progress;

		public ProgressBar(Context context) : base(context) { }
		public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public int Max { get; set; } = 100;

		public int Progress
		{
			get { return progress; }
			set
			{
				value = Math.Max(0, Math.Min(Max, value));
				if (value == progress) return;
				progress = value;
				OnProgress();
			}
		}

		internal virtual void OnProgress() { }
	}

	public class SeekBar : ProgressBar
	{
		public class ProgressChangedEventArgs : EventArgs
		{
			public ProgressChangedEventArgs(int progress) { Progress = progress; }
			public int Progress { get; private set; }
		}

		public SeekBar(Context context) : base(context) { }
		public SeekBar(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

		internal override void OnProgress() { ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(Progress)); }
	}

	public interface IAdapter
	{
		int Count { get; }
		Java.Lang.Object GetItem(int position);
		long GetItemId(int position);
		View GetView(int position, View convertView, ViewGroup parent);
		int ViewTypeCount { get; }
		int GetItemViewType(int position);
		void RegisterDataSetObserver(DataSetObserver observer);
		void UnregisterDataSetObserver(DataSetObserver observer);
	}

	public interface IListAdapter : IAdapter { }

	public interface ISpinnerAdapter : IAdapter
	{
		View GetDropDownView(int position, View convertView, ViewGroup parent);
	}

	public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
	{
		readonly List<DataSetObserver> observers = new List<DataSetObserver>();

		public abstract int Count { get; }
		public abstract Java.Lang.Object GetItem(int position);
		public abstract long GetItemId(int position);
		public abstract View GetView(int position, View convertView, ViewGroup parent);
		public virtual View GetDropDownView(int position, View convertView, ViewGroup parent) { return GetView(position, convertView, parent); }
		public virtual int ViewTypeCount { get { return 1; } }
		public virtual int GetItemViewType(int position) { return 0; }
		public virtual void RegisterDataSetObserver(DataSetObserver observer) { observers.Add(observer); }
		public virtual void UnregisterDataSetObserver(DataSetObserver observer) { observers.Remove(observer); }
		public virtual void NotifyDataSetChanged() { foreach (var o in observers.ToList()) o.OnChanged(); }
	}

	/// <summary>Shows its adapter's views as children, made again whenever the data changes.</summary>
	public abstract class AdapterView : ViewGroup
	{
		public class ItemClickEventArgs : EventArgs
		{
			public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
			public AdapterView Parent { get; private set; }
			public View View { get; private set; }
			public int Position { get; private set; }
			public long Id { get; private set; }
		}

		public class ItemSelectedEventArgs : ItemClickEventArgs
		{
			public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) : base(parent, view, position, id) { }
		}

		sealed class Observer : DataSetObserver
		{
			readonly AdapterView view;
			public Observer(AdapterView view) { this.view = view; }
			public override void OnChanged() { view.Refresh(); }
		}

		IAdapter adapter;
		readonly Observer observer;

		protected AdapterView(Context context) : base(context) { observer = new Observer(this); }
		protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { observer = new Observer(this); }

		public event EventHandler<ItemClickEventArgs> ItemClick;
		public event EventHandler<ItemSelectedEventArgs> ItemSelected;

		internal IAdapter RawAdapter
		{
			get { return adapter; }
			set
			{
				adapter?.UnregisterDataSetObserver(observer);
				adapter = value;
				adapter?.RegisterDataSetObserver(observer);
				// Setting an adapter fires no ItemSelected here, where an Android Spinner reports
				// its first item once it is laid out.
				SelectedItemPosition = adapter != null && adapter.Count > 0 ? 0 : -1;
				Refresh();
			}
		}

		public int SelectedItemPosition { get; private set; } = -1;

		public Java.Lang.Object SelectedItem { get { return SelectedItemPosition >= 0 && adapter != null ? adapter.GetItem(SelectedItemPosition) : null; } }

		public virtual void SetSelection(int position) { SelectedItemPosition = position; }

		internal void Select(int position)
		{
			if (adapter == null || position < 0 || position >= adapter.Count || position == SelectedItemPosition) return;
			SelectedItemPosition = position;
			Refresh();
			// ItemSelected fires synchronously inside SetSelection here, while Android posts it to
			// run after layout.
			ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, GetChildAt(0), position, adapter.GetItemId(position)));
		}

		public bool PerformItemClick(View view, int position, long id)
		{
			if (ItemClick == null) return false;
			ItemClick(this, new ItemClickEventArgs(this, view, position, id));
			return true;
		}

		internal virtual IEnumerable<int> Shown() { return Enumerable.Range(0, adapter.Count); }

		void Refresh()
		{
			base.RemoveAllViews();
			if (adapter == null) return;
			if (SelectedItemPosition >= adapter.Count) SelectedItemPosition = adapter.Count - 1;
			if (SelectedItemPosition < 0 && adapter.Count > 0) SelectedItemPosition = 0;
			// Every item gets a new view at once, with no convertView to reuse, while Android's
			// ListView builds only the rows on screen and recycles them. With 3 items, children
			// for 0, 1 and 2 are added in that order.
			foreach (var i in Shown().ToList())
				base.AddView(adapter.GetView(i, null, this), -1, GenerateDefaultLayoutParams());
		}
	}

	public class ListView : AdapterView
	{
		readonly HashSet<int> checkedItems = new HashSet<int>();

		public ListView(Context context) : base(context) { }
		public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public IListAdapter Adapter { get { return (IListAdapter)RawAdapter; } set { RawAdapter = value; } }


		public void SetItemChecked(int position, bool value)
		{
			// This always acts as single-choice mode: checking 2 and then 5 leaves only 5 checked.
			// Android does nothing here in choice mode none and keeps several checked in multiple
			// mode.
			if (value) checkedItems.Clear();
			if (value) checkedItems.Add(position); else checkedItems.Remove(position);
		}
	}

	/// <summary>Shows the selected item; SetSelection of another item fires ItemSelected.</summary>
	public class Spinner : AdapterView
	{
		public Spinner(Context context) : base(context) { }
		public Spinner(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public ISpinnerAdapter Adapter { get { return (ISpinnerAdapter)RawAdapter; } set { RawAdapter = value; } }

		public override void SetSelection(int position) { Select(position); }

		internal override IEnumerable<int> Shown() { return SelectedItemPosition < 0 ? Enumerable.Empty<int>() : new[] { SelectedItemPosition }; }
	}
}

namespace Android.Database
{
	public abstract class DataSetObserver : Java.Lang.Object
	{
		public virtual void OnChanged() { }
	}
}

namespace Android.Webkit
{
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class JavascriptInterfaceAttribute : Attribute { }

	public interface IValueCallback
	{
		void OnReceiveValue(Java.Lang.Object value);
	}

	public class WebSettings : Java.Lang.Object
	{
		public bool JavaScriptEnabled { get; set; }
		public bool AllowUniversalAccessFromFileURLs { get; set; }
	}

	public class WebViewClient : Java.Lang.Object
	{
		public virtual bool ShouldOverrideUrlLoading(WebView view, string url) { return false; }
		public virtual void OnPageStarted(WebView view, string url, Bitmap favicon) { }
		public virtual void OnPageFinished(WebView view, string url) { }
	}

	/// <summary>Keeps the URL it shows; loading tells its client at once. file:///android_asset/ is the app's Assets/.</summary>
	public class WebView : ViewGroup
	{
		readonly Dictionary<string, Java.Lang.Object> interfaces = new Dictionary<string, Java.Lang.Object>();

		public WebView(Context context) : base(context) { }
		public WebView(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public WebView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }

		public WebSettings Settings { get; } = new WebSettings();
		public WebViewClient WebViewClient { get; private set; }
		public string Url { get; private set; }
		public int ContentHeight { get; private set; }

		/// <summary>
		/// Android turns on remote debugging of web contents; here this call has no effect.
		/// </summary>
		public static void SetWebContentsDebuggingEnabled(bool enabled) { }

		public void SetWebViewClient(WebViewClient client) { WebViewClient = client; }

		/// <summary>
		/// The objects are only stored; no page script can reach them here.
		/// </summary>
		public void AddJavascriptInterface(Java.Lang.Object @object, string name) { interfaces[name] = @object; }

		public void LoadUrl(string url)
		{
			// A javascript: URL is dropped here, where Android runs the script in the current
			// page.
			if (url.StartsWith("javascript:")) return;
			Url = url;
			// Both client callbacks run synchronously inside LoadUrl, no page is fetched and
			// ContentHeight stays 0; Android calls them asynchronously as the page loads.
			WebViewClient?.OnPageStarted(this, url, null);
			WebViewClient?.OnPageFinished(this, url);
		}

		public void LoadData(string data, string mimeType, string encoding) { LoadUrl("data:" + mimeType + "," + data); }

		public void Reload() { if (Url != null) LoadUrl(Url); }
	}
}
