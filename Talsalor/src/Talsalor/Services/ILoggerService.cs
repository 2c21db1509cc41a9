/*
 * Logging contract at debug, warning and error levels; each level takes a plain message, a format
 * string with arguments, or a message-building delegate.
 */
using System;

namespace Talsalor.Services
{
    public interface ILoggerService
    {
        void Debug(Func<string> message);

        void Debug(string message);

        void Debug(string message, params object[] args);

        void Warn(Func<string> message);

        void Warn(string message);

        void Warn(string message, params object[] args);

        void Error(Func<string> message);

        void Error(string message);

        void Error(string message, params object[] args);
    }
}
