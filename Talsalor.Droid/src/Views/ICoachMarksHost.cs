/*
 * Host contract for adding a coach-marks view and clearing those already added.
 */
using AndroidView = Android.Views.View;

namespace Talsalor.Droid.Views
{
    interface ICoachMarksHost
    {
        void AddCoachMarks(AndroidView coachMarks);
        void ClearCoachMarks();
    }
}
