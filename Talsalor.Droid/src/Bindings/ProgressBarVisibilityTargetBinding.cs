using System;
using System.Reflection;
using Android.Views;
using Android.Widget;
using Cirrious.MvvmCross.Binding.Bindings.Target;

namespace Talsalor.Droid.Bindings
{
	/// <summary>
	/// Binds a ProgressBar's Visibility to a bool: true shows it, false hides it.
	/// </summary>
	public class ProgressBarVisibilityTargetBinding : MvxPropertyInfoTargetBinding<ProgressBar>
	{
		public ProgressBarVisibilityTargetBinding(object target, PropertyInfo targetPropertyInfo)
			: base(target, targetPropertyInfo)
		{
		}

		public override Type TargetType
		{
			get { return typeof(bool); }
		}

		protected override void SetValueImpl(object target, object value)
		{
			var visible = value is bool && (bool)value;
			((ProgressBar)target).Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
		}
	}
}
