using System;

namespace Talsalor.ViewModels
{
	public class TicketSubmitEventArgs : EventArgs
	{
		/// <summary>
		/// Reason is null on success and holds the error message on failure.
		/// </summary>
		public TicketSubmitEventArgs(bool success, string reason = null)
		{
			Success = success;
			Reason = reason;
		}

		public bool Success { get; private set; }
		public string Reason { get; private set; }
	}
}
