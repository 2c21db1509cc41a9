/*
 * Fills transaction list rows. The MvvmCross base adapter inflates or reuses a
 * listitem_transaction row and binds it to its item. The row's date text is then set through a
 * single ShortDateConverter whose format is fixed when the adapter is constructed.
 */
using System.Globalization;
using Android.Content;
using Android.Views;
using Android.Widget;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.Views;
using Talsalor.Converters;
using Talsalor.ViewModels;

namespace Talsalor.Droid.Adapters
{
	/// <summary>
	/// Rows of listitem_transaction, bound to each Transaction; the date is written in the format
	/// given, which differs by period.
	/// </summary>
	public class TransactionItemAdapter : MvxAdapter
	{
		readonly ShortDateConverter dateConverter;

		public TransactionItemAdapter(Context context, IMvxBindingContext bindingContext, string dateFormat)
			: base(context, (IMvxAndroidBindingContext)bindingContext)
		{
			this.ItemTemplateId = Resource.Layout.listitem_transaction;
			this.dateConverter = new ShortDateConverter { Format = dateFormat };
		}

		protected override View GetBindableView(View convertView, object dataContext, int templateId)
		{
			var view = base.GetBindableView(convertView, dataContext, templateId);
			var date = view.FindViewById<TextView>(Resource.Id.txnDate);
			// This runs for fresh and recycled rows alike, so a reused row never keeps the
			// previous item's date. The bound item must be a Transaction, or the cast throws.
			date.Text = (string)this.dateConverter.Convert(((Transaction)dataContext).Date, typeof(string), null, CultureInfo.CurrentCulture);
			return view;
		}
	}
}
