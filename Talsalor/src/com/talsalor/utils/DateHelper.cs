/*
 * Returns current UTC time in compact ISO 8601 form, yyyyMMddTHHmmssZ.
 */
using System;

namespace com.talsalor.utils
{
	internal class DateHelper
	{
		public static string NowISO8601()
		{
			return DateTime.UtcNow.ToString("yyyyMMdd'T'HHmmss'Z'");
		}
	}
}
