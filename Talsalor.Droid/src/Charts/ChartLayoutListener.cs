using Android.Views;
using Com.Syncfusion.Charts;

namespace Talsalor.Droid.Charts
{
	/// <summary>
	/// A chart added in code has no size of its own: once its holder is laid out, the chart is
	/// given the holder's size and the listener stops.
	/// </summary>
	public class ChartLayoutListener : Java.Lang.Object, ViewTreeObserver.IOnGlobalLayoutListener
	{
		readonly SfChart chart;

		public ChartLayoutListener(SfChart chart)
		{
			this.chart = chart;
		}

		public void OnGlobalLayout()
		{
			var holder = this.chart.Parent as View;
			if (holder == null || holder.Width == 0)
				return;
			this.chart.ViewTreeObserver.RemoveOnGlobalLayoutListener(this);
			this.chart.LayoutParameters = new ViewGroup.LayoutParams(holder.Width, holder.Height);
		}
	}
}
