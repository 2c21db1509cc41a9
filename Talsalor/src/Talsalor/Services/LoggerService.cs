/*
 * Implements the logging contract by forwarding every call to an MvvmCross trace sink. Debug, Warn
 * and Error map to the Diagnostic, Warning and Error trace levels, and each entry carries one
 * fixed tag. The sink is supplied through the constructor and held for the service's lifetime.
 */
using System;
using Cirrious.CrossCore.Platform;

namespace Talsalor.Services {
    public class LoggerService : ILoggerService {
        /// <summary>
        /// Tag passed with every entry, so all output from this service shares one tag.
        /// </summary>
        public const string TAG = "Talsalor";

        private readonly IMvxTrace log;

        public LoggerService(IMvxTrace log) {
            this.log = log;
        }

        public void Debug(Func<string> message) {
            // The delegate is handed on as is; the string is built only when the trace sink
            // invokes it.
            log.Trace(MvxTraceLevel.Diagnostic, TAG, message);
        }

        public void Debug(string message) {
            log.Trace(MvxTraceLevel.Diagnostic, TAG, message);
        }

        public void Debug(string message, params object[] args) {
            // Arguments are passed through unformatted, leaving the trace sink to apply them to
            // the message.
            log.Trace(MvxTraceLevel.Diagnostic, TAG, message, args);
        }

        public void Warn(Func<string> message) {
            log.Trace(MvxTraceLevel.Warning, TAG, message);
        }

        public void Warn(string message) {
            log.Trace(MvxTraceLevel.Warning, TAG, message);
        }

        public void Warn(string message, params object[] args) {
            log.Trace(MvxTraceLevel.Warning, TAG, message, args);
        }

        public void Error(Func<string> message) {
            log.Trace(MvxTraceLevel.Error, TAG, message);
        }

        public void Error(string message) {
            log.Trace(MvxTraceLevel.Error, TAG, message);
        }

        public void Error(string message, params object[] args) {
            log.Trace(MvxTraceLevel.Error, TAG, message, args);
        }
    }
}
