/*
 * Presenter contracts: ICustomPresenter registers an IFragmentHost for a view-model type, and a
 * host shows requests and raises the keyboard, panning by default.
 */
using Cirrious.MvvmCross.Droid.Views;
using Cirrious.MvvmCross.ViewModels;

using System;

using Android.Support.V4.App;
using Android.Views;
using Android.Content;
using Android.OS;

namespace Talsalor.Droid.MvvmCross
{
	public interface ICustomPresenter
	{
		void Register(Type viewModelType, IFragmentHost host);
	}

	public interface IFragmentHost
	{
		bool Show(MvxViewModelRequest request);
		void ShowKeyboard(Android.Views.View target, Views.KeyboardAdjustment adjust = Views.KeyboardAdjustment.Pan);
	}
}
