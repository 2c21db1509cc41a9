using System;
using System.Collections.Generic;
using System.Linq;

namespace com.talsalor.utils
{
	internal static class UriExtensions
	{
		/// <summary>
		/// The query's name=value pairs, unescaped, in their order; a name without '=' has an
		/// empty value.
		/// </summary>
		public static IEnumerable<KeyValuePair<string, string>> ParseQueryString(this Uri uri)
		{
			return uri.Query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries)
				.Select(p => p.Split(new[] { '=' }, 2))
				.Select(p => new KeyValuePair<string, string>(Uri.UnescapeDataString(p[0]), p.Length > 1 ? Uri.UnescapeDataString(p[1]) : ""))
				.ToList();
		}
	}
}
