/*
 * Defines severity levels as separate bit flags, so one filter value can hold any combination of
 * them.
 */
using System;
using Valtanix.FilteredLogger.Config;
using Valtanix.FilteredLogger.Output;
using UnityEngine;

namespace Valtanix.FilteredLogger
{
    [Flags]
    public enum Severity
    {
        None    = 0,
        Info    = 1 << 0,
        Warning = 1 << 1,
        Error   = 1 << 2,
        /// <summary>
        /// Equals 7, the union of all three levels.
        /// </summary>
        All     = Info | Warning | Error
    }
}
