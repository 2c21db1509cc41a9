/*
 * Event data carrying one MenuItemViewModel, set in the constructor and read-only to handlers
 * afterwards.
 */
using System;
using Talsalor.ViewModels;

namespace Talsalor.Events
{
	public class MenuItemClickEventArgs : EventArgs
	{
		public MenuItemClickEventArgs(MenuItemViewModel item)
		{
			Item = item;
		}

		public MenuItemViewModel Item { get; private set; }
	}
}
