/*
 * Holds a view type together with a menu item attribute paired with it.
 */
using System;
using Talsalor.Droid.Helpers;

namespace Talsalor.Droid.Views
{
	internal class ViewMapping
	{
		public Type Type { get; set; }

		public MenuItemAttribute MenuItem { get; set; }
	}
}
