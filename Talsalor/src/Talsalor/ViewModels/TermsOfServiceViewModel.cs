/*
 * Serves the terms-of-service page as HTML text read from an embedded resource, plus an accept
 * command that closes this view model.
 */
using System.Reflection;
using System.IO;
using System.Windows.Input;
using Cirrious.MvvmCross.ViewModels;

namespace Talsalor.ViewModels
{
    public class TermsOfServiceViewModel : TalsalorViewModel<TermsOfServiceViewModel>
    {
        MvxCommand _acceptCommand;
        public ICommand AcceptCommand
        {
            get
            {
                return this._acceptCommand ?? 
                    (this._acceptCommand = new MvxCommand(() => Close(this )));
            }
        }

        public string TOS
        {
            get 
            {
				var typeInfo = typeof (App);
				// The resource name is App's namespace plus .tos.html, read afresh on every get; a
				// missing resource gives a null stream, and the reader constructor then throws.
				var stream = typeInfo.GetTypeInfo().Assembly.GetManifestResourceStream(typeInfo.Namespace + ".tos.html");
				using (var reader = new StreamReader(stream))
					return reader.ReadToEnd(); 
			}
        }
    }
}
