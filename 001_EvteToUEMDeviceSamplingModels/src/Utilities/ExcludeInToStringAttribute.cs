using System;

namespace EvteTo.UEM.DeviceSampling.Models.Utilities
{
    /// <summary>
    /// Attribute to exclude the value of a property in the conversion of an object to string.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ExcludeInToStringAttribute : Attribute 
    {
    }
}
