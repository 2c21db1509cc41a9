/*
 * Lists three alert kinds, Error, Confirm and Message; Error is the enum's default value.
 */
using Android.App;
using Android.Content;
using Android.Widget;
using Android.Graphics;
using Android.Views;

using System.Linq.Expressions;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Binding.BindingContext;

namespace Talsalor.Droid
{
    public enum AlertType
    {
        Error, Confirm, Message, 
    }
}
