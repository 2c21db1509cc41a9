// Stand-in for Syncfusion's Android charts: the chart keeps its series and data points; nothing is drawn (see README).
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Com.Syncfusion.Charts.Enums;

namespace Com.Syncfusion.Charts
{
	/// <summary>Its text is the data points of its series, e.g. "Money Spent 15, Money Left 5".</summary>
	public class SfChart : Android.Views.View
	{
		public SfChart(Android.Content.Context context) : base(context) { }

		public ChartLegend Legend { get; } = new ChartLegend();
		public ChartAxis PrimaryAxis { get; set; }
		public IList<ChartSeries> Series { get; } = new List<ChartSeries>();

		/// <summary>
		/// Android's View gives its class name and hash code as its text. This stub instead lists
		/// the points of each series that has a DataSource, in series order, and skips items that
		/// are not ChartDataPoint.
		/// </summary>
		public override string ToString()
		{
			return string.Join(", ", Series.Where(s => s.DataSource != null).SelectMany(s => s.DataSource.OfType<ChartDataPoint>())
				.Select(p => p.XValue + " " + p.YValue.ToString(CultureInfo.InvariantCulture)));
		}
	}

	public class ChartLegend : Java.Lang.Object
	{
		public Visibility Visibility { get; set; }
	}

	public class ChartAxis : Java.Lang.Object
	{
		public ChartAxisTitle Title { get; } = new ChartAxisTitle();
	}

	public class CategoryAxis : ChartAxis { }

	public class ChartAxisTitle : Java.Lang.Object
	{
		public string Text { get; set; }
	}

	public class ObservableArrayList : Java.Lang.Object, IEnumerable
	{
		readonly List<Java.Lang.Object> items = new List<Java.Lang.Object>();

		public bool Add(Java.Lang.Object item) { items.Add(item); return true; }

		public Java.Lang.Object Remove(int index)
		{
			var item = items[index];
			items.RemoveAt(index);
			return item;
		}

		public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
	}

	public class ChartDataPoint : Java.Lang.Object
	{
		public ChartDataPoint(Java.Lang.Object xValue, double yValue) { XValue = xValue; YValue = yValue; }

		public Java.Lang.Object XValue { get; private set; }
		public double YValue { get; private set; }
	}

	public abstract class ChartSeries : Java.Lang.Object
	{
		public IEnumerable DataSource { get; set; }
		public ChartColorModel ColorModel { get; } = new ChartColorModel();
	}

	public class PieSeries : ChartSeries
	{
		public int ExplodeIndex { get; set; } = -1;
		public CircularSeriesDataMarkerPosition DataMarkerPosition { get; set; }
		public ChartDataMarker DataMarker { get; } = new ChartDataMarker();
	}

	public class ChartColorModel : Java.Lang.Object
	{
		public IList<Java.Lang.Integer> CustomColors { get; set; }
		public ChartColorPalette ColorPalette { get; set; }
	}

	public class ChartDataMarker : Java.Lang.Object
	{
		public bool ShowLabel { get; set; }
		public ChartDataMarkerLabelStyle LabelStyle { get; } = new ChartDataMarkerLabelStyle();
	}

	public class ChartDataMarkerLabelStyle : Java.Lang.Object
	{
		public int BackgroundColor { get; set; }
		public string LabelFormat { get; set; }
		public float TextSize { get; set; }
	}
}

namespace Com.Syncfusion.Charts.Enums
{
	public enum Visibility { Visible, Gone }

	public enum CircularSeriesDataMarkerPosition { Inside }

	public enum ChartColorPalette { Metro, Custom }
}
