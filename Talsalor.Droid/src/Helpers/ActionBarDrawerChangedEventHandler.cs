/*
 * Event handler signature taking a sender and an ActionBarDrawerEventArgs.
 */
using Android.Views;

namespace Talsalor.Droid.Helpers {
    public delegate void ActionBarDrawerChangedEventHandler(object s, ActionBarDrawerEventArgs e);
}
