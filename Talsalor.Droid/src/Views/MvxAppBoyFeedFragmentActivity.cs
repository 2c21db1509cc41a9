/*
 * Fragment that lets MvvmCross treat an Appboy feed fragment as one of its fragment views. It
 * keeps the data context, forwards it to the binding context once one exists, and calls the
 * OnViewModelSet hook each time a view model is assigned. Its lifecycle events come from the base
 * class and are wired to MvvmCross in the constructor.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Cirrious.CrossCore.Core;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Droid.Fragging.Fragments;
using Cirrious.MvvmCross.Droid.Fragging.Fragments.EventSource;
using Cirrious.MvvmCross.Droid.Fragging;
using Talsalor.Droid.Helpers;
using Com.Appboy.UI;

namespace Talsalor.Droid.Views
{
	public class MvxAppBoyFeedFragmentActivity
		: MvxAppBoyFeedSourceFragmentActivity, IMvxFragmentView, IFragment
	{
		private object _dataContext;

		protected MvxAppBoyFeedFragmentActivity()
		{
			// Registers MvvmCross listeners on the lifecycle events raised by the base class.
			this.AddEventListeners();
		}

		public IMvxBindingContext BindingContext { get; set; }

		public object DataContext
		{
			get { return _dataContext; }
			set
			{
				_dataContext = value;
				// A value set before the binding context exists is kept only in _dataContext.
				if (BindingContext != null)
					BindingContext.DataContext = value;
			}
		}

		public virtual Cirrious.MvvmCross.ViewModels.IMvxViewModel ViewModel
		{
			// Returns null when the data context is not a view model.
			get { return DataContext as Cirrious.MvvmCross.ViewModels.IMvxViewModel; }
			set
			{
				DataContext = value;
				// Runs after DataContext is stored, so overrides can read ViewModel.
				OnViewModelSet();
			}
		}

		public virtual void OnViewModelSet()
		{
		}

        bool IFragment.AddToBackStack
        {
            get 
            { 
                // Every navigation to this fragment is added to the back stack.
                return true; 
            }
        }

	}
}
