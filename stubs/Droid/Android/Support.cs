// Stand-in for the Android support libraries (v4, v7): fragments and their manager, the pager, the drawer, AppCompat (see README).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.Widget;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;

namespace Android.Support.V4.App
{
	using View = Android.Views.View;

	/// <summary>A fragment; its manager moves it through the lifecycle with its activity.</summary>
	public class Fragment : Java.Lang.Object
	{
		// 0 new, 1 created, 2 view and activity created, 3 started, 4 resumed
		internal int state;
		internal int containerId;

		public FragmentActivity Activity { get; internal set; }
		public View View { get; internal set; }
		public string Tag { get; internal set; }
		public int Id { get { return containerId; } }
		public bool IsAdded { get; internal set; }
		public Bundle Arguments { get; set; }
		public Resources Resources { get { return Activity?.Resources ?? Resources.Instance; } }
		public FragmentManager FragmentManager { get { return Activity?.SupportFragmentManager; } }

		public void StartActivity(Intent intent) { Activity.StartActivity(intent); }

		public virtual void OnAttach(Android.App.Activity activity) { }
		public virtual void OnCreate(Bundle savedInstanceState) { }
		public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) { return null; }
		public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
		public virtual void OnActivityCreated(Bundle savedInstanceState) { }
		public virtual void OnStart() { }
		public virtual void OnResume() { }
		public virtual void OnPause() { }
		public virtual void OnStop() { }
		public virtual void OnDestroyView() { }
		public virtual void OnDestroy() { }
		public virtual void OnDetach() { }
		public virtual void OnSaveInstanceState(Bundle outState) { }
		public virtual void OnActivityResult(int requestCode, int resultCode, Intent data) { }

		/// <summary>
		/// OnCreate, OnActivityCreated and the view callbacks always get a null bundle in this
		/// stub, and nothing calls OnSaveInstanceState, so unlike Android a fragment never gets its
		/// saved state back.
		/// </summary>
		internal void MoveTo(int target)
		{
			while (state < target)
			{
				var from = state++;
				if (from == 0) { OnAttach(Activity); OnCreate(null); }
				else if (from == 1) { CreateView(); OnActivityCreated(null); }
				else if (from == 2) { OnStart(); Started(); }
				else OnResume();
			}
			while (state > target)
			{
				var from = state--;
				if (from == 4) OnPause();
				else if (from == 3) OnStop();
				else if (from == 2) DestroyView();
				else { OnDestroy(); OnDetach(); Activity = null; }
			}
		}

		internal virtual void CreateView()
		{
			var container = containerId == 0 ? null : Activity.FindViewById(containerId) as ViewGroup;
			View = OnCreateView(Activity.LayoutInflater, container, null);
			if (View == null) return;
			container?.AddView(View);
			OnViewCreated(View, null);
		}

		internal virtual void Started() { }

		internal virtual void DestroyView()
		{
			OnDestroyView();
			(View?.Parent as ViewGroup)?.RemoveView(View);
			View = null;
		}
	}

	/// <summary>Shows the dialog it makes while started; dismissing the dialog removes the fragment.</summary>
	public class DialogFragment : Fragment
	{
		public Dialog Dialog { get; private set; }

		public virtual Dialog OnCreateDialog(Bundle savedInstanceState) { return new Dialog(Activity); }

		public void Show(FragmentManager manager, string tag) { manager.BeginTransaction().Add(this, tag).Commit(); }

		public virtual void Dismiss() { if (IsAdded) FragmentManager.BeginTransaction().Remove(this).Commit(); }

		internal override void CreateView()
		{
			View = OnCreateView(Activity.LayoutInflater, null, null);
			Dialog = OnCreateDialog(null);
			if (View != null) { Dialog.SetContentView(View); OnViewCreated(View, null); }
			Dialog.DismissEvent += (s, e) => Dismiss();
		}

		internal override void Started() { Dialog?.Show(); }

		internal override void DestroyView()
		{
			OnDestroyView();
			Dialog?.Dismiss();
			View = null;
		}
	}

	public class ListFragment : Fragment
	{
		IListAdapter adapter;

		public ListView ListView { get; private set; }

		public IListAdapter ListAdapter
		{
			get { return adapter; }
			set { adapter = value; if (ListView != null) ListView.Adapter = value; }
		}

		public virtual void OnListItemClick(ListView l, View v, int position, long id) { }

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			ListView = new ListView(Activity) { Adapter = adapter };
			ListView.ItemClick += (s, e) => OnListItemClick(ListView, e.View, e.Position, e.Id);
			return ListView;
		}
	}

	public class FragmentActivity : Android.App.Activity
	{
		FragmentManager manager;

		public FragmentManager SupportFragmentManager { get { return manager ?? (manager = new FragmentManager(this)); } }

		internal override void DispatchFragments(int fragmentState) { SupportFragmentManager.Dispatch(fragmentState); }

		/// <summary>Back pops the fragment back stack first.</summary>
		public override void OnBackPressed()
		{
			if (!SupportFragmentManager.PopBackStackImmediate()) base.OnBackPressed();
		}
	}

	/// <summary>Runs transactions at once; fragments follow the activity's state.</summary>
	public class FragmentManager : Java.Lang.Object
	{
		public interface IOnBackStackChangedListener { void OnBackStackChanged(); }

		readonly FragmentActivity activity;
		readonly List<Fragment> added = new List<Fragment>();
		readonly List<FragmentTransaction> stack = new List<FragmentTransaction>();
		readonly List<IOnBackStackChangedListener> listeners = new List<IOnBackStackChangedListener>();
		int state;

		internal FragmentManager(FragmentActivity activity) { this.activity = activity; }

		public IList<Fragment> Fragments { get { return added.ToList(); } }
		public int BackStackEntryCount { get { return stack.Count; } }

		public FragmentTransaction BeginTransaction() { return new FragmentTransaction(this); }
		/// <summary>
		/// Searches only the fragments that are currently added; Android also searches fragments
		/// held on the back stack for that id.
		/// </summary>
		public Fragment FindFragmentById(int id) { return added.LastOrDefault(f => f.containerId == id); }
		public void AddOnBackStackChangedListener(IOnBackStackChangedListener listener) { listeners.Add(listener); }


		public bool PopBackStackImmediate()
		{
			if (stack.Count == 0) return false;
			var t = stack[stack.Count - 1];
			stack.RemoveAt(stack.Count - 1);
			t.Undo();
			Notify();
			return true;
		}

		internal void Dispatch(int s)
		{
			state = s;
			foreach (var f in added.ToList()) f.MoveTo(s);
		}

		internal void Add(Fragment f)
		{
			f.Activity = activity;
			f.IsAdded = true;
			added.Add(f);
			f.MoveTo(state);
		}

		/// <summary>A fragment kept for the back stack stays created; others are destroyed.</summary>
		internal void Remove(Fragment f, bool keep)
		{
			added.Remove(f);
			f.IsAdded = false;
			f.MoveTo(keep ? Math.Min(1, f.state) : 0);
		}

		internal void Push(FragmentTransaction t) { stack.Add(t); Notify(); }

		void Notify() { foreach (var l in listeners.ToList()) l.OnBackStackChanged(); }
	}

	public class FragmentTransaction : Java.Lang.Object
	{
		readonly FragmentManager manager;
		readonly List<Action<bool>> ops = new List<Action<bool>>();
		readonly List<Action> undo = new List<Action>();
		bool backStack;

		internal FragmentTransaction(FragmentManager manager) { this.manager = manager; }

		public FragmentTransaction Add(int containerViewId, Fragment fragment) { return Add(containerViewId, fragment, null); }
		public FragmentTransaction Add(Fragment fragment, string tag) { return Add(0, fragment, tag); }

		public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag)
		{
			ops.Add(keep =>
			{
				fragment.containerId = containerViewId;
				fragment.Tag = tag;
				manager.Add(fragment);
				undo.Add(() => manager.Remove(fragment, false));
			});
			return this;
		}

		public FragmentTransaction Replace(int containerViewId, Fragment fragment) { return Replace(containerViewId, fragment, null); }

		public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag)
		{
			ops.Add(keep =>
			{
				foreach (var old in manager.Fragments.Where(f => f.containerId == containerViewId && f != fragment))
				{
					manager.Remove(old, keep);
					undo.Add(() => manager.Add(old));
				}
			});
			return Add(containerViewId, fragment, tag);
		}

		public FragmentTransaction Remove(Fragment fragment)
		{
			ops.Add(keep =>
			{
				manager.Remove(fragment, keep);
				undo.Add(() => manager.Add(fragment));
			});
			return this;
		}

		public FragmentTransaction AddToBackStack(string name) { backStack = true; return this; }

		/// <summary>
		/// Always returns 0 in this stub; Android returns the back stack entry's id when
		/// AddToBackStack was called and a negative number otherwise.
		/// </summary>
		public int Commit()
		{
			foreach (var op in ops) op(backStack);
			if (backStack) manager.Push(this);
			return 0;
		}


		internal void Undo() { for (var i = undo.Count - 1; i >= 0; i--) undo[i](); }
	}

	/// <summary>
	/// The support library's alert dialog, as the framework one. It is here rather than in V7.App because the
	/// code reaches it through the support usings, and also imports Android.App beside V7.App elsewhere.
	/// </summary>
	public class AlertDialog : Android.App.AlertDialog
	{
		AlertDialog(Context context) : base(context) { }

		public new class Builder : Java.Lang.Object
		{
			readonly Android.App.AlertDialog.Builder builder;

			public Builder(Context context) { builder = new Android.App.AlertDialog.Builder(context) { Make = c => new AlertDialog(c) }; }

			public Builder SetTitle(string title) { builder.SetTitle(title); return this; }
			public Builder SetMessage(string message) { builder.SetMessage(message); return this; }
			public Builder SetIcon(int iconId) { builder.SetIcon(iconId); return this; }
			public Builder SetCancelable(bool cancelable) { builder.SetCancelable(cancelable); return this; }
			public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) { builder.SetPositiveButton(textId, handler); return this; }
			public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) { builder.SetNegativeButton(textId, handler); return this; }
			public AlertDialog Show() { return (AlertDialog)builder.Show(); }
		}
	}

	/// <summary>Each page is a fragment added to the pager's container.</summary>
	public abstract class FragmentStatePagerAdapter : Android.Support.V4.View.PagerAdapter
	{
		readonly FragmentManager manager;

		public FragmentStatePagerAdapter(FragmentManager fm) { manager = fm; }

		public abstract Fragment GetItem(int position);

		public override Java.Lang.Object InstantiateItem(View container, int position)
		{
			var f = GetItem(position);
			manager.BeginTransaction().Add(container.Id, f).Commit();
			return f;
		}

		/// <summary>
		/// Removes the fragment without saving its state, unlike Android's
		/// FragmentStatePagerAdapter, which keeps that state and restores it when the page is made
		/// again.
		/// </summary>
		public override void DestroyItem(View container, int position, Java.Lang.Object @object)
		{
			manager.BeginTransaction().Remove((Fragment)@object).Commit();
		}
	}
}

namespace Android.Support.V4.View
{
	using View = Android.Views.View;

	public abstract class PagerAdapter : Java.Lang.Object
	{
		internal event Action Changed;

		public abstract int Count { get; }
		public virtual Java.Lang.Object InstantiateItem(View container, int position) { throw new NotSupportedException(); }
		public virtual void DestroyItem(View container, int position, Java.Lang.Object @object) { }
		public virtual void NotifyDataSetChanged() { Changed?.Invoke(); }
	}

	/// <summary>
	/// Keeps the current page and its neighbours (OffscreenPageLimit) made; changing the current page tells
	/// the listeners as Android does: settling (smooth only), selected, scrolled to it, idle (smooth only).
	/// </summary>
	public class ViewPager : ViewGroup
	{
		public const int ScrollStateIdle = 0, ScrollStateDragging = 1, ScrollStateSettling = 2;

		public interface IOnPageChangeListener
		{
			void OnPageScrollStateChanged(int state);
			void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels);
			void OnPageSelected(int position);
		}

		public interface IPageTransformer
		{
			void TransformPage(View page, float position);
		}

		PagerAdapter adapter;
		int current;
		readonly Dictionary<int, Java.Lang.Object> pages = new Dictionary<int, Java.Lang.Object>();
		readonly List<IOnPageChangeListener> listeners = new List<IOnPageChangeListener>();
		IOnPageChangeListener listener;

		public ViewPager(Context context) : base(context) { }
		public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { }

		/// <summary>
		/// Not clamped in this stub: Android raises any limit below 1 to 1, while here 0 keeps only
		/// the current page made and a negative limit makes Populate fail.
		/// </summary>
		public int OffscreenPageLimit { get; set; } = 1;
		public IPageTransformer PageTransformer { get; private set; }

		public PagerAdapter Adapter
		{
			get { return adapter; }
			set
			{
				if (adapter != null) { adapter.Changed -= Reset; Clear(); }
				adapter = value;
				current = 0;
				if (adapter != null) adapter.Changed += Reset;
				Populate();
			}
		}

		public int CurrentItem { get { return current; } set { SetCurrentItem(value, true); } }

		public void SetCurrentItem(int item) { SetCurrentItem(item, true); }

		public void SetCurrentItem(int item, bool smoothScroll)
		{
			if (adapter == null || adapter.Count == 0) return;
			item = Math.Max(0, Math.Min(adapter.Count - 1, item));
			if (item == current) return;
			current = item;
			Populate();
			if (smoothScroll) foreach (var l in Listeners()) l.OnPageScrollStateChanged(ScrollStateSettling);
			foreach (var l in Listeners()) l.OnPageSelected(item);
			foreach (var l in Listeners()) l.OnPageScrolled(item, 0f, 0);
			if (smoothScroll) foreach (var l in Listeners()) l.OnPageScrollStateChanged(ScrollStateIdle);
		}

		IEnumerable<IOnPageChangeListener> Listeners() { return (listener == null ? listeners : listeners.Concat(new[] { listener })).ToList(); }

		public void SetOnPageChangeListener(IOnPageChangeListener l) { listener = l; }

		/// <summary>
		/// The transformer is only stored: no page is ever passed to it and the drawing order flag
		/// is ignored, whereas Android calls TransformPage for each page as it scrolls.
		/// </summary>
		public void SetPageTransformer(bool reverseDrawingOrder, IPageTransformer transformer) { PageTransformer = transformer; }

		void Clear()
		{
			foreach (var p in pages.ToList()) adapter.DestroyItem(this, p.Key, p.Value);
			pages.Clear();
		}

		void Reset() { Clear(); Populate(); }

		void Populate()
		{
			if (adapter == null) return;
			var want = Enumerable.Range(current - OffscreenPageLimit, 2 * OffscreenPageLimit + 1).Where(p => p >= 0 && p < adapter.Count).ToList();
			foreach (var p in pages.Where(p => !want.Contains(p.Key)).ToList())
			{
				adapter.DestroyItem(this, p.Key, p.Value);
				pages.Remove(p.Key);
			}
			foreach (var p in want.Where(p => !pages.ContainsKey(p)))
				pages[p] = adapter.InstantiateItem(this, p);
		}
	}

	public interface IViewPropertyAnimatorListener
	{
		void OnAnimationCancel(View view);
		void OnAnimationEnd(View view);
		void OnAnimationStart(View view);
	}

	/// <summary>Start applies the end values at once and tells the listener it started and ended.</summary>
	public sealed class ViewPropertyAnimatorCompat : Java.Lang.Object
	{
		readonly View view;
		readonly List<Action> changes = new List<Action>();
		IViewPropertyAnimatorListener listener;

		internal ViewPropertyAnimatorCompat(View view) { this.view = view; }

		ViewPropertyAnimatorCompat Change(Action change) { changes.Add(change); return this; }

		public ViewPropertyAnimatorCompat TranslationY(float value) { return Change(() => view.TranslationY = value); }
		public ViewPropertyAnimatorCompat Alpha(float value) { return Change(() => view.Alpha = value); }
		public ViewPropertyAnimatorCompat ScaleX(float value) { return Change(() => view.ScaleX = value); }
		public ViewPropertyAnimatorCompat ScaleY(float value) { return Change(() => view.ScaleY = value); }
		public ViewPropertyAnimatorCompat SetDuration(long value) { return this; }
		public ViewPropertyAnimatorCompat SetInterpolator(IInterpolator value) { return this; }
		public ViewPropertyAnimatorCompat SetListener(IViewPropertyAnimatorListener value) { listener = value; return this; }

		public void Start()
		{
			listener?.OnAnimationStart(view);
			foreach (var c in changes) c();
			listener?.OnAnimationEnd(view);
		}
	}

	public static class ViewCompat
	{
		public static void SetPivotX(View view, float value) { view.PivotX = value; }
		public static void SetPivotY(View view, float value) { view.PivotY = value; }
		public static void SetTranslationY(View view, float value) { view.TranslationY = value; }
		public static void SetAlpha(View view, float value) { view.Alpha = value; }
		public static void SetScaleX(View view, float value) { view.ScaleX = value; }
		public static void SetScaleY(View view, float value) { view.ScaleY = value; }
		public static ViewPropertyAnimatorCompat Animate(View view) { return new ViewPropertyAnimatorCompat(view); }
	}
}

namespace Android.Support.V4.Widget
{
	using View = Android.Views.View;

	/// <summary>Drawers open and close at once, telling the listener: settling, opened or closed, idle.</summary>
	public class DrawerLayout : ViewGroup
	{
		public const int StateIdle = 0, StateDragging = 1, StateSettling = 2;

		public interface IDrawerListener
		{
			void OnDrawerClosed(View drawerView);
			void OnDrawerOpened(View drawerView);
			void OnDrawerSlide(View drawerView, float slideOffset);
			void OnDrawerStateChanged(int newState);
		}

		readonly HashSet<View> open = new HashSet<View>();
		IDrawerListener listener;

		public DrawerLayout(Context context) : base(context) { }
		public DrawerLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public void SetDrawerListener(IDrawerListener l) { listener = l; }
		/// <summary>
		/// Both do nothing in this stub; Android draws the drawer shadow and the status bar
		/// background.
		/// </summary>
		public void SetDrawerShadow(int resId, int gravity) { }
		public void SetStatusBarBackgroundColor(int color) { }
		public bool IsDrawerOpen(View drawer) { return open.Contains(drawer); }

		public void CloseDrawer(View drawer) { Move(drawer, false); }

		void Move(View drawer, bool opening)
		{
			if (drawer == null || open.Contains(drawer) == opening) return;
			if (opening) open.Add(drawer); else open.Remove(drawer);
			listener?.OnDrawerStateChanged(StateSettling);
			listener?.OnDrawerSlide(drawer, opening ? 1f : 0f);
			if (opening) listener?.OnDrawerOpened(drawer); else listener?.OnDrawerClosed(drawer);
			listener?.OnDrawerStateChanged(StateIdle);
		}
	}
}

namespace Android.Support.V7.Widget
{
	public class Toolbar : ViewGroup
	{
		public Toolbar(Context context) : base(context) { }
		public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}
}

namespace Android.Support.V7.App
{
	using View = Android.Views.View;

	public class ActionBar : Android.App.ActionBar
	{
		public float Elevation { get; set; }
	}

	public class AppCompatActivity : FragmentActivity
	{
		public ActionBar SupportActionBar { get; private set; }

		/// <summary>
		/// Any toolbar gives a fresh ActionBar that keeps no reference to it, and each call
		/// replaces the previous one; Android wraps the given toolbar.
		/// </summary>
		public void SetSupportActionBar(Android.Support.V7.Widget.Toolbar toolbar) { SupportActionBar = toolbar == null ? null : new ActionBar(); }
	}

	public class ActionBarActivity : AppCompatActivity { }

	public class ActionBarDrawerToggle : Java.Lang.Object, DrawerLayout.IDrawerListener
	{
		/// <summary>
		/// The arguments are ignored and the listener methods below do nothing; Android's toggle
		/// updates the home indicator as the drawer moves.
		/// </summary>
		public ActionBarDrawerToggle(Android.App.Activity activity, DrawerLayout drawerLayout, int openDrawerContentDescRes, int closeDrawerContentDescRes) { }


		public virtual void OnDrawerClosed(View drawerView) { }
		public virtual void OnDrawerOpened(View drawerView) { }
		public virtual void OnDrawerSlide(View drawerView, float slideOffset) { }
		public virtual void OnDrawerStateChanged(int newState) { }
		public void SyncState() { }
		public void OnConfigurationChanged(Configuration newConfig) { }
		/// <summary>
		/// Always false in this stub; Android returns true and toggles the drawer when the item is
		/// Home and the drawer indicator is enabled.
		/// </summary>
		public bool OnOptionsItemSelected(IMenuItem item) { return false; }
	}
}
