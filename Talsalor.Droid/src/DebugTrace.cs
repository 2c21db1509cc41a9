/*
 * Serves as the IMvxTrace sink for MvvmCross tracing on Android. Each overload takes a level and a
 * tag, plus a message given as text, as a delegate that builds the text, or as a format string
 * with arguments. None of the overloads writes anything anywhere.
 */
using System;

using Cirrious.CrossCore.Platform;

namespace Talsalor.Droid
{
    public class DebugTrace
        : IMvxTrace
    {
        public void Trace(MvxTraceLevel level, string tag, Func<string> message)
        {
            // nothing here right now
        }

        public void Trace(MvxTraceLevel level, string tag, string message)
        {
            // nothing here right now
        }

        public void Trace(MvxTraceLevel level, string tag, string message, params object[] args)
        {
            try
            {
            }
            catch (FormatException)
            {
                Trace(MvxTraceLevel.Error, tag, "Exception during trace of {0} {1}", level, message);
            }
        }
    }
}
