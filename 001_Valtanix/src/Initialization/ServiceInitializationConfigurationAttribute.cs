/*
 * An attribute allowed only on interfaces, carrying a single settable bool flag.
 */
using System;

namespace Valtanix.Initialization
{
    [AttributeUsage(AttributeTargets.Interface)]
    public class ServiceInitializationConfigurationAttribute : Attribute
    {
        public bool FailCoreInitializationOnServiceInitializationFail { get; set; }
    }
}
