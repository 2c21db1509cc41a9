using System;

namespace Talsalor.Startup
{
    public interface IDialogDispatcher
    {
        /// <summary>
        /// retryAction is the callback for the single button.
        /// </summary>
        void ShowDialog(string title, string message, string button, Action retryAction);
    }
}
