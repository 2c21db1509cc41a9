/*
 * Subclass of the Appboy feed fragment that raises an event for each lifecycle callback so
 * MvvmCross can follow it. Most overrides raise their event first and then call the base method.
 * OnCreate raises CreateWillBeCalled before base.OnCreate and CreateCalled after it. Dispose
 * raises DisposeCalled only when disposing is true. OnSaveInstanceState passes the outgoing bundle
 * before the base writes to it. OnCreateView passes the inflater, container and bundle together in
 * one MvxCreateViewParameters before the base builds the view.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Cirrious.CrossCore.Core;
using Cirrious.MvvmCross.Droid.Fragging;
using Cirrious.MvvmCross.Droid.Fragging.Fragments.EventSource;
using Com.Appboy.UI;



namespace Talsalor.Droid.Views
{
	public abstract class MvxAppBoyFeedSourceFragmentActivity
		: AppboyFeedFragment, IMvxEventSourceFragment
	{
		public override void OnAttach (Activity activity)
		{
			// Raised before base.OnAttach, with the fragment's Activity property as the value.
			AttachCalled.Raise(this, this.Activity);
			base.OnAttach (activity);
		}

		public event EventHandler<MvxValueEventArgs<Android.App.Activity>> AttachCalled;

		public override void OnCreate (Bundle savedInstanceState)
		{
			// Two events bracket the base call, so listeners can act both before and after base
			// creation.
			CreateWillBeCalled.Raise(this, savedInstanceState);
			base.OnCreate (savedInstanceState);
			CreateCalled.Raise(this, savedInstanceState);
		}

		public event EventHandler<MvxValueEventArgs<Android.OS.Bundle>> CreateWillBeCalled;
		public event EventHandler<MvxValueEventArgs<Android.OS.Bundle>> CreateCalled;

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			CreateViewCalled.Raise(this, new MvxCreateViewParameters(inflater, container, savedInstanceState));
			return base.OnCreateView (inflater, container, savedInstanceState);
		}

		public event EventHandler<MvxValueEventArgs<MvxCreateViewParameters>> CreateViewCalled;

		public override void OnStart ()
		{
			StartCalled.Raise(this);
			base.OnStart ();
		}

		public event EventHandler StartCalled;

		public override void OnResume ()
		{
			ResumeCalled.Raise(this);
			base.OnResume ();
		}

		public event EventHandler ResumeCalled;

		public override void OnPause ()
		{
			PauseCalled.Raise(this);
			base.OnPause ();
		}

		public event EventHandler PauseCalled;

		public override void OnStop ()
		{
			StopCalled.Raise(this);
			base.OnStop ();
		}

		public event EventHandler StopCalled;

		public override void OnDestroyView ()
		{
			DestroyViewCalled.Raise(this);
			base.OnDestroyView ();
		}

		public event EventHandler DestroyViewCalled;

		public override void OnDestroy ()
		{
			DestroyCalled.Raise(this);
			base.OnDestroy ();
		}

		public event EventHandler DestroyCalled;

		public override void OnDetach ()
		{
			DetachCalled.Raise(this);
			base.OnDetach ();
		}

		public event EventHandler DetachCalled;

		protected override void Dispose (bool disposing)
		{
			// Only an explicit dispose raises the event; finalizer-driven disposal skips it.
			if (disposing)
			{
				DisposeCalled.Raise(this);
			}
			base.Dispose (disposing);
		}

		public event EventHandler DisposeCalled;

		public override void OnSaveInstanceState (Bundle outState)
		{
			SaveInstanceStateCalled.Raise(this, outState);
			base.OnSaveInstanceState (outState);
		}

		public event EventHandler<MvxValueEventArgs<Android.OS.Bundle>> SaveInstanceStateCalled;

	}
}
