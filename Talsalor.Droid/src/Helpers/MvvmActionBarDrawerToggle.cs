/*
 * Wraps the support-library drawer toggle. Other code can ask whether a given drawer is open and
 * subscribe to drawer state changes as an ordinary .NET event.
 */
using Android.App;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Views;

namespace Talsalor.Droid.Helpers
{
	/// <summary>
	/// The drawer toggle of the action bar, telling drawer state changes as an event.
	/// </summary>
	public class MvvmActionBarDrawerToggle : ActionBarDrawerToggle
	{
		readonly DrawerLayout drawerLayout;

		public event ActionBarDrawerChangedEventHandler DrawerStateChanged;

		public MvvmActionBarDrawerToggle(Activity activity, DrawerLayout drawerLayout, int openDrawerContentDescRes, int closeDrawerContentDescRes)
			: base(activity, drawerLayout, openDrawerContentDescRes, closeDrawerContentDescRes)
		{
			// Kept so IsDrawerOpen can query the same layout the base toggle was built with.
			this.drawerLayout = drawerLayout;
		}

		public bool IsDrawerOpen(View drawer)
		{
			return this.drawerLayout.IsDrawerOpen(drawer);
		}

		public override void OnDrawerStateChanged(int newState)
		{
			// The base handling runs before subscribers are told. With no subscriber, nothing is
			// raised; newState is passed on as DrawerLayout reported it.
			base.OnDrawerStateChanged(newState);
			if (this.DrawerStateChanged != null)
				this.DrawerStateChanged(this, new ActionBarDrawerEventArgs { NewState = newState });
		}
	}
}
