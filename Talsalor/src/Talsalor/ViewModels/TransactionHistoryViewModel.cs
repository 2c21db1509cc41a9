using System;
using System.Collections.Generic;
using System.Linq;
using Cirrious.MvvmCross.ViewModels;
using Talsalor.http;

namespace Talsalor.ViewModels
{
	/// <summary>
	/// The child's purchases, newest first, for today, this week (from Monday) and this month, in
	/// local time.
	/// </summary>
	public class TransactionHistoryViewModel : TalsalorViewModel<TransactionHistoryViewModel>
	{
		private List<Transaction> _todaysTransactions = new List<Transaction>();
		private List<Transaction> _thisWeeksTransactions = new List<Transaction>();
		private List<Transaction> _thisMonthsTransactions = new List<Transaction>();
		private readonly ISdkService sdk;

		public event EventHandler OnTransactionsLoaded;

		public TransactionHistoryViewModel(ISdkService sdk)
		{
			this.sdk = sdk;
		}

		public List<Transaction> TodaysTransactions
		{
			get { return _todaysTransactions; }
		}

		public List<Transaction> ThisWeeksTransactions
		{
			get { return _thisWeeksTransactions; }
		}

		public List<Transaction> ThisMonthsTransactions
		{
			get { return _thisMonthsTransactions; }
		}

		/// <summary>
		/// The tab shown when the transactions arrive; Daily unless set.
		/// </summary>
		public SelectedTransactionList SelectedTransactionList { get; set; }

		/// <summary>
		/// The server call returns an empty list when it fails, so the lists are then empty.
		/// </summary>
		public async void LoadTransactions()
		{
			var transactions = await sdk.Session.getTransactionHistory(AccountInfo.Parent.Id, AccountInfo.Child.Id) ?? new List<Transaction>();

			// Dates sent in UTC are shown in local time; dates without a zone are taken as local.
			transactions.ForEach(x => x.Date = x.Date.Kind == DateTimeKind.Utc ? x.Date.ToLocalTime() : x.Date);

			var today = DateTime.Today;
			var tomorrow = today.AddDays(1);
			// DayOfWeek counts from Sunday; the week here starts on Monday.
			var weekStart = today.AddDays(-(((int)today.DayOfWeek + 6) % 7));
			var monthStart = new DateTime(today.Year, today.Month, 1);
			var past = transactions.Where(x => x.Date < tomorrow).OrderByDescending(x => x.Date).ToList();

			_todaysTransactions = past.Where(x => x.Date >= today).ToList();
			_thisWeeksTransactions = past.Where(x => x.Date >= weekStart).ToList();
			_thisMonthsTransactions = past.Where(x => x.Date >= monthStart).ToList();

			RaisePropertyChanged(() => TodaysTransactions);
			RaisePropertyChanged(() => ThisWeeksTransactions);
			RaisePropertyChanged(() => ThisMonthsTransactions);
			PerformTransactionsLoaded();
		}

		private void PerformTransactionsLoaded()
		{
			var handler = OnTransactionsLoaded;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}
	}
}
