/*
 * Exposes an output's category list, severity filter flags, and the output provider type it uses.
 */
using System;
using System.Collections.Generic;

namespace Valtanix.FilteredLogger.Config
{
    public interface ILoggerOutputConfig
    {
        public List<CategoryConfig> Categories { get; }
        public Severity TypeFilter { get; }
        public Type OutputProviderType { get; }
    }
}
