// Stand-in for MvvmCross 3's Android layer: the setup sequence, the UI-thread dispatcher, the top activity and the debug trace (see README).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Util;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Core;
using Cirrious.CrossCore.Droid.Platform;
using Cirrious.CrossCore.IoC;
using Cirrious.CrossCore.Platform;
using Cirrious.CrossCore.Plugins;
using Cirrious.MvvmCross.Binding.Binders;
using Cirrious.MvvmCross.Binding.Bindings.Target.Construction;
using Cirrious.MvvmCross.Binding.Droid.Views;
using Cirrious.MvvmCross.Droid.Views;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Views;

namespace Cirrious.CrossCore.Droid.Platform
{
	public interface IMvxAndroidCurrentTopActivity
	{
		Activity Activity { get; }
	}

	/// <summary>The device's top activity.</summary>
	public class MvxAndroidCurrentTopActivity : IMvxAndroidCurrentTopActivity
	{
		public Activity Activity { get { return DeviceHost.Current.TopActivity; } }
	}

	/// <summary>Writes the trace to the log.</summary>
	public class MvxDebugTrace : IMvxTrace
	{
		public void Trace(MvxTraceLevel level, string tag, Func<string> message) { Trace(level, tag, message()); }

		public void Trace(MvxTraceLevel level, string tag, string message, params object[] args)
		{
			Trace(level, tag, args == null || args.Length == 0 ? message : string.Format(message, args));
		}

		public void Trace(MvxTraceLevel level, string tag, string message)
		{
			if (level == MvxTraceLevel.Error) Log.Error(tag, message);
			else if (level == MvxTraceLevel.Warning) Log.Warn(tag, message);
			else Log.Debug(tag, message);
		}
	}
}

namespace Cirrious.MvvmCross.Droid.Views
{
	/// <summary>
	/// Shows view models through the presenter on the UI thread. Work asked from the UI thread (the one the
	/// activities are created on) runs at once; from another thread it is posted to the device.
	/// </summary>
	public class MvxAndroidViewDispatcher : IMvxViewDispatcher
	{
		static Thread uiThread;

		public static void NoteUiThread() { uiThread = Thread.CurrentThread; }

		public bool RequestMainThreadAction(Action action)
		{
			if (uiThread == null || uiThread == Thread.CurrentThread) action();
			else DeviceHost.Current.Post(action);
			return true;
		}

		public bool ShowViewModel(MvxViewModelRequest request)
		{
			return RequestMainThreadAction(() => Mvx.Resolve<IMvxAndroidViewPresenter>().Show(request));
		}

		public bool ChangePresentation(MvxPresentationHint hint)
		{
			return RequestMainThreadAction(() => Mvx.Resolve<IMvxAndroidViewPresenter>().ChangePresentation(hint));
		}
	}
}

namespace Cirrious.MvvmCross.Droid.Platform
{
	/// <summary>
	/// The start-up sequence, run once for the app (by its splash screen, or by the first activity started from
	/// outside): the IoC provider, first chance, debug services, then secondary: the plugin bootstrap actions of
	/// the app's assembly, the dispatcher, view model loader and top activity, the app (Initialize), the views
	/// container, the presenter, the target binding factories, the value converters by name, and last chance.
	/// </summary>
	public abstract class MvxAndroidSetup
	{
		static readonly object sync = new object();
		static MvxAndroidSetup instance;

		protected MvxAndroidSetup(Context applicationContext) { ApplicationContext = applicationContext; }

		public Context ApplicationContext { get; private set; }

		/// <summary>Makes and runs the app's setup (the MvxAndroidSetup subclass in the activity's assembly) unless done.</summary>
		public static void EnsureInitialized(Activity activity)
		{
			lock (sync)
			{
				if (instance != null) return;
				var type = activity.GetType().Assembly.GetTypes().First(t => t.IsSubclassOf(typeof(MvxAndroidSetup)) && !t.IsAbstract);
				((MvxAndroidSetup)Activator.CreateInstance(type, activity.ApplicationContext)).Initialize();
			}
		}

		public virtual void Initialize()
		{
			InitializePrimary();
			InitializeSecondary();
			instance = this;
		}

		public virtual void InitializePrimary()
		{
			Mvx.Provider = CreateIocProvider();
			InitializeFirstChance();
			InitializeDebugServices();
		}

		public virtual void InitializeSecondary()
		{
			var appAssembly = GetType().Assembly;
			foreach (var t in appAssembly.GetTypes().Where(IsBootstrapAction))
				t.GetMethod("Run").Invoke(Activator.CreateInstance(t), null);
			var dispatcher = new MvxAndroidViewDispatcher();
			Mvx.RegisterSingleton<IMvxViewDispatcher>(dispatcher);
			Mvx.RegisterSingleton<IMvxMainThreadDispatcher>(dispatcher);
			Mvx.RegisterSingleton<IMvxViewModelLoader>(new MvxViewModelLoader());
			Mvx.RegisterSingleton<IMvxAndroidCurrentTopActivity>(new MvxAndroidCurrentTopActivity());
			var app = CreateApp();
			Mvx.RegisterSingleton(app);
			app.Initialize();
			var views = CreateViewsContainer(ApplicationContext);
			var named = views as MvxAndroidViewsContainer;
			if (named != null) named.ViewAssemblies = AndroidViewAssemblies;
			Mvx.RegisterSingleton(views);
			Mvx.RegisterSingleton(CreateViewPresenter());
			var registry = new MvxTargetBindingFactoryRegistry();
			FillTargetFactories(registry);
			Mvx.RegisterSingleton<IMvxTargetBindingFactoryRegistry>(registry);
			var converters = new MvxValueConverterRegistry();
			converters.Fill(new[] { appAssembly, app.GetType().Assembly });
			Mvx.RegisterSingleton<IMvxValueConverterLookup>(converters);
			InitializeLastChance();
		}

		static bool IsBootstrapAction(Type t)
		{
			if (t.IsAbstract) return false;
			for (var b = t.BaseType; b != null; b = b.BaseType)
				if (b.IsGenericType && b.GetGenericTypeDefinition() == typeof(MvxPluginBootstrapAction<>)) return true;
			return false;
		}

		protected virtual IMvxIoCProvider CreateIocProvider() { return new MvxSimpleIoCContainer(); }

		protected virtual void InitializeFirstChance() { }

		/// <summary>Registers CreateDebugTrace's trace unless an IMvxTrace is registered already.</summary>
		protected virtual void InitializeDebugServices()
		{
			if (!Mvx.CanResolve<IMvxTrace>()) Mvx.RegisterSingleton(CreateDebugTrace());
		}

		protected virtual IMvxTrace CreateDebugTrace() { return new MvxDebugTrace(); }

		protected abstract IMvxApplication CreateApp();

		protected virtual IMvxAndroidViewsContainer CreateViewsContainer(Context applicationContext) { return new MvxAndroidViewsContainer(applicationContext); }

		protected virtual IMvxAndroidViewPresenter CreateViewPresenter() { return new MvxAndroidViewPresenter(); }

		/// <summary>Click, Visible, Hidden and every view property bind without a factory; subclasses add their own.</summary>
		protected virtual void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry) { }

		/// <summary>Where views are looked for: the app's assembly and the stand-ins' views.</summary>
		protected virtual IList<Assembly> AndroidViewAssemblies
		{
			get { return new List<Assembly> { GetType().Assembly, typeof(Android.Views.View).Assembly, typeof(MvxListView).Assembly }; }
		}

		protected virtual void InitializeLastChance() { }
	}
}
