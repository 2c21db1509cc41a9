/*
 * Lets script in a web page set and read the selected category index stored on an FAQView, through
 * two methods exposed to JavaScript.
 */
using Android.OS;
using Android.Util;
using Android.Webkit;
using Java.Interop;
using Android.Runtime;


namespace Talsalor.Droid.Views
{
    public class JSCallbackInterface : Java.Lang.Object
    {
        FAQView view;

        public JSCallbackInterface(FAQView view)
        {
            this.view = view;
        }

        /// <summary>
        /// Export and JavascriptInterface make this method callable from page script under this
        /// name.
        /// </summary>
        [Export]
        [JavascriptInterface]
        public void setSelectedCategory(int index)
        {
            view.SelectedCategoryId = index;
        }

        [Export]
        [JavascriptInterface]
        public int getSelectedCategory()
        {
            return view.SelectedCategoryId;
        }
    }
}
