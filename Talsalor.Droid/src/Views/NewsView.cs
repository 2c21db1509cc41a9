/*
 * Appboy news feed shown for the News menu item, with typed access to its view model and a white
 * background set once the view exists. List clicks go only to the base feed behaviour.
 */
using Android.OS;
using Android.Views;
using Cirrious.MvvmCross.Droid.Fragging.Fragments;
using Cirrious.MvvmCross.Droid.Views;
using Talsalor.ViewModels;
using Com.Appboy.UI;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Views;
using Cirrious.CrossCore.Ioc;
using Java.Lang;
using Cirrious.CrossCore;
using Talsalor.Droid.Helpers;
using Android.Webkit;
using Android.Widget;
using Android.Graphics;
using Android.Content;
using Android.Views.Animations;
using Android.Graphics.Drawables;

namespace Talsalor.Droid.Views
{
    [MenuItem(ViewModels.MenuItem.News)]
	public class NewsView : MvxAppBoyFeedFragmentActivity 
	{


        /// <summary>
        /// Hides the base ViewModel property; the cast throws if the bound view model is another
        /// type and gives null if none is set.
        /// </summary>
        public NewsViewModel ViewModel {get { return (NewsViewModel) base.ViewModel; } }
            
		public NewsView ()
		{
		}

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // Set after base.OnViewCreated, so it replaces any background the base applied.
            View.Background = new Android.Graphics.Drawables.ColorDrawable(Android.Graphics.Color.White);
        }



        public override void OnListItemClick(Android.Widget.ListView l, Android.Views.View v, int position, long id)
        {
            base.OnListItemClick(l, v, position, id);

        }
	}
}
