// Stand-in for Android.App: activities and their lifecycle, the application, dialogs, and the device host that runs them (see README).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.App
{
	public enum Result { Canceled = 0, Ok = -1, FirstUser = 1 }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public string Label { get; set; }
		public string Icon { get; set; }
		public string Theme { get; set; }
		public bool MainLauncher { get; set; }
		public bool NoHistory { get; set; }
		public Type ParentActivity { get; set; }
		public ScreenOrientation ScreenOrientation { get; set; }
		public ConfigChanges ConfigurationChanges { get; set; }
		public SoftInput WindowSoftInputMode { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class IntentFilterAttribute : Attribute
	{
		public IntentFilterAttribute(string[] actions) { Actions = actions; }
		public string[] Actions { get; private set; }
		public string[] Categories { get; set; }
		public string DataScheme { get; set; }
		public string Label { get; set; }
	}

	/// <summary>
	/// The seam for the device stand-in: set DeviceHost.Current to a subclass. The default does Android's part
	/// at once on the calling thread: Post runs the action, StartActivity resolves the intent (its class, or an
	/// [IntentFilter] for its action and scheme) and runs the new activity's lifecycle on a back stack, Finish and
	/// Back unwind it; shown dialogs and toasts are kept in Dialogs and Toasts, intents no activity of the app
	/// takes in ExternalIntents; InstalledPackages are the other packages PackageManager knows.
	/// </summary>
	public class DeviceHost
	{
		public static DeviceHost Current { get; set; } = new DeviceHost();

		/// <summary>The back stack, top last.</summary>
		public List<Activity> Activities { get; } = new List<Activity>();
		public List<Dialog> Dialogs { get; } = new List<Dialog>();
		public List<Toast> Toasts { get; } = new List<Toast>();
		public List<Intent> ExternalIntents { get; } = new List<Intent>();
		public ISet<string> InstalledPackages { get; } = new HashSet<string>();

		public Activity TopActivity { get { return Activities.LastOrDefault(); } }

		/// <summary>Runs the action on the UI thread.</summary>
		public virtual void Post(Action action) { action(); }

		public virtual void PostDelayed(Action action, long delayMillis) { Task.Delay(TimeSpan.FromMilliseconds(delayMillis)).ContinueWith(t => Post(action)); }

		public virtual void ShowToast(Toast toast) { Toasts.Add(toast); }

		public virtual void ShowDialog(Dialog dialog) { Dialogs.Add(dialog); }

		public virtual void DismissDialog(Dialog dialog) { Dialogs.Remove(dialog); }

		public virtual void OpenExternal(Intent intent) { ExternalIntents.Add(intent); }

		/// <summary>The app's activity class an intent names or whose [IntentFilter] takes its action and data scheme.</summary>
		public virtual Type Resolve(Intent intent)
		{
			if (intent.ComponentType != null) return intent.ComponentType;
			// Only the action and data scheme are matched. A filter's categories and data types
			// are never checked, and the first matching type wins.
			return AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetReferencedAssemblies().Any(r => r.Name == "Stubs.Droid"))
				.SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
				.FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && t.GetCustomAttributes<IntentFilterAttribute>().Any(f =>
					f.Actions.Contains(intent.Action) && (f.DataScheme == null || string.Equals(f.DataScheme, intent.Data?.Scheme, StringComparison.OrdinalIgnoreCase))));
		}

		public virtual void StartActivity(Context from, Intent intent)
		{
			var type = Resolve(intent);
			if (type == null) OpenExternal(intent);
			else Post(() => Launch(type, intent));
		}

		public virtual void Finish(Activity activity)
		{
			activity.IsFinishing = true;
			Post(() => Destroy(activity, true));
		}

		/// <summary>The device's back key: a shown dialog first, then the top activity.</summary>
		public virtual void Back()
		{
			var dialog = Dialogs.LastOrDefault();
			if (dialog != null) dialog.OnBackPressed();
			else TopActivity?.OnBackPressed();
		}

		protected virtual void Launch(Type type, Intent intent)
		{
			var at = Activities.FindLastIndex(a => a.GetType() == type);
			if ((intent.Flags & ActivityFlags.ClearTop) != 0 && at >= 0)
			{
				foreach (var a in Activities.Skip(at + 1).Reverse().ToList()) Destroy(a, false);
				var target = Activities[at];
				if ((intent.Flags & ActivityFlags.SingleTop) != 0)
				{
					target.PerformNewIntent(intent);
					target.PerformRestart();
					target.PerformResume();
					return;
				}
				Destroy(target, false);
			}
			// ClearTask empties the stack on its own here, whereas Android honours it only
			// together with NewTask.
			if ((intent.Flags & ActivityFlags.ClearTask) != 0)
				foreach (var a in Enumerable.Reverse(Activities).ToList()) Destroy(a, false);
			var top = TopActivity;
			var activity = (Activity)Activator.CreateInstance(type);
			activity.Intent = intent;
			top?.PerformPause();
			Activities.Add(activity);
			activity.PerformCreate(null);
			if (TopActivity == activity) activity.PerformStart();
			if (TopActivity == activity) activity.PerformResume();
			if (top == null) return;
			top.PerformStop();
			if (type != top.GetType() && top.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true) Destroy(top, false);
		}

		/// <summary>Takes an activity off the stack through pause, stop and destroy; the one below resumes if it was on top.</summary>
		protected void Destroy(Activity activity, bool resumeBelow)
		{
			var wasTop = TopActivity == activity;
			if (!Activities.Remove(activity)) return;
			activity.IsFinishing = true;
			activity.PerformPause();
			if (resumeBelow && wasTop && TopActivity != null)
			{
				TopActivity.PerformRestart();
				TopActivity.PerformResume();
			}
			activity.PerformStop();
			activity.PerformDestroy();
		}

		public virtual bool NavigateUpTo(Activity from, Intent upIntent)
		{
			var type = Resolve(upIntent);
			var at = Activities.FindLastIndex(a => a.GetType() == type && a != from);
			// With no instance below, the up activity is launched, this one is destroyed, and the
			// result is true. Android instead finishes activities down to the task's root and
			// returns false.
			if (at < 0)
			{
				Post(() => { Launch(type, upIntent); Destroy(from, false); });
				return true;
			}
			Post(() =>
			{
				foreach (var a in Activities.Skip(at + 1).Reverse().ToList()) Destroy(a, false);
				Activities[at].PerformRestart();
				Activities[at].PerformResume();
			});
			return true;
		}

		public virtual bool MoveTaskToBack(Activity activity)
		{
			TopActivity?.PerformPause();
			TopActivity?.PerformStop();
			return true;
		}
	}

	public class Application : Context
	{
		static Context context;

		/// <summary>The app's context.</summary>
		public static Context Context { get { return context ?? (context = new Application()); } }
	}

	/// <summary>
	/// Every setter here is empty, so nothing about the bar is kept or shown, whereas on Android
	/// these change the bar's title, home button, logo and custom view.
	/// </summary>
	public class ActionBar : Java.Lang.Object
	{
		public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) { }
		public void SetDisplayShowHomeEnabled(bool showHome) { }
		public void SetDisplayShowTitleEnabled(bool showTitle) { }
		public void SetDisplayShowCustomEnabled(bool showCustom) { }
		public void SetDisplayUseLogoEnabled(bool useLogo) { }
		public void SetHomeButtonEnabled(bool enabled) { }
		public void SetHomeAsUpIndicator(int resId) { }
		public void SetLogo(int resId) { }
		public void SetCustomView(int resId) { }
	}

	/// <summary>An activity; the device host drives its lifecycle through the Perform methods.</summary>
	public class Activity : Context
	{
		Window window;
		ActionBar actionBar;
		LayoutInflater inflater;
		int state;

		public Intent Intent { get; set; }
		public Application Application { get { return (Application)Android.App.Application.Context; } }
		public Window Window { get { return window ?? (window = new Window(this)); } }
		public ActionBar ActionBar { get { return actionBar ?? (actionBar = new ActionBar()); } }
		public LayoutInflater LayoutInflater { get { return inflater ?? (inflater = LayoutInflater.From(this)); } }
		public string Title { get; set; }
		public ScreenOrientation RequestedOrientation { get; set; }
		public WindowFeatures Features { get; private set; }
		public bool IsFinishing { get; internal set; }

		public virtual Intent ParentActivityIntent
		{
			get
			{
				var parent = GetType().GetCustomAttribute<ActivityAttribute>()?.ParentActivity;
				return parent == null ? null : new Intent(this, parent);
			}
		}

		protected virtual void OnCreate(Bundle savedInstanceState) { }
		protected virtual void OnPostCreate(Bundle savedInstanceState) { }
		protected virtual void OnStart() { }
		protected virtual void OnRestart() { }
		protected virtual void OnResume() { }
		protected virtual void OnPause() { }
		protected virtual void OnStop() { }
		protected virtual void OnDestroy() { }
		protected virtual void OnNewIntent(Intent intent) { }
		protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
		protected virtual void OnSaveInstanceState(Bundle outState) { }
		public virtual void OnConfigurationChanged(Configuration newConfig) { }
		public virtual void OnBackPressed() { Finish(); }
		public virtual void OnUserInteraction() { }
		public virtual bool OnTouchEvent(MotionEvent e) { return false; }
		public virtual bool OnCreateOptionsMenu(IMenu menu) { return true; }
		public virtual bool OnPrepareOptionsMenu(IMenu menu) { return true; }
		public virtual bool OnOptionsItemSelected(IMenuItem item) { return false; }
		public virtual View OnCreateView(string name, Context context, IAttributeSet attrs) { return null; }

		/// <summary>A touch on the window: interaction is reported, then the views get it.</summary>
		public virtual bool DispatchTouchEvent(MotionEvent ev)
		{
			if (ev.Action == MotionEventActions.Down) OnUserInteraction();
			return Window.DecorView.DispatchTouchEvent(ev) || OnTouchEvent(ev);
		}

		public virtual void SetContentView(int layoutResID)
		{
			var content = (ViewGroup)Window.DecorView;
			content.RemoveAllViews();
			LayoutInflater.Inflate(layoutResID, content, true);
		}

		public virtual void SetContentView(View view)
		{
			var content = (ViewGroup)Window.DecorView;
			content.RemoveAllViews();
			content.AddView(view, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
		}

		public View FindViewById(int id) { return Window.DecorView.FindViewById(id); }

		public T FindViewById<T>(int id) where T : View { return Window.DecorView.FindViewById<T>(id); }

		/// <summary>
		/// Always returns true and can be called at any time, whereas Android throws when a feature
		/// is requested after content has been added, and returns false for an unsupported one.
		/// </summary>
		public bool RequestWindowFeature(WindowFeatures featureId) { Features |= featureId; return true; }

		public void RunOnUiThread(Action action) { DeviceHost.Current.Post(action); }

		/// <summary>
		/// The request code is dropped and OnActivityResult is never called, unlike Android, which
		/// hands the started activity's result back to this one.
		/// </summary>
		public virtual void StartActivityForResult(Intent intent, int requestCode) { StartActivity(intent); }

		public virtual void Finish() { DeviceHost.Current.Finish(this); }

		/// <summary>
		/// nonRoot is ignored and the result is always true, whereas Android moves the task only
		/// when nonRoot is true or this activity is the task's root, and returns false otherwise.
		/// </summary>
		public bool MoveTaskToBack(bool nonRoot) { return DeviceHost.Current.MoveTaskToBack(this); }

		public bool NavigateUpTo(Intent upIntent) { return DeviceHost.Current.NavigateUpTo(this, upIntent); }

		internal virtual void DispatchFragments(int fragmentState) { }

		// 0 new, 1 created, 2 started, 3 resumed, -1 destroyed
		internal void PerformCreate(Bundle b) { if (state != 0) return; state = 1; OnCreate(b); DispatchFragments(1); OnPostCreate(b); }
		internal void PerformStart() { if (state != 1) return; state = 2; OnStart(); DispatchFragments(3); }
		internal void PerformRestart() { if (state != 1) return; OnRestart(); PerformStart(); }
		internal void PerformResume() { if (state != 2) return; state = 3; OnResume(); DispatchFragments(4); }
		internal void PerformPause() { if (state != 3) return; state = 2; DispatchFragments(3); OnPause(); }
		internal void PerformStop() { if (state != 2) return; state = 1; DispatchFragments(2); OnStop(); }
		internal void PerformDestroy() { if (state != 1) return; state = -1; DispatchFragments(0); OnDestroy(); }
		internal void PerformNewIntent(Intent intent) { Intent = intent; OnNewIntent(intent); }
	}

	/// <summary>A dialog; Show and Dismiss tell the device host. Its views are in Window.DecorView.</summary>
	public class Dialog : Java.Lang.Object
	{
		public Dialog(Context context)
		{
			Context = context;
			Window = new Window(context);
		}

		public Context Context { get; private set; }
		public Window Window { get; private set; }
		public bool IsShowing { get; private set; }
		public bool Cancelable { get; private set; } = true;

		public event EventHandler DismissEvent;

		public void SetCancelable(bool flag) { Cancelable = flag; }

		public void SetContentView(View view)
		{
			var content = (ViewGroup)Window.DecorView;
			content.RemoveAllViews();
			content.AddView(view);
		}

		public View FindViewById(int id) { return Window.DecorView.FindViewById(id); }

		public T FindViewById<T>(int id) where T : View { return Window.DecorView.FindViewById<T>(id); }

		public virtual void Show()
		{
			if (IsShowing) return;
			IsShowing = true;
			DeviceHost.Current.ShowDialog(this);
		}

		public virtual void Dismiss()
		{
			if (!IsShowing) return;
			IsShowing = false;
			DeviceHost.Current.DismissDialog(this);
			DismissEvent?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Back only dismisses and reports no cancel, unlike Android, which cancels a cancelable
		/// dialog, firing its cancel listener, before dismissing it.
		/// </summary>
		public virtual void OnBackPressed() { if (Cancelable) Dismiss(); }
	}

	/// <summary>Title, message, icon, an optional view and buttons; pressing a button calls its handler and dismisses.</summary>
	public class AlertDialog : Dialog
	{
		readonly Dictionary<int, Button> buttons = new Dictionary<int, Button>();

		internal AlertDialog(Context context) : base(context) { }

		public string Title { get; private set; }
		public string Message { get; private set; }
		public int IconId { get; private set; }

		public Button GetButton(int whichButton) { return buttons.TryGetValue(whichButton, out var b) ? b : null; }

		public class Builder : Java.Lang.Object
		{
			readonly Context context;
			string title, message;
			int icon;
			bool cancelable = true;
			View view;
			readonly List<Tuple<int, string, EventHandler<DialogClickEventArgs>>> buttons = new List<Tuple<int, string, EventHandler<DialogClickEventArgs>>>();

			internal Func<Context, AlertDialog> Make = c => new AlertDialog(c);

			public Builder(Context context) { this.context = context; }

			public Builder SetTitle(string title) { this.title = title; return this; }
			public Builder SetTitle(int titleId) { return SetTitle(context.GetString(titleId)); }
			public Builder SetMessage(string message) { this.message = message; return this; }
			public Builder SetMessage(int messageId) { return SetMessage(context.GetString(messageId)); }
			public Builder SetIcon(int iconId) { icon = iconId; return this; }
			public Builder SetCancelable(bool cancelable) { this.cancelable = cancelable; return this; }
			public Builder SetView(View view) { this.view = view; return this; }

			Builder Button(DialogButtonType which, string text, EventHandler<DialogClickEventArgs> handler)
			{
				buttons.Add(Tuple.Create((int)which, text, handler));
				return this;
			}

			public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { return Button(DialogButtonType.Positive, text, handler); }
			public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) { return SetPositiveButton(context.GetString(textId), handler); }
			public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { return Button(DialogButtonType.Negative, text, handler); }
			public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) { return SetNegativeButton(context.GetString(textId), handler); }

			public AlertDialog Create()
			{
				var d = Make(context);
				d.Title = title;
				d.Message = message;
				d.IconId = icon;
				d.SetCancelable(cancelable);
				var layout = new LinearLayout(context) { Orientation = Orientation.Vertical };
				if (view != null) layout.AddView(view);
				foreach (var b in buttons)
				{
					var button = new Button(context) { Text = b.Item2 };
					var which = b.Item1;
					var handler = b.Item3;
					button.Click += (s, e) =>
					{
						handler?.Invoke(d, new DialogClickEventArgs(which));
						d.Dismiss();
					};
					d.buttons[which] = button;
					layout.AddView(button);
				}
				d.SetContentView(layout);
				return d;
			}

			public AlertDialog Show()
			{
				var d = Create();
				d.Show();
				return d;
			}
		}
	}
}
