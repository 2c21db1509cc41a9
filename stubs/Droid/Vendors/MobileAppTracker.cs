// Stand-in for the MobileAppTracker (MAT) SDK: measurements go to the MvvmCross trace when one is registered (see README).
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Platform;

namespace MobileAppTracking
{
	public class MobileAppTracker : Java.Lang.Object
	{
		public static MobileAppTracker Instance { get; private set; }

		/// <summary>
		/// advertiserId and conversionKey are ignored here; the real SDK uses them to send each
		/// measurement to its servers as that advertiser's.
		/// </summary>
		public static MobileAppTracker Init(Android.Content.Context context, string advertiserId, string conversionKey)
		{
			return Instance = new MobileAppTracker();
		}

		public string UserEmail { get; set; }
		public string UserName { get; set; }
		public string UserId { get; set; }

		public void MeasureSession() { Trace("session"); }

		public void MeasureAction(string eventName) { Trace(eventName); }

		public void MeasureAction(string eventName, IList<MATEventItem> eventItems) { Trace(eventName + " " + string.Join("; ", eventItems)); }

		void Trace(string what)
		{
			if (Mvx.CanResolve<IMvxTrace>())
				Mvx.Resolve<IMvxTrace>().Trace(MvxTraceLevel.Diagnostic, "MobileAppTracker", "{0} (user {1})", what, UserId ?? UserEmail);
		}
	}

	public class MATEventItem : Java.Lang.Object
	{
		readonly string text;

		public MATEventItem(string item, int quantity, double unitPrice, double revenue, string attribute1 = null, string attribute2 = null)
		{
			text = string.Join(" ", new[] { item, quantity.ToString(CultureInfo.InvariantCulture), unitPrice.ToString(CultureInfo.InvariantCulture),
				revenue.ToString(CultureInfo.InvariantCulture), attribute1, attribute2 }.Where(s => s != null));
		}

		public override string ToString() { return text; }
	}
}

