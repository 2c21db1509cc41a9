using System;

namespace Talsalor.Droid.Helpers
{
	/// <summary>
	/// Names the menu entry a fragment view is shown for.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class MenuItemAttribute : Attribute
	{
		public MenuItemAttribute(Talsalor.ViewModels.MenuItem menuItem)
		{
			MenuItem = menuItem;
		}

		public Talsalor.ViewModels.MenuItem MenuItem { get; private set; }
	}
}
