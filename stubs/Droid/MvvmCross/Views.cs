// Stand-in for MvvmCross 3's Android layer: the splash screen, the presenter, the views container and the activities' event sources (see README).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Core;
using Cirrious.CrossCore.Droid.Platform;
using Cirrious.CrossCore.Droid.Views;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Droid.Platform;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Views;

namespace Cirrious.CrossCore.Core
{
	public static class MvxDelegateExtensionMethods
	{
		public static void Raise(this EventHandler handler, object sender) { handler?.Invoke(sender, EventArgs.Empty); }

		public static void Raise<T>(this EventHandler<MvxValueEventArgs<T>> handler, object sender, T value) { handler?.Invoke(sender, new MvxValueEventArgs<T>(value)); }
	}
}

namespace Cirrious.CrossCore.Droid.Views
{
	public class MvxStartActivityForResultParameters
	{
		public MvxStartActivityForResultParameters(Intent intent, int requestCode) { Intent = intent; RequestCode = requestCode; }
		public Intent Intent { get; private set; }
		public int RequestCode { get; private set; }
	}

	public class MvxActivityResultParameters
	{
		public MvxActivityResultParameters(int requestCode, Result resultCode, Intent data) { RequestCode = requestCode; ResultCode = resultCode; Data = data; }
		public int RequestCode { get; private set; }
		public Result ResultCode { get; private set; }
		public Intent Data { get; private set; }
	}

	/// <summary>An activity that tells its lifecycle as events.</summary>
	public interface IMvxEventSourceActivity
	{
		event EventHandler DisposeCalled;
		event EventHandler<MvxValueEventArgs<Bundle>> CreateWillBeCalled;
		event EventHandler<MvxValueEventArgs<Bundle>> CreateCalled;
		event EventHandler DestroyCalled;
		event EventHandler<MvxValueEventArgs<Intent>> NewIntentCalled;
		event EventHandler ResumeCalled;
		event EventHandler PauseCalled;
		event EventHandler StartCalled;
		event EventHandler RestartCalled;
		event EventHandler StopCalled;
		event EventHandler<MvxValueEventArgs<Bundle>> SaveInstanceStateCalled;
		event EventHandler<MvxValueEventArgs<MvxStartActivityForResultParameters>> StartActivityForResultCalled;
		event EventHandler<MvxValueEventArgs<MvxActivityResultParameters>> ActivityResultCalled;
	}
}

namespace Cirrious.MvvmCross.Droid.Views
{
	/// <summary>An activity that shows a view model through its binding context.</summary>
	public interface IMvxAndroidView : IMvxBindingContextOwner, IMvxLayoutInflaterHolder
	{
		object DataContext { get; set; }
		IMvxViewModel ViewModel { get; set; }
	}

	public static class MvxActivityViewExtensions
	{
		/// <summary>
		/// On create (once the base OnCreate ran): the setup runs if it has not, and a view without a view model gets
		/// the one its intent's request names (or, started from outside, the type of its ViewModel property),
		/// loaded by IMvxViewModelLoader. On destroy its bindings are let go.
		/// </summary>
		public static void AddEventListeners(this IMvxEventSourceActivity activity)
		{
			var view = (IMvxAndroidView)activity;
			activity.CreateCalled += (s, e) =>
			{
				var a = (Activity)view;
				MvxAndroidViewDispatcher.NoteUiThread();
				MvxAndroidSetup.EnsureInitialized(a);
				if (view.ViewModel != null) return;
				var request = Mvx.Resolve<IMvxAndroidViewsContainer>().GetRequestFor(a.Intent)
					?? new MvxViewModelRequest(DefaultViewModelType(view.GetType()));
				view.ViewModel = Mvx.Resolve<IMvxViewModelLoader>().LoadViewModel(request, null);
			};
			activity.DestroyCalled += (s, e) => view.BindingContext?.ClearAllBindings();
		}

		static Type DefaultViewModelType(Type viewType)
		{
			for (var t = viewType; t != null; t = t.BaseType)
			{
				var p = t.GetProperty("ViewModel", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
				if (p != null && !p.PropertyType.IsInterface && !p.PropertyType.IsAbstract && typeof(IMvxViewModel).IsAssignableFrom(p.PropertyType))
					return p.PropertyType;
			}
			throw new InvalidOperationException("No view model type for " + viewType.Name);
		}
	}

	/// <summary>Runs the app's Setup (once) when it is created, then shows the app's start view model when resumed.</summary>
	public abstract class MvxSplashScreenActivity : Activity
	{
		readonly int resourceId;

		protected MvxSplashScreenActivity(int resourceId) { this.resourceId = resourceId; }

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			MvxAndroidViewDispatcher.NoteUiThread();
			SetContentView(resourceId);
			MvxAndroidSetup.EnsureInitialized(this);
		}

		protected override void OnResume()
		{
			base.OnResume();
			var start = Mvx.Resolve<IMvxApplication>().StartViewModelType;
			Mvx.Resolve<IMvxViewDispatcher>().ShowViewModel(new MvxViewModelRequest(start));
		}
	}

	public interface IMvxAndroidViewsContainer
	{
		Type GetViewType(Type viewModelType);
		Intent GetIntentFor(MvxViewModelRequest request);
		MvxViewModelRequest GetRequestFor(Intent intent);
	}

	/// <summary>
	/// View model to activity by name (XViewModel to XView) in the view assemblies, or as Add maps it. The intent
	/// carries an id under "MvxLaunchData"; the request itself waits in memory until the activity takes it.
	/// </summary>
	public class MvxAndroidViewsContainer : IMvxAndroidViewsContainer
	{
		const string Extra = "MvxLaunchData";
		static readonly ConcurrentDictionary<string, MvxViewModelRequest> requests = new ConcurrentDictionary<string, MvxViewModelRequest>();
		static int next;
		readonly ConcurrentDictionary<Type, Type> views = new ConcurrentDictionary<Type, Type>();

		public MvxAndroidViewsContainer(Context applicationContext) { ApplicationContext = applicationContext; }

		public Context ApplicationContext { get; private set; }

		/// <summary>Set by the setup to its AndroidViewAssemblies.</summary>
		public IList<Assembly> ViewAssemblies { get; set; } = new List<Assembly>();

		public void Add(Type viewModelType, Type viewType) { views[viewModelType] = viewType; }

		public virtual Type GetViewType(Type viewModelType)
		{
			return views.GetOrAdd(viewModelType, vm =>
			{
				var name = (vm.Name.EndsWith("ViewModel") ? vm.Name.Substring(0, vm.Name.Length - 9) : vm.Name) + "View";
				return ViewAssemblies.Distinct().SelectMany(a => a.GetTypes())
					.FirstOrDefault(t => t.Name == name && !t.IsAbstract && typeof(Activity).IsAssignableFrom(t))
					?? throw new KeyNotFoundException("No view for " + vm.FullName);
			});
		}

		public virtual Intent GetIntentFor(MvxViewModelRequest request)
		{
			var intent = new Intent(ApplicationContext, GetViewType(request.ViewModelType));
			var id = Interlocked.Increment(ref next).ToString();
			requests[id] = request;
			return intent.PutExtra(Extra, id);
		}

		public virtual MvxViewModelRequest GetRequestFor(Intent intent)
		{
			MvxViewModelRequest request;
			var id = intent?.GetStringExtra(Extra);
			return id != null && requests.TryRemove(id, out request) ? request : null;
		}
	}

	public interface IMvxAndroidViewPresenter
	{
		void Show(MvxViewModelRequest request);
		void ChangePresentation(MvxPresentationHint hint);
	}

	/// <summary>Starts the request's activity from the top activity (or the app's context); a close hint finishes the activity showing that view model.</summary>
	public class MvxAndroidViewPresenter : IMvxAndroidViewPresenter
	{
		protected Activity Activity { get { return Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity; } }

		public virtual void Show(MvxViewModelRequest request)
		{
			var intent = Mvx.Resolve<IMvxAndroidViewsContainer>().GetIntentFor(request);
			var activity = Activity;
			if (activity != null)
			{
				activity.StartActivity(intent);
				return;
			}
			intent.AddFlags(ActivityFlags.NewTask);
			Application.Context.StartActivity(intent);
		}

		public virtual void ChangePresentation(MvxPresentationHint hint)
		{
			var close = hint as MvxClosePresentationHint;
			if (close == null) return;
			var activity = DeviceHost.Current.Activities.LastOrDefault(a => (a as IMvxAndroidView)?.ViewModel == close.ViewModelToClose);
			if (activity != null) activity.Finish();
			else Android.Util.Log.Warn("MvxAndroidViewPresenter", "No activity shows " + close.ViewModelToClose);
		}
	}
}
