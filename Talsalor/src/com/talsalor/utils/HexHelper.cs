/*
 * Turns bytes into lowercase hex, two digits per byte: {0x0A, 0xFF} gives "0aff".
 */
using System;

namespace com.talsalor.utils
{
	internal class HexHelper
	{
		public static string GetHexString(byte[] bytes)
		{
			string retString = "";
			for (int i = 0; i < bytes.Length; ++i)
			{
				retString += bytes[i].ToString("X2").ToLower();
			}
			return retString;
		}
	}
}
