/*
 * Keeps the time of the last user interaction in static state. When Check finds that time more
 * than two minutes old, it resets the time and navigates to FirstViewModel.
 */
using System;
using Cirrious.MvvmCross.ViewModels;

namespace Talsalor
{
    public class Security : MvxNavigatingObject
    {
        public static DateTime? LastInteraction
        {
            get;
            set;
        }

        public static void Touch()
        {
            Security.LastInteraction = DateTime.Now;
        }


        #region singleton
        /// <summary>
        /// Check needs an instance to call the inherited ShowViewModel, and the protected
        /// constructor keeps creation inside this class and its subclasses.
        /// </summary>
        static Security singleton = new Security();
        protected Security()
        { }

        public static void Check()
        {
            // If Touch was never called, to is null, so the comparison below is false and nothing
            // navigates.
            var to = Security.LastInteraction + TimeSpan.FromMinutes(2);
            var now = DateTime.Now;

            if (to < now)
            {
                Security.Touch();
                Security.singleton.ShowViewModel<ViewModels.FirstViewModel>();                
            }
        }
        #endregion
    }
}
