/*
 * Keyboard handling modes; IFragmentHost.ShowKeyboard uses Pan by default.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Graphics.Drawables;

namespace Talsalor.Droid.Views
{
    public enum KeyboardAdjustment
    {
        None,
        Pan,
        Resize
    }
}
