/*
 * Holds one custom attribute value for a device; equality, == and != and the hash use only
 * ApplicationGroupId and AttributeId, so AttributeValue and IsPersisted never affect matching.
 */
using System;
using Newtonsoft.Json;

namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    /// <summary>
    /// Null members are left out of the JSON.
    /// </summary>
    [Newtonsoft.Json.JsonObject(ItemNullValueHandling = NullValueHandling.Ignore)]
    [Serializable]
    public sealed class DeviceCustomAttributeEntity : IEquatable<DeviceCustomAttributeEntity>
    {
        public string ApplicationGroupId { get; set; }
        public string AttributeId { set; get; }

        public string AttributeValue { set; get; }

        public bool IsPersisted { set; get; }

        public static bool operator ==(DeviceCustomAttributeEntity e1, DeviceCustomAttributeEntity e2)
        {
            // Two nulls are equal, one null is unequal, otherwise the Equals override decides.
            return Object.Equals(e1, e2);
        }

        public static bool operator !=(DeviceCustomAttributeEntity e1, DeviceCustomAttributeEntity e2)
        {
            return !Object.Equals(e1, e2);
        }

        public bool Equals(DeviceCustomAttributeEntity other)
        {
            if (other == null)
            {
                return false;
            }

            // String keys compare by value, and two null keys count as equal.
            return this.ApplicationGroupId == other.ApplicationGroupId
                && this.AttributeId == other.AttributeId;
        }

        public override bool Equals(Object obj)
        {
            return Equals(obj as DeviceCustomAttributeEntity);
        }

        public override int GetHashCode()
        {
            // Uses the same two keys as Equals, so equal entities hash equally; a null key adds 0.
            return typeof(DeviceCustomAttributeEntity).GetHashCode()
                ^ (this.ApplicationGroupId?.GetHashCode() ?? 0)
                ^ (this.AttributeId?.GetHashCode() ?? 0);
        }
    }
}
