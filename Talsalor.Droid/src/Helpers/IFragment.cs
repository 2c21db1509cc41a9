/*
 * Lets a fragment state whether it should join the back stack.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.Views.InputMethods;

namespace Talsalor.Droid.Helpers
{
    internal interface IFragment
    {
        bool AddToBackStack { get; }
    }
}
