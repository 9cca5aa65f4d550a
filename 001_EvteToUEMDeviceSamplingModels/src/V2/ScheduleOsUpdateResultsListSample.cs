/*
 * Carries the OS update results for one deployment and turns them into hash text by appending
 * every field to a caller-supplied StringBuilder. Its validator checks each list item with the
 * item validator and skips the rule entirely when the list is null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Text;
using FluentValidation;
using Newtonsoft.Json;
using EvteTo.UEM.DeviceSampling.Models.V2;

namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    [Serializable]
    public class ScheduleOsUpdateResultsListSample : InterrogatorTypedSample
    {
        public int? DeviceUpdateDeploymentId { get; set; }

        public Guid? DevieUpdateUuid { get; set; }

        public List<ScheduleOsUpdateResults> ScheduleOsUpdateResultsList { get; set; }

        public override SampleTypes SampleType
        {
            get { return SampleTypes.ScheduleOsUpdates; }
        }

        /// <summary>
        /// Appends in a fixed order: the sample type, the deployment id, the uuid, then six fields
        /// per item in list order. Reordering items or these lines therefore changes the text. The
        /// return value is the whole builder, including any text already in it.
        /// </summary>
        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            stringBuilder.Append(SampleType);
            stringBuilder.Append(DeviceUpdateDeploymentId);
            stringBuilder.Append(DevieUpdateUuid);
            // A null list adds nothing, so it gives the same text as an empty list.
            if (ScheduleOsUpdateResultsList != null)
            {
                foreach (var val in ScheduleOsUpdateResultsList)
                {
                    stringBuilder.Append(val.ProductKey);
                    stringBuilder.Append(val.InstallAction);
                    stringBuilder.Append(val.Status);
                    stringBuilder.Append(val.InstallStatus);
                    stringBuilder.Append(val.ErrorChain);
                    stringBuilder.Append(val.OsUpdateInstallationStatus);
                }
            }
            return stringBuilder.ToString();
        }

        internal sealed class Validator : AbstractValidator<ScheduleOsUpdateResultsListSample>
        {
            Validator()
            {
                RuleForEach(s => s.ScheduleOsUpdateResultsList).SetValidator(ScheduleOsUpdateResults.Validator.Instance).When(s => s.ScheduleOsUpdateResultsList != null);
            }

            internal static Validator Instance { get; } = new Validator();
        }
    }
}
