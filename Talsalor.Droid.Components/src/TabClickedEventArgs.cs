/*
 * Event data carrying a clicked tab's index, assigned after construction.
 */
using System;

namespace Talsalor.Droid.Components
{
    public class TabClickedEventArgs : EventArgs
    {
        public int TabIndex { get; set; }
        public TabClickedEventArgs() : base()
        {
        }
    }
}
