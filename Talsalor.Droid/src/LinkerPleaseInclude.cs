/*
 * References Android widget members, MvvmCross binding and plugin types, JSON converters and the
 * app's view models and services so that the Xamarin.Android linker keeps them. Nothing shown here
 * calls these methods. Each event subscription, property read and write, or constructor call only
 * creates a static reference. The Preserve attribute on the class keeps the methods themselves
 * from being removed.
 */
using System;
using System.Collections.Specialized;
using System.Windows.Input;
using Android.App;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using Cirrious.CrossCore.IoC;
using Cirrious.MvvmCross.Binding.Binders;
using Cirrious.MvvmCross.Plugins.DownloadCache;
using Cirrious.MvvmCross.Plugins.File;
using MvvmCross.Plugins.Json;
using com.talsalor.http;
using Talsalor.http;
using Talsalor.Services;
using Talsalor.Startup;

[assembly: Android.Runtime.PreserveAttribute(AllMembers = true)]
namespace Talsalor.Droid
{
	[Android.Runtime.Preserve(AllMembers = true)]
	public class LinkerPleaseInclude
	{
		/// <summary>
		/// The handlers read and write the same property, so Text, Checked or Progress keep both
		/// getter and setter for bindings that reach them through reflection.
		/// </summary>
		public void Include(Button button)
		{
			button.Click += (s, e) => { button.Text = button.Text + ""; };
		}

		public void Include(CheckBox checkBox)
		{
			checkBox.CheckedChange += (sender, args) => { checkBox.Checked = !checkBox.Checked; };
		}

		public void Include(Switch @switch)
		{
			@switch.CheckedChange += (sender, args) => { @switch.Checked = !@switch.Checked; };
		}

		public void Include(View view)
		{
			view.Click += (s, e) => { view.ContentDescription = view.ContentDescription + ""; };
		}

		public void Include(TextView text)
		{
			text.TextChanged += (sender, args) => { text.Text = text.Text + ""; };
			text.Hint = text.Hint + "";
		}

		public void Include(CheckedTextView text)
		{
			text.TextChanged += (sender, args) => { text.Text = text.Text + ""; };
			text.Hint = text.Hint + "";
		}

		public void Include(CompoundButton cb)
		{
			cb.CheckedChange += (sender, args) => { cb.Checked = !cb.Checked; };
		}

		public void Include(SeekBar sb)
		{
			sb.ProgressChanged += (sender, args) => { sb.Progress = sb.Progress + 1; };
		}

		public void Include(Activity act)
		{
			act.Title = act.Title + "";
		}

		/// <summary>
		/// Formatting the event arguments reads each of their properties, which keeps those
		/// getters.
		/// </summary>
		public void Include(INotifyCollectionChanged changed)
		{
			changed.CollectionChanged += (s, e) => {
				var test = string.Format("{0}{1}{2}{3}{4}", e.Action, e.NewItems, e.NewStartingIndex, e.OldItems, e.OldStartingIndex);
			};
		}

		/// <summary>
		/// Keeps CanExecuteChanged, CanExecute and Execute, the members that command bindings use.
		/// </summary>
		public void Include(ICommand command)
		{
			command.CanExecuteChanged += (s, e) => { if (command.CanExecute(null)) command.Execute(null); };
		}

		public void Include(MvxPropertyInjector injector)
		{
			injector = new MvxPropertyInjector();
		}


		public void Include(System.ComponentModel.INotifyPropertyChanged changed)
		{
			changed.PropertyChanged += (sender, e) => { var test = e.PropertyName; };
		}

		/// <summary>
		/// Calling EnsureLoaded and constructing the plugin classes keeps the loader method and
		/// those constructors.
		/// </summary>
		public void Include(Cirrious.MvvmCross.Plugins.DownloadCache.PluginLoader plugin)
		{
			plugin.EnsureLoaded();
		   	new MvxFileDownloadCache("", "", 0, TimeSpan.FromDays(1));
			new MvxHttpFileDownloader(20);
			new Cirrious.MvvmCross.Plugins.DownloadCache.Droid.Plugin();
		}

		public void Include(Cirrious.MvvmCross.Plugins.File.PluginLoader plugin) {
			plugin.EnsureLoaded ();
			new Cirrious.MvvmCross.Plugins.File.Droid.Plugin ();
			new Cirrious.MvvmCross.Plugins.File.Droid.MvxAndroidFileStore();
			new Cirrious.MvvmCross.Plugins.File.TryResult<String>(true, null);
		}


		public void Include(MvxDateTimeJsonConverter dtjc)
		{
			dtjc.CanConvert(typeof(string));
		}

		public void Include(MvxEnumJsonConverter ejc)
		{
			ejc.CanConvert(typeof(string));
		}

		/// <summary>
		/// The view models and SdkService are built with null arguments only to reference their
		/// constructors.
		/// </summary>
		public void Include(IKey key)
		{
			var sdk = new SdkService(key, null, null);
		}

		public void Include(Acr.Settings.ISettings settings)
		{
			var walkthroughViewModel = new ViewModels.WalkthroughViewModel(settings);
			var sdk = new SdkService(new Key(), settings, new Droid.Startup.ProxyProvider());
			var firstViewModel = new ViewModels.FirstViewModel(null,new CurrencyService(),sdk);
			var loadingViewModel = new ViewModels.LoadingViewModel(null, null, null);
		}

		public void Include(Talsalor.http.ISdkService sdk)
		{
			Acr.Settings.ISettings settings = null;
			IEncryptionService encryption = null;
			var signViewModel = new ViewModels.SignInViewModel(sdk, settings,encryption);
			var signUpViewModel = new ViewModels.SignUpViewModel(sdk, settings);
			var allowanceViewModel = new ViewModels.AllowanceViewModel(sdk, settings);
			var updateAllowanceViewModel = new ViewModels.UpdateAllowanceViewModel(sdk, settings);
			var resetPasswordViewModel = new ViewModels.ResetPasswordViewModel(sdk, settings);
			var accountViewModel = new ViewModels.AccountHomeViewModel();
			var accountInfoViewModel = new ViewModels.AccountInfoViewModel(sdk, null);
			var loading = new ViewModels.LoadingViewModel(settings, null, sdk);
		}
		public void Include (MvxDynamicImageHelper<Android.Graphics.Bitmap> helper)
		{
			helper = new MvxDynamicImageHelper<Android.Graphics.Bitmap>();
		}

		/// <summary>
		/// Keeps the JNIEnv methods that create Java instances and call void methods.
		/// </summary>
		public void IncludeJNIEnv(IntPtr ptr)
		{
			JNIEnv.StartCreateInstance(typeof(System.String), "", new JValue(true));
			JNIEnv.CallVoidMethod(ptr, ptr);
			JNIEnv.CallVoidMethod(ptr, ptr, new JValue[0]);
		}
	}
}
