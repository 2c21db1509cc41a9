/*
 * Lets a view respond to back navigation through HandleBack, which returns a bool.
 */
using AndroidView = Android.Views.View;

namespace Talsalor.Droid.Views
{
    interface IHandleBack
    {
        bool HandleBack ();
    }
}
