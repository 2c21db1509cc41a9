/*
 * Attribute that carries a single ClearTop flag for code that inspects it.
 */
using System;

namespace Talsalor.Droid
{
	internal class PresentationHintAttribute : Attribute
	{
		public bool ClearTop { get; set; }
	}
}
