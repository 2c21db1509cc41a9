using System;

namespace Talsalor.ViewModels
{
	/// <summary>
	/// One line about a ticket's sending, for the log.
	/// </summary>
	public class TicketLoggingEventArgs : EventArgs
	{
		public TicketLoggingEventArgs(string item)
		{
			Item = item;
		}

		public string Item { get; private set; }
	}
}
