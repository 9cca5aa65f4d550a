/*
 * Reports a list of users with sync state and data figures. It builds its text by appending the
 * sample type, then each user's five values in list order.
 */
#nullable enable
namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    using System.Collections.Generic;
    using System.Text;

    [System.Serializable]
    public class UserList
    {
        public string? UserName { get; set; }

        public bool HasDataToSync { get; set; }

        public bool IsLoggedIn { get; set; }

        public long DataQuota { get; set; }

        public long DataUsed { get; set; }
    }

    [System.Serializable]
    public class UserListSample : InterrogatorTypedSample
    {
        public List<UserList>? UserLists { get; set; }

        public override SampleTypes SampleType => SampleTypes.UserList;

        /// <summary>
        /// Override the GetSampleValueToComputeHash
        /// </summary>
        /// <param name="stringBuilder">StringBuilder contains string values</param>
        /// <returns>the string value after appending</returns>
        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            stringBuilder.Append(this.SampleType);
            // A null list and an empty list both yield just the sample type. A null UserName adds
            // nothing, while the bools and longs always add text, for example False and 0 for a
            // default entry.
            if (this.UserLists != null)
            {
                foreach (var entry in this.UserLists)
                {
                    stringBuilder.Append(entry.UserName);
                    stringBuilder.Append(entry.HasDataToSync);
                    stringBuilder.Append(entry.IsLoggedIn);
                    stringBuilder.Append(entry.DataQuota);
                    stringBuilder.Append(entry.DataUsed);
                }
            }

            return stringBuilder.ToString();
        }
    }
}
