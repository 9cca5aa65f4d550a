/*
 * Reads one manifest's policy from a "Policy" record in a state store, keyed by the manifest id as
 * a string, and exposes its parts as properties. The policy JSON, the schedules and the restart
 * options are deserialized on first read and cached in fields. The operations, the delay and the
 * prompt timeout are read again from the record on each access.
 */
using System;
using System.Collections.Generic;
using EvteTo.Hub.SfdAgent.Common;
using EvteTo.Hub.SfdAgent.Configuration;
using EvteTo.Hub.SfdAgent.Diagnostics;
using EvteTo.Hub.SfdAgent.Schemas;
using EvteTo.Hub.SfdAgent.Serialization;
using static EvteTo.Hub.SfdAgent.Diagnostics.Logger;

namespace EvteTo.Hub.SfdAgent.Deployment
{
    public class PolicyContext
    {
        private readonly IStateRecord _record;
        private Guid _manifestId;
        private PolicyObject _policy;
        private RestartOptions _restartOption;
        private IEnumerable<Schedule> _schedules;

        /// <summary>
        /// When no record opens, only a warning is logged. Exists tolerates a null record, but
        /// every other property reads _record directly, so check Exists before reading them.
        /// </summary>
        public PolicyContext(Guid manifestId, IStateStore stateStore, bool readOnly = false)
        {
            _manifestId = manifestId;

            if (!stateStore.OpenRecord("Policy", _manifestId.AsString(), readOnly, out _record))
            {
                TraceSource.Warning($"No Policy found for manifest: {manifestId}");
            }
        }

        /// <summary>
        /// The manifest id is parsed back from the record name, which is the inverse of the
        /// AsString key used by the other constructor.
        /// </summary>
        public PolicyContext(IStateRecord record)
        {
            _record = record;
            _manifestId = _record.Name.FromString();
        }

        public bool Exists => _record?.Exists() ?? false;

        public Policy Policies
        {
            get
            {
                // The cache test is a null check. If the stored JSON deserializes to null, the
                // record is read and parsed again on every access, and the property returns null
                // through the null-conditional on the return.
                if (_policy is null)
                {
                    _policy = Json.Deserialize<PolicyObject>(_record.GetValue<string>("PolicyJson"));
                }

                return _policy?.Policies;
            }
        }

        /// <summary>
        /// Unlike the JSON-backed properties, this value is not cached and falls back to the
        /// default PolicyOperations when the key is absent.
        /// </summary>
        public PolicyOperations Operations => _record.GetValue("ServiceHours.Operations", default(PolicyOperations));

        public IEnumerable<Schedule> Schedules
        {
            get
            {
                if (_schedules is null)
                {
                    _schedules = Json.Deserialize<List<Schedule>>(_record.GetValue<string>("ServiceHours.Schedules"));
                }

                return _schedules;
            }
        }

        public RestartOptions RebootOptions
        {
            get
            {
                if (_restartOption is null)
                {
                    _restartOption = Json.Deserialize<RestartOptions>(_record.GetValue<string>("RestartOptions"));
                }

                return _restartOption;
            }
        }

        /// <summary>
        /// This is the raw DelayAfter string, separate from the parsed RebootOptions object and not
        /// cached.
        /// </summary>
        public string DelayAfter => _record.GetValue<string>("RestartOptions.DelayAfter");

        public uint SystemPromptTimeout => _record.GetValue<uint>("RestartOptions.SystemPromptTimeout");
    }
}
