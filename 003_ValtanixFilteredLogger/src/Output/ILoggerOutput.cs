/*
 * Contract for writing a message with a priority and severity, with or without a Unity context
 * object.
 */
using Valtanix.FilteredLogger.Config;
using UnityEngine;

namespace Valtanix.FilteredLogger.Output
{
    public interface ILoggerOutput
    {
        public void Log(object message, uint priority, Severity severity, Object context);
        public void Log(object message, uint priority, Severity severity);
    }
}
