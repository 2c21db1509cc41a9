using Android.OS;
using Android.Views;
using Android.Widget;
using System.Runtime.Remoting;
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
