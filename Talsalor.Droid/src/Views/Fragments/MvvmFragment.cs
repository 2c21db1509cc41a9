/*
 * Generic base for MvvmCross fragments bound to a typed view model. It inflates its layout through
 * the binding context, exposes a fluent binding set for subclasses to fill, and tracks an
 * unsaved-changes flag. It also offers keyboard and list-measuring helpers.
 */
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Droid.Fragging.Fragments;
using Cirrious.MvvmCross.ViewModels;
using Talsalor.Droid.Helpers;

namespace Talsalor.Droid.Views.Fragments
{
	public class MvvmFragment<TViewModel> : MvxFragment, IDirty, IFragment
		where TViewModel : IMvxViewModel
	{
		private readonly MvxFluentBindingDescriptionSet<MvvmFragment<TViewModel>, TViewModel> bindingSet;
		private readonly int layoutId;
		public MvvmFragment()
		{
			// Both constructors run this, so Bindings is never null.
			bindingSet = this.CreateBindingSet<MvvmFragment<TViewModel>, TViewModel>();
		}

		/// <summary>
		/// The layout is inflated through the binding context when the view is created.
		/// </summary>
		public MvvmFragment(int layoutId) : this()
		{
			this.layoutId = layoutId;
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// With the parameterless constructor layoutId stays 0; attachToRoot is false, so the
			// container adds the view itself.
			return this.BindingInflate(this.layoutId, container, false);
		}

		/// <summary>
		/// Set while the screen holds unsaved changes; the host asks before leaving it.
		/// </summary>
		public bool IsDirty { get; set; }

		public virtual void Cleanup()
		{
			// Overrides should call base so the dirty flag is still cleared.
			IsDirty = false;
		}

		public virtual bool AddToBackStack
		{
			get { return true; }
		}

		protected int StatusBarHeight
		{
			get
			{
				int id = Resources.GetIdentifier("status_bar_height", "dimen", "android");
				// Looks up the platform's status_bar_height dimension and falls back to 0 when the
				// resource is not found.
				return id > 0 ? Resources.GetDimensionPixelSize(id) : 0;
			}
		}

		public void HideSoftKeyboard(View view)
		{
			var imm = this.Activity.GetSystemService(Context.InputMethodService) as InputMethodManager;
			// NotAlways leaves a keyboard open if the user opened it explicitly.
			imm.HideSoftInputFromWindow(view.WindowToken, HideSoftInputFlags.NotAlways);
		}

		public void ShowSoftKeyboard(View view)
		{
			// The keyboard is requested only if the view actually took focus.
			if (view.RequestFocus())
			{
				var imm = this.Activity.GetSystemService(Context.InputMethodService) as InputMethodManager;
				imm.ShowSoftInput(view, ShowFlags.Implicit);
			}
		}

		/// <summary>
		/// Height of the first rows of a list, each measured at its natural size.
		/// </summary>
		public static int GetItemHeightofListView(ListView listView, int items)
		{
			var adapter = listView.Adapter;
			int height = 0;
			// Stops at the smaller of items and the adapter count, so asking for 5 rows of a
			// 3-item adapter sums 3. Measure(0, 0) passes unspecified specs, so each row reports
			// its natural size.
			for (int i = 0; i < items && i < adapter.Count; i++)
			{
				var item = adapter.GetView(i, null, listView);
				item.Measure(0, 0);
				height += item.MeasuredHeight;
			}
			return height;
		}

		public MvxFluentBindingDescriptionSet<MvvmFragment<TViewModel>, TViewModel> Bindings
		{
			get { return bindingSet; }
		}

		public new TViewModel ViewModel
		{
			get { return (TViewModel)base.ViewModel; }
			set { base.ViewModel = value; }
		}
	}
}
