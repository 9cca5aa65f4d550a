using System;

namespace EvteTo.Hub.SfdAgent.Extensions
{
    public static class DateTimeExtensions
    {
        /// <summary>
        /// True for DateTime.MinValue (a time never set) and DateTime.MaxValue (a time marked as
        /// none).
        /// </summary>
        public static bool IsDefault(this DateTime value) => value == DateTime.MinValue || value == DateTime.MaxValue;
    }
}
