/*
 * Event arguments carrying whether an SDK operation succeeded and an optional message, empty by
 * default.
 */
using System;

namespace Talsalor.Events
{
    public class SdkEventArgs : EventArgs
    {
        public SdkEventArgs(bool successfull, string message = "")
        {
            Successful = successfull;
            Message = message;  
        }

        public bool Successful { get; set; }
        public string Message { get; set; }
    }
}
