namespace Talsalor.ViewModels
{
	public enum AllowancePeriodType
	{
		/// <summary>
		/// Numbering differs from ResetIntervalIndex, where Weekly is 0 but Monthly comes second;
		/// values must be mapped by name.
		/// </summary>
		Week = 0,
		Month,
		Day
	}
}
