using System;
using Acr.Settings;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;
using com.talsalor.model;
using Talsalor.http;
using Talsalor.Services;

namespace Talsalor.ViewModels
{
	/// <summary>
	/// The home screen: the parent's name, the child's limit and the time left until it resets.
	/// </summary>
	public class AccountInfoViewModel : TalsalorViewModel<AccountInfoViewModel>
	{
		private readonly ISdkService sdk;
		private readonly ISettings settings;

		public event EventHandler RefreshCompleted;

		public AccountInfoViewModel(ISdkService sdk, ISettings settings)
		{
			this.sdk = sdk;
			this.settings = settings;
		}

		public Limit CurrentLimit
		{
			get { return AccountInfo.Limit; }
		}

		public string ParentName
		{
			get { return AccountInfo.Parent.Name; }
		}

		/// <summary>
		/// Zero once the reset date has passed.
		/// </summary>
		public TimeSpan TimeLeft
		{
			get
			{
				var left = CurrentLimit.ResetDate - DateTime.UtcNow;
				return left > TimeSpan.Zero ? left : TimeSpan.Zero;
			}
		}

		/// <summary>
		/// Reads the limit again from the server. On failure the stored limit stays and
		/// RefreshCompleted is not raised.
		/// </summary>
		public async void Refresh()
		{
			try
			{
				var limit = await sdk.Session.getLimit(AccountInfo.Parent.Id, AccountInfo.Child.Id, AccountInfo.Limit.Id);
				if (limit == null)
					return;
				AccountInfo.Limit = limit;
				AccountInfo.Retrieved = DateTime.Now;
			}
			catch (Exception ex)
			{
				Mvx.Resolve<ILoggerService>().Error(ex.Message, ex);
				return;
			}

			RaisePropertyChanged(() => CurrentLimit);
			RaisePropertyChanged(() => TimeLeft);
			PerformRefreshCompleted();
		}

		private void PerformRefreshCompleted()
		{
			var handler = RefreshCompleted;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}
	}
}
