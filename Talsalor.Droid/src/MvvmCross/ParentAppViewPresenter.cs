/*
 * Routes MvvmCross navigation. A request whose view model type has a registered fragment host goes
 * to that host first. It falls through to the standard activity presentation when no host exists
 * or the host returns false.
 */
using System;
using Android.Content;
using Android.OS;
using Cirrious.MvvmCross.Droid.Views;
using Cirrious.MvvmCross.Droid.Fragging.Presenters;
using System.Collections.Generic;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Droid.Fragging.Fragments;
using Java.Lang;

namespace Talsalor.Droid.MvvmCross
{
	public class ParentAppViewPresenter : MvxAndroidViewPresenter, ICustomPresenter
   {
	    Dictionary<Type, IFragmentHost> _hosts = new Dictionary<Type, IFragmentHost>();
		public override void Show (Cirrious.MvvmCross.ViewModels.MvxViewModelRequest request)
		{
            IFragmentHost host;
            if(_hosts.TryGetValue(request.ViewModelType, out host) && host.Show(request)) {
                return;
            }

            base.Show(request);
		}

        public void Register(Type viewModelType, IFragmentHost host)
        {
            // Registering a type again replaces its earlier host.
            _hosts[viewModelType] = host;
        }
			
    }
}
