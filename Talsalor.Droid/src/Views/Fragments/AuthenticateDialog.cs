/*
 * Password prompt shown as a dialog fragment. It inflates a bound layout, wires its own
 * Authenticate and Cancel buttons, and on a matching password dismisses itself and runs the
 * success callback. A wrong or empty password leaves the dialog open with the error state shown on
 * the float-label field.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Cirrious.MvvmCross.Droid.Fragging.Fragments;
using System;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Talsalor.Droid.Controls;
using Talsalor.ViewModels;

namespace Talsalor.Droid.Views.Fragments
{
    public class AuthenticateDialog : MvxDialogFragment
    {
        EditText PasswordInput;
        FloatLabelLayout PasswordFloatError;
        Button AuthenticateButton;
        Button CancelButton;
        /// <summary>
        /// Kept so the button handlers dismiss the same dialog that OnCreateDialog returned.
        /// </summary>
        protected AlertDialog dialog = null;
        Action success;
        public AuthenticateDialog(Action success)
        {
            this.success = success;
        }

        // The fragment manager re-creates the dialog through this constructor when the activity
        // is re-created; the callback belonged to the old activity, so the new dialog has none.
        public AuthenticateDialog()
        {
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            EnsureBindingContextSet(savedInstanceState);
            var view = BindingContext.BindingInflate(Resource.Layout.authenticate_dialog, null);
            AlertDialog.Builder alert = new AlertDialog.Builder(this.Activity);
            // If inflation yields no view, the dialog is created empty, with no title, message or
            // button handlers.
            if (view != null)
            {
                PasswordInput = view.FindViewById<EditText>(Resource.Id.OldPasswordInput);
                PasswordFloatError = view.FindViewById<FloatLabelLayout>(Resource.Id.PasswordFloatError);
                AuthenticateButton = view.FindViewById<Button>(Resource.Id.AuthenticateButton);
                CancelButton = view.FindViewById<Button>(Resource.Id.CancelButton);

                //Button Events
                AuthenticateButton.Click += authButton_Click;
                CancelButton.Click += cancelButton_Click;

                alert.SetView(view);
                alert.SetTitle("Authentication Required");
                alert.SetMessage("In order to change your allowance, please enter your password.");

            }
            dialog = alert.Create();
            return dialog;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
        }

        void cancelButton_Click(object sender, EventArgs e)
        {
            dialog.Dismiss();
        }

        void authButton_Click(object sender, EventArgs e)
        {
            var password = PasswordInput.Text;
            // Ordinal, case-sensitive comparison against the stored account password.
            var res = System.String.Equals(password, AccountInfo.Password);
            // The hint is set on every attempt, before the check, whatever its outcome.
            var hint = Resources.GetString(Resource.String.Universal_Password_Validation);
            PasswordFloatError.setHint(hint, false);
            // Empty input is rejected even when it equals the stored password; SelectAll lets the
            // user type straight over the old entry.
            if (!res || System.String.IsNullOrEmpty(password))
            {
                PasswordFloatError.SetErrorStatus(true);
                this.PasswordInput.SelectAll();
                return;
            }
            // The prompt is closed first, and only then is the callback, if any, run.
            dialog.Dismiss();
            if (success != null)
                success();
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }
    }
}
