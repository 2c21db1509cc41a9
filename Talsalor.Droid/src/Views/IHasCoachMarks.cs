/*
 * Implemented by views with coach marks: a name, plus a layout view built from the supplied
 * inflater.
 */
using AndroidView = Android.Views.View;
using LayoutInflater = Android.Views.LayoutInflater;

namespace Talsalor.Droid.Views
{
    interface IHasCoachMarks
    {
        string CoachName { get; }
            AndroidView CoachLayout (LayoutInflater layoutInflater);
    }
}
