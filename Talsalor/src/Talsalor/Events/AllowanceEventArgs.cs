using System;
using com.talsalor.model;

namespace Talsalor.Events
{
    public class AllowanceEventArgs : EventArgs
    {
        public Limit Limit { get; set; }
        public bool Success { get; set; }
        public string Message { get; set; }

        /// <summary>
        /// A handler sets this to false to stop the navigation that follows.
        /// </summary>
        public bool Continue { get; set; }
    }
}
