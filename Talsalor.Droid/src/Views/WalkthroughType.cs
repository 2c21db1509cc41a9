/*
 * Names two walkthrough variants, firstWalkthrough and secondWalkthrough; the first has underlying
 * value 0 and is the enum's default.
 */
using Android.Views;
using Android.Content;
using Android.OS;
using Android.Support.V4.Widget;
using Android.Support.V4.View;
using Android.Support.V4.App;

using Talsalor.ViewModels;
using Cirrious.MvvmCross.Droid.Views;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.CrossCore;

namespace Talsalor.Droid.Views
{
    public enum WalkthroughType 
    {
        firstWalkthrough,
        secondWalkthrough,
    }
}
