using System.Reflection;
using Android.Content;
using Cirrious.MvvmCross.Droid.Views;
using Cirrious.MvvmCross.ViewModels;

namespace Talsalor.Droid.MvvmCross
{
	/// <summary>
	/// Views by view model as MvvmCross finds them; a view marked PresentationHint(ClearTop = true)
	/// clears the activities above it when shown.
	/// </summary>
	public class ParentAppViewsContainer : MvxAndroidViewsContainer
	{
		public ParentAppViewsContainer(Context applicationContext) : base(applicationContext)
		{
		}

		public override Intent GetIntentFor(MvxViewModelRequest request)
		{
			var intent = base.GetIntentFor(request);
			var hint = GetViewType(request.ViewModelType).GetCustomAttribute<PresentationHintAttribute>();
			if (hint != null && hint.ClearTop)
				intent.AddFlags(ActivityFlags.ClearTop);
			return intent;
		}
	}
}
