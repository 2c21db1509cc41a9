// Stand-in for MvvmCross 3's Android layer: fragments with a view model and a binding context, and the fragments' event sources (see README).
using System;
using Android.App;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Cirrious.CrossCore.Core;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Droid.Fragging.Fragments;
using Cirrious.MvvmCross.Droid.Fragging.Fragments.EventSource;
using Cirrious.MvvmCross.ViewModels;

namespace Cirrious.MvvmCross.Droid.Fragging.Fragments.EventSource
{
	/// <summary>
	/// Fragments keep their data context in a field and pass it to a binding context that
	/// EnsureBindingContextSet makes once, using the activity's inflater. Bindings are cleared when
	/// the fragment's view is destroyed. AddEventListeners wires the same steps to the events of
	/// event-source fragments.
	/// </summary>
	public class MvxCreateViewParameters
	{
		public MvxCreateViewParameters(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			Inflater = inflater;
			Container = container;
			SavedInstanceState = savedInstanceState;
		}

		public LayoutInflater Inflater { get; private set; }
		public ViewGroup Container { get; private set; }
		public Bundle SavedInstanceState { get; private set; }
	}

	/// <summary>A fragment that tells its lifecycle as events.</summary>
	public interface IMvxEventSourceFragment
	{
		event EventHandler<MvxValueEventArgs<Activity>> AttachCalled;
		event EventHandler<MvxValueEventArgs<Bundle>> CreateWillBeCalled;
		event EventHandler<MvxValueEventArgs<Bundle>> CreateCalled;
		event EventHandler<MvxValueEventArgs<MvxCreateViewParameters>> CreateViewCalled;
		event EventHandler StartCalled;
		event EventHandler ResumeCalled;
		event EventHandler PauseCalled;
		event EventHandler StopCalled;
		event EventHandler DestroyViewCalled;
		event EventHandler DestroyCalled;
		event EventHandler DetachCalled;
		event EventHandler DisposeCalled;
		event EventHandler<MvxValueEventArgs<Bundle>> SaveInstanceStateCalled;
	}
}

namespace Cirrious.MvvmCross.Droid.Fragging
{
	public static class MvxFragmentExtensions
	{
		/// <summary>A fragment's binding context is made when it is created or makes its view; its bindings go with its view.</summary>
		public static void AddEventListeners(this IMvxEventSourceFragment fragment)
		{
			var view = fragment as IMvxFragmentView;
			if (view == null) return;
			fragment.CreateWillBeCalled += (s, e) => view.EnsureBindingContextSet(e.Value);
			fragment.CreateViewCalled += (s, e) => view.EnsureBindingContextSet(e.Value.SavedInstanceState);
			fragment.DestroyViewCalled += (s, e) => view.BindingContext?.ClearAllBindings();
		}

		public static void EnsureBindingContextSet(this IMvxFragmentView view, Bundle savedInstanceState)
		{
			if (view.BindingContext != null) return;
			var fragment = (Fragment)view;
			view.BindingContext = new MvxAndroidBindingContext(fragment.Activity, new InflaterHolder(fragment), view.DataContext);
		}

		sealed class InflaterHolder : IMvxLayoutInflaterHolder
		{
			readonly Fragment fragment;
			public InflaterHolder(Fragment fragment) { this.fragment = fragment; }
			public LayoutInflater LayoutInflater { get { return fragment.Activity.LayoutInflater; } }
		}
	}
}

namespace Cirrious.MvvmCross.Droid.Fragging.Fragments
{
	/// <summary>A fragment showing a view model; AccountHomeView sets ViewModel before adding it.</summary>
	public interface IMvxFragmentView : IMvxBindingContextOwner
	{
		object DataContext { get; set; }
		IMvxViewModel ViewModel { get; set; }
	}

	/// <summary>DataContext goes to the binding context made on create; ViewModel sets it and calls OnViewModelSet.</summary>
	public class MvxFragment : Fragment, IMvxFragmentView
	{
		object dataContext;

		public IMvxBindingContext BindingContext { get; set; }

		public object DataContext
		{
			get { return dataContext; }
			set
			{
				dataContext = value;
				if (BindingContext != null) BindingContext.DataContext = value;
			}
		}

		public virtual IMvxViewModel ViewModel
		{
			get { return DataContext as IMvxViewModel; }
			set
			{
				DataContext = value;
				OnViewModelSet();
			}
		}

		public virtual void OnViewModelSet() { }

		/// <summary>
		/// This stub raises none of these lifecycle events and makes the binding context directly
		/// here, unlike MvvmCross, whose MvxFragment derives from its event-source fragment.
		/// </summary>
		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			this.EnsureBindingContextSet(savedInstanceState);
		}

		public override void OnDestroyView()
		{
			base.OnDestroyView();
			BindingContext?.ClearAllBindings();
		}
	}

	/// <summary>A dialog fragment with a view model; OnCreateDialog calls EnsureBindingContextSet before it inflates.</summary>
	public class MvxDialogFragment : DialogFragment, IMvxFragmentView
	{
		object dataContext;

		public IMvxBindingContext BindingContext { get; set; }

		public object DataContext
		{
			get { return dataContext; }
			set
			{
				dataContext = value;
				if (BindingContext != null) BindingContext.DataContext = value;
			}
		}

		public virtual IMvxViewModel ViewModel
		{
			get { return DataContext as IMvxViewModel; }
			set
			{
				DataContext = value;
				OnViewModelSet();
			}
		}

		public virtual void OnViewModelSet() { }

		public void EnsureBindingContextSet(Bundle savedInstanceState) { MvxFragmentExtensions.EnsureBindingContextSet(this, savedInstanceState); }

		public override void OnDestroyView()
		{
			base.OnDestroyView();
			BindingContext?.ClearAllBindings();
		}
	}
}
