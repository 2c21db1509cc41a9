using Android.OS;
using Android.Views;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Droid.Fragging.Fragments;
using Cirrious.MvvmCross.ViewModels;

namespace Talsalor.Droid.Views.Fragments
{
	/// <summary>
	/// Base fragment with a typed view model and one binding set made per fragment instance.
	/// </summary>
	public class MvvmFragment<TViewModel> : MvxFragment
		where TViewModel : IMvxViewModel
	{
		private readonly MvxFluentBindingDescriptionSet<MvvmFragment<TViewModel>, TViewModel> bindingSet;
		public MvvmFragment()
		{
			// Created in the constructor, so subclasses can add bindings before a view exists. The
			// set still has to be applied.
			bindingSet = this.CreateBindingSet<MvvmFragment<TViewModel>, TViewModel>();
		}

		public MvxFluentBindingDescriptionSet<MvvmFragment<TViewModel>, TViewModel> Bindings
		{
			get { return bindingSet; }
		}

		/// <summary>
		/// Hides the untyped base property. The cast throws if the base holds a view model of
		/// another type.
		/// </summary>
		public new TViewModel ViewModel
		{
			get { return (TViewModel)base.ViewModel; }
			set { base.ViewModel = value; }
		}
	}
}
