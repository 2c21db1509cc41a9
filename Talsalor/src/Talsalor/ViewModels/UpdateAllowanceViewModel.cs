using Acr.Settings;
using Talsalor.http;

namespace Talsalor.ViewModels
{
	/// <summary>
	/// The allowance form under the name the home screen's fragment uses.
	/// </summary>
	public class UpdateAllowanceViewModel : AllowanceViewModel
	{
		public UpdateAllowanceViewModel(ISdkService sdk, ISettings settings)
			: base(sdk, settings)
		{
		}
	}
}
