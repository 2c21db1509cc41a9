/*
 * Walkthrough view contract: updates its background by page position and holds an optional bar
 * color.
 */
namespace Talsalor.Droid.Views
{
    public interface IWalkthrough
    {
        void UpdateBackground (int position);
        System.Nullable<Android.Graphics.Color> BarBackground { get; set; }
    }
}
