using System;
using Cirrious.MvvmCross.ViewModels;

namespace Talsalor.ViewModels
{
	/// <summary>
	/// One row of the drawer menu: its item, its text and the view model it shows.
	/// </summary>
	public class MenuItemViewModel : MvxNotifyPropertyChanged
	{
		public MenuItemViewModel(MenuItem menuItem, string name, Type target, object parameters = null)
		{
			MenuItem = menuItem;
			Name = name;
			Target = target;
			Parameters = parameters;
		}

		public MenuItem MenuItem { get; private set; }

		public string Name { get; private set; }

		/// <summary>
		/// Null for an item that shows no screen, such as Logout.
		/// </summary>
		public Type Target { get; private set; }

		/// <summary>
		/// Sent with the request by property name; a deep link's query values override them.
		/// </summary>
		public object Parameters { get; set; }

		/// <summary>
		/// Makes the row's bindings read it again, e.g. after the unread count changed.
		/// </summary>
		public void Refresh()
		{
			RaiseAllPropertiesChanged();
		}
	}
}
