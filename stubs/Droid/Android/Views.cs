// Stand-in for Android.Views: views and groups keep their state and fire their events; measuring, drawing and animating do nothing (see README).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views.Animations;

namespace Android.Views
{
	public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

	public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3 }

	public enum MetaKeyStates { None = 0 }

	[Flags] public enum GravityFlags { Left = 3, Right = 5, Center = 17, Start = 8388611 }

	[Flags] public enum SoftInput { StateVisible = 4, AdjustResize = 16, AdjustPan = 32, AdjustNothing = 48 }

	[Flags] public enum WindowManagerFlags { Fullscreen = 1024, DrawsSystemBarBackgrounds = unchecked((int)0x80000000) }

	public enum WindowFeatures { NoTitle = 1 }

	[Flags] public enum SystemUiFlags { LowProfile = 1, HideNavigation = 2, Fullscreen = 4, Immersive = 2048, ImmersiveSticky = 4096 }

	[Flags] public enum StatusBarVisibility { Visible = 0, Hidden = 1 }

	public class InflateException : AndroidException
	{
		public InflateException(string message) : base(message) { }
	}

	public interface IViewParent
	{
		IViewParent Parent { get; }
	}

	public interface IMenuItem
	{
		int ItemId { get; }
		IMenuItem SetVisible(bool visible);
	}

	public interface IMenu
	{
		int Size();
		IMenuItem GetItem(int index);
	}

	public sealed class MotionEvent : Java.Lang.Object
	{
		float x, y;

		public MotionEventActions Action { get; private set; }

		/// <summary>
		/// Only the action and position are kept; the times and meta state are dropped. Every event
		/// has one pointer, so GetX(pointerIndex) gives that point for any index, and Recycle does
		/// nothing where Android returns the event to a pool.
		/// </summary>
		public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, MetaKeyStates metaState)
		{
			return new MotionEvent { Action = action, x = x, y = y };
		}

		public float GetX() { return x; }
		public float GetY() { return y; }
		public float GetX(int pointerIndex) { return x; }
		public float GetY(int pointerIndex) { return y; }
		public void OffsetLocation(float deltaX, float deltaY) { x += deltaX; y += deltaY; }
		public void Recycle() { }
		internal MotionEvent Copy() { return (MotionEvent)MemberwiseClone(); }
	}

	/// <summary>Global-layout listeners of a view, told after each Layout of it.</summary>
	public sealed class ViewTreeObserver : Java.Lang.Object
	{
		public interface IOnGlobalLayoutListener { void OnGlobalLayout(); }

		readonly List<IOnGlobalLayoutListener> listeners = new List<IOnGlobalLayoutListener>();

		public event EventHandler GlobalLayout;

		public void AddOnGlobalLayoutListener(IOnGlobalLayoutListener listener) { listeners.Add(listener); }

		public void RemoveOnGlobalLayoutListener(IOnGlobalLayoutListener listener) { listeners.Remove(listener); }

		internal void DispatchOnGlobalLayout()
		{
			foreach (var l in listeners.ToList()) l.OnGlobalLayout();
			GlobalLayout?.Invoke(this, EventArgs.Empty);
		}
	}

	public class View : Java.Lang.Object
	{
		internal const string AndroidNs = "http://schemas.android.com/apk/res/android";


		public class FocusChangeEventArgs : EventArgs
		{
			public FocusChangeEventArgs(bool hasFocus) { HasFocus = hasFocus; }
			public bool HasFocus { get; private set; }
		}

		internal IViewParent parent;
		internal bool attached;
		View focused;
		EventHandler click;
		ViewTreeObserver observer;
		static readonly IBinder token = new Binder();

		public View(Context context) { Context = context; }

		/// <summary>Reads the common attributes; the set stays in AttributeSet for the binding layer.</summary>
		public View(Context context, IAttributeSet attrs) : this(context)
		{
			AttributeSet = attrs;
			var id = ResourceTable.Ref(Attr("id"));
			if (id != null) Id = ResourceTable.Id("id", id[1], true);
			switch (Attr("visibility"))
			{
				case "invisible": Visibility = ViewStates.Invisible; break;
				case "gone": Visibility = ViewStates.Gone; break;
			}
			if (Attr("enabled") == "false") Enabled = false;
			if (Attr("tag") != null) Tag = Text(Attr("tag"));
			if (Attr("contentDescription") != null) ContentDescription = Text(Attr("contentDescription"));
			if (Attr("background") != null) Background = Resources.DrawableFrom(Attr("background"));
		}

		public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs) { }

		public View(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context, attrs) { }

		public View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		/// <summary>The attributes the view was inflated with (null when built in code).</summary>
		public IAttributeSet AttributeSet { get; private set; }

		internal string Attr(string name) { return AttributeSet?.GetAttributeValue(AndroidNs, name); }

		internal static string Text(string raw) { return raw == null ? null : Android.Content.Res.Resources.Unescape(ResourceTable.Resolve(raw)); }

		public Context Context { get; private set; }
		public Resources Resources { get { return Context?.Resources ?? Android.Content.Res.Resources.Instance; } }

		public int Id { get; set; } = -1;
		public ViewStates Visibility { get; set; }
		public bool Enabled { get; set; } = true;
		public bool Activated { get; set; }
		public bool Selected { get; set; }
		public bool Clickable { get; set; }
		public bool Focusable { get; set; }
		public Java.Lang.Object Tag { get; set; }
		public string ContentDescription { get; set; }
		public Drawable Background { get; set; }
		public ViewGroup.LayoutParams LayoutParameters { get; set; }
		public StatusBarVisibility SystemUiVisibility { get; set; }
		public float Alpha { get; set; } = 1f;
		public float TranslationX { get; set; }
		public float TranslationY { get; set; }
		public float ScaleX { get; set; } = 1f;
		public float ScaleY { get; set; } = 1f;
		public float PivotX { get; set; }
		public float PivotY { get; set; }
		public int Left { get; set; }
		public int Top { get; set; }
		public int Right { get; set; }
		public int Bottom { get; set; }
		public int Width { get { return Right - Left; } }
		public int Height { get { return Bottom - Top; } }
		public int MeasuredWidth { get; private set; }
		public int MeasuredHeight { get; private set; }
		public int ScrollY { get; private set; }
		public int PaddingLeft { get; private set; }
		public int PaddingTop { get; private set; }
		public int PaddingRight { get; private set; }
		public int PaddingBottom { get; private set; }
		public IViewParent Parent { get { return parent; } }
		public IBinder WindowToken { get { return attached ? token : null; } }
		public ViewTreeObserver ViewTreeObserver { get { return observer ?? (observer = new ViewTreeObserver()); } }
		public bool IsFocused { get; private set; }

		public View RootView
		{
			get
			{
				var v = this;
				while (v.parent is View p) v = p;
				return v;
			}
		}

		public event EventHandler Click
		{
			add { click += value; Clickable = true; }
			remove { click -= value; }
		}

		public event EventHandler<FocusChangeEventArgs> FocusChange;


		public virtual bool PerformClick()
		{
			click?.Invoke(this, EventArgs.Empty);
			return click != null;
		}

		public void SetBackgroundColor(Color color) { Background = new ColorDrawable(color); }

		public void SetPadding(int left, int top, int right, int bottom) { PaddingLeft = left; PaddingTop = top; PaddingRight = right; PaddingBottom = bottom; }

		public View FindViewById(int id) { return Find(id); }

		public T FindViewById<T>(int id) where T : View { return (T)Find(id); }

		internal virtual View Find(int id) { return Id == id ? this : null; }

		/// <summary>The measured size is the layout size asked for, or the current size.</summary>
		public void Measure(int widthMeasureSpec, int heightMeasureSpec)
		{
			// The measure specs are ignored and no OnMeasure runs. With LayoutParameters of 200 by
			// WrapContent and a current height of 50, the result is 200 by 50, where Android would
			// work the size out from the specs.
			MeasuredWidth = LayoutParameters != null && LayoutParameters.Width > 0 ? LayoutParameters.Width : Width;
			MeasuredHeight = LayoutParameters != null && LayoutParameters.Height > 0 ? LayoutParameters.Height : Height;
		}

		public void Layout(int l, int t, int r, int b)
		{
			var changed = l != Left || t != Top || r != Right || b != Bottom;
			Left = l; Top = t; Right = r; Bottom = b;
			OnLayout(changed, l, t, r, b);
			observer?.DispatchOnGlobalLayout();
		}

		protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom) { }

		protected virtual void OnFinishInflate() { }

		internal void FinishInflate() { OnFinishInflate(); }

		protected virtual void OnAttachedToWindow() { }

		protected virtual void OnDetachedFromWindow() { }

		internal virtual void DispatchAttached(bool value)
		{
			if (attached == value) return;
			attached = value;
			if (value) OnAttachedToWindow(); else OnDetachedFromWindow();
		}

		protected virtual void OnScrollChanged(int l, int t, int oldl, int oldt) { }

		/// <summary>
		/// Invalidate and RequestLayout do nothing here, while Android schedules a redraw or a
		/// layout pass; layout happens only when Layout is called.
		/// </summary>
		public void Invalidate() { }

		public void RequestLayout() { }

		public virtual void Draw(Canvas canvas) { }

		public bool Post(Action action) { Android.App.DeviceHost.Current.Post(action); return true; }

		public bool Post(Java.Lang.IRunnable action) { return Post(action.Run); }

		/// <summary>Takes the focus of its window when focusable, enabled and visible.</summary>
		public bool RequestFocus()
		{
			if (!Focusable || !Enabled || Visibility != ViewStates.Visible) return false;
			var root = RootView;
			var old = root.focused;
			if (old == this) return true;
			root.focused = this;
			if (old != null) { old.IsFocused = false; old.FocusChange?.Invoke(old, new FocusChangeEventArgs(false)); }
			IsFocused = true;
			FocusChange?.Invoke(this, new FocusChangeEventArgs(true));
			return true;
		}

		/// <summary>A clickable, enabled view clicks when the touch goes up, and takes the touch.</summary>
		public virtual bool OnTouchEvent(MotionEvent e)
		{
			// A lone Up clicks here even with no Down before it, while Android clicks only when
			// the view was pressed; no pressed state or long click is kept.
			if (Clickable && Enabled && e.Action == MotionEventActions.Up) PerformClick();
			return Clickable;
		}

		public virtual bool DispatchTouchEvent(MotionEvent e) { return OnTouchEvent(e); }

		/// <summary>Animations end at once: the last frame is applied.</summary>
		public void StartAnimation(Android.Views.Animations.Animation animation) { animation.End(); }

		public void GetLocationInWindow(int[] location) { GetLocationOnScreen(location); }

		public void GetLocationOnScreen(int[] location)
		{
			int x = 0, y = 0;
			// Only Left and Top of each ancestor are summed, so scroll offsets, translations and
			// the window's position are left out, where Android counts them; GetLocationInWindow
			// gives the same result.
			for (View v = this; v != null; v = v.parent as View) { x += v.Left; y += v.Top; }
			location[0] = x; location[1] = y;
		}

		public static View Inflate(Context context, int resource, ViewGroup root) { return LayoutInflater.From(context).Inflate(resource, root); }
	}

	public class ViewGroup : View, IViewParent
	{
		public class LayoutParams : Java.Lang.Object
		{
			public const int MatchParent = -1, FillParent = -1, WrapContent = -2;

			public LayoutParams(int width, int height) { Width = width; Height = height; }

			public LayoutParams(LayoutParams source) : this(source.Width, source.Height) { }

			public LayoutParams(Context c, IAttributeSet attrs)
			{
				Width = Size(c, attrs?.GetAttributeValue(AndroidNs, "layout_width"));
				Height = Size(c, attrs?.GetAttributeValue(AndroidNs, "layout_height"));
			}

			static int Size(Context c, string raw)
			{
				if (raw == null || raw == "wrap_content") return WrapContent;
				if (raw == "match_parent" || raw == "fill_parent") return MatchParent;
				return (int)(c.Resources.Dimension(raw) + 0.5f);
			}

			public int Width { get; set; }
			public int Height { get; set; }
		}

		public class MarginLayoutParams : LayoutParams
		{
			public MarginLayoutParams(int width, int height) : base(width, height) { }
			public MarginLayoutParams(LayoutParams source) : base(source) { }
			public MarginLayoutParams(MarginLayoutParams source) : base(source) { SetMargins(source.LeftMargin, source.TopMargin, source.RightMargin, source.BottomMargin); }
			public MarginLayoutParams(Context c, IAttributeSet attrs) : base(c, attrs) { }

			public int LeftMargin { get; set; }
			public int TopMargin { get; set; }
			public int RightMargin { get; set; }
			public int BottomMargin { get; set; }

			public void SetMargins(int left, int top, int right, int bottom) { LeftMargin = left; TopMargin = top; RightMargin = right; BottomMargin = bottom; }
		}

		readonly List<View> children = new List<View>();

		public ViewGroup(Context context) : base(context) { }
		public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
		public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs) { }
		public ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public int ChildCount { get { return children.Count; } }

		public View GetChildAt(int index) { return index >= 0 && index < children.Count ? children[index] : null; }


		public virtual void AddView(View child) { AddView(child, -1); }

		public virtual void AddView(View child, int index) { AddView(child, index, child.LayoutParameters ?? GenerateDefaultLayoutParams()); }

		public virtual void AddView(View child, LayoutParams @params) { AddView(child, -1, @params); }

		public virtual void AddView(View child, int width, int height) { AddView(child, -1, new LayoutParams(width, height)); }

		/// <summary>Every AddView ends here, as on Android.</summary>
		public virtual void AddView(View child, int index, LayoutParams @params)
		{
			// Android throws IllegalStateException here rather than InvalidOperationException.
			if (child.parent != null) throw new InvalidOperationException("The specified child already has a parent.");
			child.LayoutParameters = @params;
			child.parent = this;
			// An index past the end appends here, while Android throws IndexOutOfBoundsException;
			// a negative index appends, as on Android.
			children.Insert(index < 0 || index > children.Count ? children.Count : index, child);
			if (attached) child.DispatchAttached(true);
		}

		public virtual void RemoveView(View view)
		{
			var i = children.IndexOf(view);
			if (i >= 0) RemoveViewAt(i);
		}

		public virtual void RemoveViewAt(int index)
		{
			var child = children[index];
			children.RemoveAt(index);
			child.parent = null;
			child.DispatchAttached(false);
			OnViewRemoved(child);
		}

		public virtual void OnViewRemoved(View child) { }

		public virtual void RemoveAllViews()
		{
			while (children.Count > 0) RemoveViewAt(children.Count - 1);
		}

		protected virtual LayoutParams GenerateDefaultLayoutParams() { return new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent); }

		public virtual LayoutParams GenerateLayoutParams(IAttributeSet attrs) { return new MarginLayoutParams(Context, attrs); }

		internal override View Find(int id)
		{
			return base.Find(id) ?? children.Select(c => c.Find(id)).FirstOrDefault(v => v != null);
		}

		internal override void DispatchAttached(bool value)
		{
			base.DispatchAttached(value);
			foreach (var c in children.ToList()) c.DispatchAttached(value);
		}

		/// <summary>Children keep the places they have; each is laid out again where it is.</summary>
		protected override void OnLayout(bool changed, int l, int t, int r, int b)
		{
			// On Android this method is abstract and each layout places its children; here a group
			// that does not override it still lays its children out.
			foreach (var c in children.ToList()) c.Layout(c.Left, c.Top, c.Right, c.Bottom);
		}

		public virtual bool OnInterceptTouchEvent(MotionEvent ev) { return false; }

		/// <summary>Unless intercepted, the touch goes to the topmost visible child under it, in the child's coordinates.</summary>
		public override bool DispatchTouchEvent(MotionEvent e)
		{
			// Each event is routed on its own by position, so a Move or Up can reach a different
			// child than its Down; Android keeps the child that took the Down as the target.
			if (!OnInterceptTouchEvent(e))
				for (var i = children.Count - 1; i >= 0; i--)
				{
					var c = children[i];
					float x = e.GetX(), y = e.GetY();
					if (c.Visibility != ViewStates.Visible || x < c.Left || x > c.Right || y < c.Top || y > c.Bottom) continue;
					var ce = e.Copy();
					ce.OffsetLocation(-c.Left, -c.Top);
					if (c.DispatchTouchEvent(ce)) return true;
				}
			return OnTouchEvent(e);
		}
	}

	/// <summary>A window: its decor view holds the content.</summary>
	public class Window : Java.Lang.Object
	{
		internal Window(Context context)
		{
			var decor = new Android.Widget.FrameLayout(context);
			decor.DispatchAttached(true);
			DecorView = decor;
		}

		public View DecorView { get; private set; }
		public WindowManagerFlags Flags { get; private set; }
		public SoftInput SoftInputMode { get; private set; }

		public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) { Flags = (Flags & ~mask) | (flags & mask); }

		public void SetSoftInputMode(SoftInput mode) { SoftInputMode = mode; }
	}
}

namespace Android.Views.InputMethods
{
	public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }

	public enum ShowFlags { Implicit = 1, Forced = 2 }

	/// <summary>The soft keyboard: shown or not.</summary>
	public sealed class InputMethodManager : Java.Lang.Object
	{
		internal static readonly InputMethodManager Instance = new InputMethodManager();

		public bool IsAcceptingText { get; private set; }

		/// <summary>
		/// The window token and flags are ignored. ShowSoftInput below also ignores its view and
		/// always returns true, while Android checks that the view is the one it serves.
		/// </summary>
		public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags) { var was = IsAcceptingText; IsAcceptingText = false; return was; }

		public bool ShowSoftInput(View view, ShowFlags flags) { IsAcceptingText = true; return true; }
	}
}

namespace Android.Views.Animations
{
	public interface IInterpolator
	{
		float GetInterpolation(float input);
	}

	sealed class LinearInterpolator : Java.Lang.Object, IInterpolator
	{
		public float GetInterpolation(float input) { return input; }
	}

	public static class AnimationUtils
	{
		/// <summary>
		/// The id is ignored and the curve is always linear, where Android loads the named
		/// interpolator resource.
		/// </summary>
		public static IInterpolator LoadInterpolator(Context context, int id) { return new LinearInterpolator(); }
	}

	public class Transformation : Java.Lang.Object { }

	public class Animation : Java.Lang.Object
	{
		public long Duration { get; set; }

		public virtual bool WillChangeBounds() { return false; }

		protected virtual void ApplyTransformation(float interpolatedTime, Transformation t) { }

		internal void End() { ApplyTransformation(1f, new Transformation()); }
	}
}
