/*
 * Declares an assembly-internal sort direction with two values; as an enum, its default value is
 * Ascending.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Graphics;

using Cirrious.CrossCore;
using Cirrious.MvvmCross.Droid.Views;
using Cirrious.MvvmCross.Plugins.File;
using Cirrious.MvvmCross.Binding.BindingContext;

using Talsalor.ViewModels;
using Talsalor.Droid.Controls;
using Talsalor.Droid.Pager;

namespace Talsalor.Droid.Views
{
    internal enum SortOrder { Ascending, Descending };
}
