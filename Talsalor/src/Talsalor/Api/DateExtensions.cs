using System;

namespace Talsalor.Api
{
    public static class DateExtensions
    {
        /// <summary>
        /// Unix seconds to a date of the given kind.
        /// </summary>
        public static DateTime ToDateTime(this long unixSeconds, DateTimeKind kind)
        {
            var utc = DateTimeOffset.FromUnixTimeSeconds(unixSeconds).UtcDateTime;
            return kind == DateTimeKind.Local ? utc.ToLocalTime() : utc;
        }
    }
}
