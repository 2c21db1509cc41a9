using System;
using System.Collections.Generic;
using System.Linq;
using Acr.Settings;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Views;
using Talsalor.Events;

namespace Talsalor.ViewModels
{
	/// <summary>
	/// The signed-in home: the drawer menu and the screens its items show.
	/// </summary>
	public class AccountHomeViewModel : TalsalorViewModel<AccountHomeViewModel>
	{
		/// <summary>
		/// Keys stored at sign-in; log out removes them so the next start does not sign in silently.
		/// </summary>
		private static readonly string[] accountKeys = { "UsernameId", "PasswordId", "ParentId", "ChildId", "LimitId", "EmailId" };

		private List<MenuItemViewModel> _menuItems;
		private MvxCommand<MenuItemViewModel> _selectMenuItemCommand;
		private readonly ISettings settings;

		public event EventHandler<MenuItemClickEventArgs> MenuItemClicked;
		public event EventHandler<SdkEventArgs> LogoutEvent;

		public AccountHomeViewModel()
		{
			settings = Mvx.Resolve<ISettings>();
			// The first item is the start screen. The allowance form is shown as an update, never
			// as a signup.
			_menuItems = new List<MenuItemViewModel>
			{
				new MenuItemViewModel(MenuItem.Home, "Home", typeof(AccountInfoViewModel)),
				new MenuItemViewModel(MenuItem.ChangeAccount, "Allowance", typeof(UpdateAllowanceViewModel), new { isSignup = false }),
				new MenuItemViewModel(MenuItem.PaymentHistory, "Transaction History", typeof(TransactionHistoryViewModel)),
				new MenuItemViewModel(MenuItem.Games, "Games", typeof(GameViewModel)),
				new MenuItemViewModel(MenuItem.News, "News", typeof(NewsViewModel)),
				new MenuItemViewModel(MenuItem.Support, "FAQ", typeof(FAQViewModel)),
				new MenuItemViewModel(MenuItem.TroubleTicket, "Contact Us", typeof(TroubleTicketViewModel)),
				new MenuItemViewModel(MenuItem.Logout, "Log Out", null)
			};
		}

		public List<MenuItemViewModel> MenuItems
		{
			get { return _menuItems; }
		}

		public IMvxCommand SelectMenuItemCommand
		{
			get
			{
				return _selectMenuItemCommand ??
				       (_selectMenuItemCommand = new MvxCommand<MenuItemViewModel>(item =>
				       {
					       PerformMenuItemClicked(item);
					       ShowMenuItem(item, null);
				       }));
			}
		}

		/// <summary>
		/// Null when no item shows that view model.
		/// </summary>
		public MenuItemViewModel GetMenuItemForViewModelType(Type viewModelType)
		{
			return MenuItems.FirstOrDefault(x => x.Target == viewModelType);
		}

		public void GoToHome()
		{
			ShowMenuItem(MenuItems[0], null);
		}

		/// <summary>
		/// Shows the item's view model with its parameters, overridden by the given ones; Logout
		/// leaves the account instead.
		/// </summary>
		public void ShowMenuItem(MenuItemViewModel item, IDictionary<string, string> parameters)
		{
			if (item.MenuItem == MenuItem.Logout)
			{
				Logout();
				return;
			}

			var request = new MvxViewModelRequest(item.Target, MvxViewModelRequest.ToDictionary(item.Parameters));
			if (parameters != null)
			{
				foreach (var pair in parameters)
					request.ParameterValues[pair.Key] = pair.Value;
			}
			Mvx.Resolve<IMvxViewDispatcher>().ShowViewModel(request);
		}

		/// <summary>
		/// Handlers run first, while the account is still known; then the stored credentials and
		/// ids are removed and the landing page is shown.
		/// </summary>
		private void Logout()
		{
			var handler = LogoutEvent;
			if (handler != null)
				handler(this, new SdkEventArgs(true));

			foreach (var key in accountKeys)
				settings.Remove(key);

			ShowViewModel<FirstViewModel>(true);
		}

		private void PerformMenuItemClicked(MenuItemViewModel item)
		{
			var handler = MenuItemClicked;
			if (handler != null)
				handler(this, new MenuItemClickEventArgs(item));
		}
	}
}
