/*
 * An attribute allowed only on interfaces, carrying two settable strings: TypeKey and DefaultType.
 */
using System;

namespace Valtanix.Initialization
{
    [AttributeUsage(AttributeTargets.Interface)]
    public class ServiceTypeKeyAttribute : Attribute
    {
        public string TypeKey { get; set; }
        public string DefaultType { get; set; }
    }
}
