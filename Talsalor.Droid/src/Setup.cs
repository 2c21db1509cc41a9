/*
 * Configures the Android MvvmCross startup for the app. It adds crash reporting, rating-prompt
 * settings and analytics, and registers logging, plugins and config services at the framework's
 * first-chance, debug, secondary and last-chance hooks. It also adds custom binding and view
 * lookup and builds an Autofac container that the framework then uses for dependency resolution.
 * The presenter, views container and App object are created here too.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Acr.Settings;
using Android.Content;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Autofac;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Droid.Platform;
using Cirrious.CrossCore.IoC;
using Cirrious.CrossCore.Platform;
using Cirrious.MvvmCross.Binding.Bindings.Target.Construction;
using Cirrious.MvvmCross.Droid.Fragging.Fragments;
using Cirrious.MvvmCross.Droid.Platform;
using Cirrious.MvvmCross.Droid.Views;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Plugins.File;
using Cirrious.MvvmCross.Plugins.DownloadCache;
using HockeyApp.Android;
using Talsalor.Services;
using Talsalor.Startup;
using Talsalor.ViewModels;
using Talsalor.Droid.Bindings;
using Talsalor.Droid.Components;
using Talsalor.Droid.MvvmCross;
using Talsalor.Droid.Startup;
using Talsalor.Droid.Helpers;
using Talsalor.Droid.Views;
using Plugin.Toasts;
using Talsalor.Properties;
using Segment;

namespace Talsalor.Droid
{
	public class Setup : MvxAndroidSetup
	{
		public Setup(Context applicationContext) : base(applicationContext)
		{
		}

		private const string analytics_WriteKey = "YOUR_SEGMENT_WRITE_KEY";

		protected override IMvxTrace CreateDebugTrace()
		{
			return new MvxDebugTrace();
		}

		public override void InitializeSecondary()
		{
			// Crashes are reported through HockeyApp, with the listener below making uploads
			// automatic.
			CrashManager.Register(ApplicationContext, "YOUR_HOCKEYAPP_APP_ID", new MyCrashManagerListener());

			// The rating prompt can appear after two uses with no waiting period, and "remind
			// later" postpones it by one day.
			AuditApp.Android.AndroidPlaystoreAudit.Instance.UsesUntilPrompt = 2;
			AuditApp.Android.AndroidPlaystoreAudit.Instance.TimeUntilPrompt = TimeSpan.FromDays(0);
			AuditApp.Android.AndroidPlaystoreAudit.Instance.RemindLaterTimeToWait = TimeSpan.FromDays(1);
			AuditApp.Android.AndroidPlaystoreAudit.Instance.PromptTitle = Resources.RateRequest;
			AuditApp.Android.AndroidPlaystoreAudit.Instance.ReviewAppStoreButtonText = Resources.RateYes;
			AuditApp.Android.AndroidPlaystoreAudit.Instance.RemindLaterButtonText = Resources.RateLater;
			AuditApp.Android.AndroidPlaystoreAudit.Instance.DontRemindButtonText = Resources.RateNo;

			//Initialize with write key
			Analytics.Initialize(analytics_WriteKey);
			// The Segment client is initialised with the write key before this wrapper runs.
			AnalyticsUtils.Analytics.Init();

			//SetInstance of Context to custom class.
			TalsalorTrackingContext.SetInstance(new TrackingContext());

			base.InitializeSecondary();
		}

		protected override void InitializeDebugServices()
		{
			// This resolves the IMvxTrace registered in InitializeFirstChance, so it depends on
			// that hook having run first.
			Mvx.RegisterSingleton<ILoggerService>(new LoggerService(Mvx.Resolve<IMvxTrace>()));
			base.InitializeDebugServices();
		}

		protected override void InitializeFirstChance()
		{
			Mvx.RegisterSingleton<IMvxTrace>(new MvxDebugTrace());
			base.InitializeFirstChance();
		}

		protected override void InitializeLastChance()
		{
			// Both plugins are loaded before ConfigService is built, and IocConstruct fills its
			// constructor arguments from the container.
			Cirrious.MvvmCross.Plugins.File.PluginLoader.Instance.EnsureLoaded();
			Cirrious.MvvmCross.Plugins.DownloadCache.PluginLoader.Instance.EnsureLoaded();
			Mvx.RegisterSingleton<IConfigService>(Mvx.IocConstruct<ConfigService>());
			base.InitializeLastChance();
		}

		protected override void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
		{
			base.FillTargetFactories(registry);

			// Bindings to "Visibility" on a ProgressBar go through
			// ProgressBarVisibilityTargetBinding instead of the default property binding.
			registry.RegisterPropertyInfoBindingFactory(typeof(ProgressBarVisibilityTargetBinding), typeof(global::Android.Widget.ProgressBar),
				"Visibility");
		}

		protected override IList<Assembly> AndroidViewAssemblies
		{
			get
			{
				// Each added assembly lets layout XML refer to its custom view classes by short
				// name.
				var assemblies = base.AndroidViewAssemblies;
				assemblies.Add(typeof(SoloTabWidget).Assembly);
				assemblies.Add(typeof(LinearPassthrough).Assembly);
				assemblies.Add(typeof(FramePassthrough).Assembly);
				assemblies.Add(typeof(Opaque).Assembly);
				assemblies.Add(typeof(PassthroughImage).Assembly);
				assemblies.Add(typeof(Passthrough).Assembly);
				assemblies.Add(typeof(Transparent).Assembly);
				assemblies.Add(typeof(global::Android.Support.V7.Widget.Toolbar).Assembly);
				assemblies.Add(typeof(DrawerLayout).Assembly);

				return assemblies;
			}
		}

		protected override IMvxIoCProvider CreateIocProvider()
		{
			var builder = new ContainerBuilder();

			// Register ConfigService
			builder.RegisterType<ConfigService>();

			// Register view models
			builder.RegisterAssemblyTypes(typeof(FirstViewModel).Assembly)
				.AssignableTo<MvxViewModel>().As<IMvxViewModel, MvxViewModel>().AsSelf();

			// Register views
			builder.RegisterAssemblyTypes(typeof(FirstView).Assembly)
				.AssignableTo<IMvxFragmentView>().As<IMvxFragmentView>().AsSelf();

			// Register services
			builder.RegisterAssemblyTypes(typeof(Setup).Assembly).Where(x => x.Name.EndsWith("Service"))
				.AsImplementedInterfaces();

			// Register singleton instances
			builder.RegisterInstance<IDialogDispatcher>(new DialogDispatcher());
			builder.RegisterInstance<IToastDispatcher>(new ToastDispatcher());
			builder.RegisterInstance<IToastNotificator>(new ToastNotificatorImplementation());
			// Settings.Local is read once and the same ISettings instance is returned on every
			// resolve.
			builder.Register(x => Settings.Local).As<ISettings>().SingleInstance();


			// AndroidRegistry adds its registrations to the same builder, so it must run before
			// Build.
			new AndroidRegistry().Register(builder);
			AppDomainWrapper.Instance = new AppDomainWrapperInstance();

			// Autofac then answers all MvvmCross resolve calls through this wrapper.
			return new AutofacMvxIocProvider(builder.Build());
		}

		protected override IMvxAndroidViewPresenter CreateViewPresenter()
		{
			var presenter = new ParentAppViewPresenter();
			// The presenter is also registered as ICustomPresenter, so other code reaches this
			// same instance.
			Mvx.RegisterSingleton<ICustomPresenter>(presenter);

			return presenter;
		}

		protected override IMvxAndroidViewsContainer CreateViewsContainer(Context applicationContext)
		{
			return new ParentAppViewsContainer(applicationContext);
		}

		protected override IMvxApplication CreateApp()
		{
			return new App();
		}

		#region Hockey App
		private class MyCrashManagerListener : CrashManagerListener
		{
			/// <summary>
			/// Returning true uploads stored crash reports without asking the user.
			/// </summary>
			public override bool ShouldAutoUploadCrashes()
			{
				return true;
			}
		}
		#endregion
	}
}
