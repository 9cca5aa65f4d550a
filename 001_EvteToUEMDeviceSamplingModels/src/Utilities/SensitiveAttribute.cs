/*
 * Marks parameters, properties and return values; the attribute carries no data.
 */
using System;

namespace EvteTo.UEM.DeviceSampling.Models.Utilities
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.ReturnValue)]
    public class SensitiveAttribute : Attribute
    { 
    }
}
