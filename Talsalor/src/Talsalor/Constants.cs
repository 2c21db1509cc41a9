/*
 * Holds one shared constant, a default allowance value of five.
 */
namespace Talsalor
{
	public static class Constants
	{
		public const int DEFAULT_ALLOWANCE = 5;
	}
}
