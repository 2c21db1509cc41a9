/*
 * Screen view model with no members of its own; all of its behavior comes from the shared base.
 */
using Cirrious.MvvmCross.ViewModels;
using Talsalor.Events;
using Talsalor.http;

namespace Talsalor.ViewModels
{
	public class FAQViewModel : TalsalorViewModel<FAQViewModel>
	{
	}
}
