/*
 * Lets a user view and change an allowance limit: amount, currency and a weekly, monthly or daily
 * period. Init either loads the existing limit from AccountInfo or fills in sign-up defaults. The
 * bound command then checks the amount and the in-flight flag, builds a Limit, sends it through
 * the SDK service and stores the server's copy. Progress is reported through ServerCommunication
 * and the InFlight flag. The outcome is reported through AllowanceEvent, whose subscribers can
 * stop the navigation back to the account info screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.talsalor.model;
using Cirrious.MvvmCross.ViewModels;
using Talsalor.http;
using System.Linq.Expressions;
using Cirrious.MvvmCross.Plugins.File;
using Acr.Settings;
using Talsalor.Events;
using System.Net.Http;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.DownloadCache;
using Talsalor.client.http;
using Talsalor.Services;
using Segment;
using Cirrious.CrossCore.Core;
using Segment.Model;

namespace Talsalor.ViewModels
{
	public class AllowanceViewModel : TalsalorViewModel<AllowanceViewModel>
	{
		private int? _amount;
		/// <summary>
		/// Fixed currency choices offered to the view; Currencies hands out a fresh list copy on
		/// each read.
		/// </summary>
		private string[] _currencies = { "CAD", "USD" };
		private string _currency;
		/// <summary>
		/// Only Week and Month are offered as choices, although Init and the save path also map a
		/// Day period.
		/// </summary>
		private List<AllowancePeriodType> periods = new List<AllowancePeriodType> { AllowancePeriodType.Week, AllowancePeriodType.Month };
		private AllowancePeriodType _period;
		private IMvxCommand _setAllowanceCommand;
		private bool _inFlight;
		private bool isSignup = false;
		public event OnServerCommunication ServerCommunication;

		private ISdkService sdk;
		private Acr.Settings.ISettings settings;

		public AllowanceViewModel(ISdkService sdk, Acr.Settings.ISettings settings)
		{
			this.settings = settings;
			this.Period = AllowancePeriodType.Week;
			this.sdk = sdk;
		}

		public int? Amount
		{
			get { return _amount; }
			set
			{
				_amount = value;
				RaisePropertyChanged(() => Amount);
				// Each of these setters also raises a change for SetAllowanceCommand, so views
				// bound to the command are told to re-check whether it can run.
				RaisePropertyChanged(() => SetAllowanceCommand);
			}
		}

		public List<string> Currencies
		{
			get { return _currencies.ToList(); }
		}

		public string Currency
		{
			get { return _currency; }
			set
			{
				_currency = value;
				RaisePropertyChanged(() => Currency);
				RaisePropertyChanged(() => SetAllowanceCommand);
			}
		}

		public bool IsSignup
		{
			get { return isSignup; }
			set
			{
				isSignup = value;
			}
		}

		public AllowancePeriodType Period
		{
			get { return _period; }
			set
			{
				_period = value;
				RaisePropertyChanged(() => Period);
				RaisePropertyChanged(() => SetAllowanceCommand);
			}
		}

		public List<AllowancePeriodType> Periods
		{
			get { return periods; }
		}

		public IMvxCommand SetAllowanceCommand
		{
			get
			{
				return _setAllowanceCommand ??
								(_setAllowanceCommand = new MvxCommand(PeformSetAllowance, CanExecuteSetAllowance));
			}
		}

		public bool Authenticated { get; set; }

		public void GoToHome()
		{
			ShowViewModel<AccountInfoViewModel>();
		}

		/// <summary>
		/// Writes the backing fields directly and raises a single change for all properties at the
		/// end, instead of one change per setter.
		/// </summary>
		public void Init(bool isSignup)
		{
			this.isSignup = isSignup;

			if (!isSignup)
			{
				var limit = AccountInfo.Limit;

				_amount = (int)limit.Amount;

				// Interval values other than these three leave _period as it was, which is Week
				// from the constructor.
				switch ((ResetIntervalIndex)(limit.Interval))
				{
					case ResetIntervalIndex.Monthly:
						_period = AllowancePeriodType.Month;
						break;

					case ResetIntervalIndex.Weekly:
						_period = AllowancePeriodType.Week;
						break;

					case ResetIntervalIndex.Daily:
						_period = AllowancePeriodType.Day;
						break;
				}

				_currency = limit.CurrencyCode;
			}
			else
			{
				// Sign-up defaults are 2 per week; the currency is left unchanged.
				_amount = 2;
				_period = AllowancePeriodType.Week;
			}
			RaiseAllPropertiesChanged();
		}

		private bool CanExecuteSetAllowance()
		{
			// Example: an Amount of 0 or null disables the command, and so does a save that is
			// still running.
			return Amount != null && Amount > 0 && !InFlight;
		}

		private async void PeformSetAllowance()
		{
			// Only edits of an existing limit are sent; in sign-up mode the command does nothing
			// here.
			if (!isSignup)
			{
				// GetValueOrDefault turns a null amount into 0, although CanExecuteSetAllowance
				// already blocks null.
				var limit = new Limit
				{
					Amount = Amount.GetValueOrDefault(),
					CurrencyCode = Currency
				};
				switch (Period)
				{
					case AllowancePeriodType.Month:
						limit.Interval = ResetInterval.Monthly;
						break;
					case AllowancePeriodType.Week:
						limit.Interval = ResetInterval.Weekly;
						break;
					case AllowancePeriodType.Day:
						limit.Interval = ResetInterval.Daily;
						break;
				}

				try
				{
					// Sets InFlight, which disables the command so a second tap cannot start
					// another update while this one awaits.
					OnServerCommunicate(true);
					Limit updatedLimit = await sdk.updateLimit(AccountInfo.Email, AccountInfo.Password, AccountInfo.Parent.Id, AccountInfo.Child.Id, AccountInfo.Limit.Id, limit);
					AccountInfo.Limit = updatedLimit;
					// Navigation happens only if no subscriber cleared Continue.
					if (PerformAllowanceEvent(updatedLimit, true))
						ShowViewModel<AccountInfoViewModel>();
				}
				catch (Exception ex)
				{
					// On failure the event carries the locally built limit and the exception text;
					// AccountInfo.Limit keeps its old value and there is no navigation.
					PerformAllowanceEvent(limit, false, ex.Message);
				}
				finally
				{
					// Runs on both success and failure, so the command is always re-enabled.
					OnServerCommunicate(false);
				}
			}
		}

		private bool PerformAllowanceEvent(Limit limit, bool success, string message = null)
		{
			var handler = AllowanceEvent;
			if (handler != null)
			{
				// Continue starts as true, and a handler sets it to false to keep the user on this
				// screen. With no subscribers the method returns true.
				var eventArgs = new AllowanceEventArgs
				{
					Limit = limit,
					Success = success,
					Message = message,
					Continue = true
				};

				handler(this, eventArgs);
				return eventArgs.Continue;
			}
			else
				return true;
		}

		private void OnServerCommunicate(bool starting)
		{
			// Listeners are told before InFlight changes.
			if (ServerCommunication != null)
				ServerCommunication(this,starting);

			InFlight = starting;
		}

		public bool InFlight
		{
			get { return _inFlight; }
			set
			{
				_inFlight = value;
				RaisePropertyChanged(() => InFlight);
				RaisePropertyChanged(() => SetAllowanceCommand);
			}
		}

		public event EventHandler<AllowanceEventArgs> AllowanceEvent;
	}
}
