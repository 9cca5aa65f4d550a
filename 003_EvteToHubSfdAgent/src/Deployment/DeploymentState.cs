/*
 * Packs deployment progress into integers and persists it. A stage index picks a 2-bit slot in a
 * uint state word. An app's install count shares its uint with five single-bit flags. An execution
 * record's Context carries the stage, the dependency's stage and the dependency index in its low
 * 32 bits. DeploymentStateObject holds two state words, one for its own stages and one for the
 * dependency it is working through, and writes them with its other fields to a binary stream in a
 * fixed order that Deserialize reads back in the same order. ExecutionRecord decodes the Context
 * that ExecutionRecordContextExtensions builds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using EvteTo.Hub.SfdAgent.Diagnostics;
using EvteTo.Hub.SfdAgent.Utils;

namespace EvteTo.Hub.SfdAgent.Deployment
{
    /// <summary>
    /// Reads and writes the 2-bit stage slots of a packed state.
    /// </summary>
    public static class StateExtensions
    {
        /// <summary>
        /// Stage n owns bits 2n and 2n+1, so stages must be numbered 0-15. C# masks a uint shift
        /// count to 5 bits, so stage 16 would shift by 0 and read stage 0's slot. Example: for
        /// state 0x80 and stage 3, the value shifts right by 6 and is masked with 3, giving 2.
        /// </summary>
        public static State GetState(this DeploymentState deploymentState, uint state) => (State)((state >> (2 * (int)deploymentState)) & 3u);

        public static uint GetUpdatedValue(this DeploymentState deploymentState, uint state, State value)
        {
            var shift = 2 * (int)deploymentState;
            // Clears the stage's two bits, then ORs in the value's low two bits, so other slots
            // stay unchanged. Example: for stage 3, state 0xFF and value 1, the shift is 6; 0xFF &
            // ~0xC0 = 0x3F, and OR 0x40 gives 0x7F.
            return (state & ~(3u << shift)) | (((uint)value & 3u) << shift);
        }

        /// <summary>
        /// True once the stage is done or aborted.
        /// </summary>
        public static bool IsDone(this DeploymentState deploymentState, uint state) => deploymentState.GetState(state) >= State.Done;

        /// <summary>
        /// The opposite value of a slot: not started and aborted swap, as do in progress and done.
        /// </summary>
        public static State Invert(this State state) => (State)(~(uint)state & 3u);
    }

    /// <summary>
    /// The reference count (bits 0-15) and the install flags of an app's InstallCount.
    /// </summary>
    public static class InstallCountFlags
    {
        /// <summary>
        /// The count takes the low 16 bits and each flag one bit above them, so the helpers below
        /// change one part without touching the others.
        /// </summary>
        private const uint CountMask = 0xFFFF;
        private const uint Required = 0x10000;
        private const uint Permanent = 0x20000;
        private const uint AssumeManaged = 0x40000;
        private const uint HideNotifications = 0x80000;
        private const uint DependencyMissing = 0x100000;

        public static uint GetReferenceCount(uint installCount) => installCount & CountMask;

        public static void IncrementReferenceCount(ref uint installCount)
        {
            // Saturates at 0xFFFF instead of carrying into the Required bit, so 0x1FFFF stays
            // 0x1FFFF.
            if (GetReferenceCount(installCount) < CountMask)
            {
                installCount++;
            }
        }

        public static void DecrementRefrenceCount(ref uint installCount)
        {
            // Stops at zero, so a decrement never borrows from the flag bits; 0x10000 (Required
            // set, count 0) stays 0x10000.
            if (GetReferenceCount(installCount) > 0)
            {
                installCount--;
            }
        }

        /// <summary>
        /// Each flag helper tests, sets or clears only its own bit and leaves the count alone.
        /// </summary>
        public static bool IsRequired(uint installCount) => (installCount & Required) != 0;

        public static void SetRequired(ref uint installCount) => installCount |= Required;

        public static void ClearRequired(ref uint installCount) => installCount &= ~Required;

        public static bool IsPermanent(uint installCount) => (installCount & Permanent) != 0;

        public static void SetPermanent(ref uint installCount) => installCount |= Permanent;

        public static void ClearPermanent(ref uint installCount) => installCount &= ~Permanent;

        public static bool IsAssumeManaged(uint installCount) => (installCount & AssumeManaged) != 0;

        public static void SetAssumeManaged(ref uint installCount) => installCount |= AssumeManaged;

        public static void ClearAssumeManaged(ref uint installCount) => installCount &= ~AssumeManaged;

        public static bool IsHideNotifications(uint installCount) => (installCount & HideNotifications) != 0;

        public static void SetHideNotifications(ref uint installCount) => installCount |= HideNotifications;

        public static void ClearHideNotifications(ref uint installCount) => installCount &= ~HideNotifications;

        public static bool IsDependencyMissing(uint installCount) => (installCount & DependencyMissing) != 0;

        public static void SetDependencyMissing(ref uint installCount) => installCount |= DependencyMissing;

        public static void ClearDependencyMissing(ref uint installCount) => installCount &= ~DependencyMissing;
    }

    /// <summary>
    /// The state of one deployment within a plan: its stages, and the dependency it is working
    /// through.
    /// </summary>
    public class DeploymentStateObject : ISequentialSerializable
    {
        private readonly IDeploymentLogger logger;
        /// <summary>
        /// Maps a caller-chosen key to a dependency index; it is persisted after the fixed fields.
        /// </summary>
        private readonly Dictionary<ushort, ushort> dependencyIndexes = new Dictionary<ushort, ushort>();

        /// <summary>
        /// Without a logger, SetState writes only to the trace source.
        /// </summary>
        public DeploymentStateObject()
        {
        }

        public DeploymentStateObject(IDeploymentLogger logger)
        {
            this.logger = logger;
        }

        public Guid DeploymentId { get; set; }

        public Guid RootDeploymentId { get; set; }

        public Guid ParentStateId { get; set; }

        public Guid DependencyDeploymentId { get; set; }

        public ushort DependencyIndex { get; set; }

        public uint State { get; set; }

        public uint DependencyState { get; set; }

        public bool IsComplete { get; set; }

        public bool IsDependencyCountingAllowed { get; set; }

        public bool IsPreviouslyInstalled { get; set; }

        /// <summary>
        /// Sets a stage of State, or of DependencyState when isDependency is set.
        /// </summary>
        public void SetState(Guid stateId, DeploymentState deploymentState, State value, bool isDependency = false)
        {
            if (isDependency)
            {
                DependencyState = deploymentState.GetUpdatedValue(DependencyState, value);
            }
            else
            {
                State = deploymentState.GetUpdatedValue(State, value);
            }

            // The trace line carries the state id; the deployment log line, written only when a
            // logger was given, leaves it out.
            Logger.TraceSource.Verbose($"StateId: {stateId}, DeploymentId: {DeploymentId}, {(isDependency ? "dependency " : string.Empty)}{deploymentState} => {value}");
            logger?.Log(LogLevel.Trace, $"{DeploymentId}: {(isDependency ? "dependency " : string.Empty)}{deploymentState} => {value}");
        }

        /// <summary>
        /// An extra dependency cursor kept under key; ushort.MaxValue when it isn't set.
        /// </summary>
        public ushort GetDependencyIndex(ushort key) => dependencyIndexes.TryGetValue(key, out var index) ? index : ushort.MaxValue;

        /// <summary>
        /// Overwrites any index already kept under the key.
        /// </summary>
        public void SetDependencyIndex(ushort key, ushort index) => dependencyIndexes[key] = index;

        public bool Serialize(Stream stream)
        {
            // The writer is flushed but not disposed, so the caller's stream stays open for
            // whatever is written after this object.
            var writer = new BinaryWriter(stream);
            // The fixed part is four 16-byte GUIDs, a 2-byte index, two 4-byte state words and
            // three 1-byte booleans, 77 bytes in all. Then come a 2-byte entry count and 4 bytes
            // per entry, so two entries make 87 bytes.
            writer.Write(DeploymentId.ToByteArray());
            writer.Write(RootDeploymentId.ToByteArray());
            writer.Write(ParentStateId.ToByteArray());
            writer.Write(DependencyDeploymentId.ToByteArray());
            writer.Write(DependencyIndex);
            writer.Write(State);
            writer.Write(DependencyState);
            writer.Write(IsComplete);
            writer.Write(IsDependencyCountingAllowed);
            writer.Write(IsPreviouslyInstalled);
            writer.Write((ushort)dependencyIndexes.Count);
            foreach (var index in dependencyIndexes)
            {
                writer.Write(index.Key);
                writer.Write(index.Value);
            }

            writer.Flush();
            return true;
        }

        public bool Deserialize(Stream stream)
        {
            try
            {
                var reader = new BinaryReader(stream);
                // Reads in exactly the order Serialize writes. On a short stream ReadBytes returns
                // fewer than 16 bytes, the Guid constructor throws, and the method returns false.
                DeploymentId = new Guid(reader.ReadBytes(16));
                RootDeploymentId = new Guid(reader.ReadBytes(16));
                ParentStateId = new Guid(reader.ReadBytes(16));
                DependencyDeploymentId = new Guid(reader.ReadBytes(16));
                DependencyIndex = reader.ReadUInt16();
                State = reader.ReadUInt32();
                DependencyState = reader.ReadUInt32();
                IsComplete = reader.ReadBoolean();
                IsDependencyCountingAllowed = reader.ReadBoolean();
                IsPreviouslyInstalled = reader.ReadBoolean();
                // On failure, properties read before the error keep their new values; the
                // dictionary is cleared only once all fixed fields have been read.
                dependencyIndexes.Clear();
                for (var count = reader.ReadUInt16(); count > 0; count--)
                {
                    dependencyIndexes[reader.ReadUInt16()] = reader.ReadUInt16();
                }

                return true;
            }
            catch (Exception ex)
            {
                Logger.TraceSource.Error(ex);
                return false;
            }
        }
    }

    /// <summary>
    /// One step of a plan: which execution runs for which manifest, in which plan state, with its
    /// argument and its context (the stage it works on, see ExecutionRecordContextExtensions).
    /// </summary>
    public class ExecutionRecord
    {
        public Guid ExecutionId { get; set; }

        public Guid StateId { get; set; }

        public Guid ManifestId { get; set; }

        public Guid RootManifestId { get; set; }

        public uint Argument { get; set; }

        public ulong Context { get; set; }

        /// <summary>
        /// Every property is a value type, so the shallow copy shares nothing with its source.
        /// </summary>
        public ExecutionRecord Copy() => (ExecutionRecord)MemberwiseClone();

        /// <summary>
        /// Decodes the layout CreateContext builds; bits 32-63 are ignored.
        /// </summary>
        public DeploymentState GetState() => (DeploymentState)(Context & 0xFF);

        public DeploymentState GetDependencyState() => (DeploymentState)((Context >> 8) & 0xFF);

        public ushort GetDependencyIndex() => (ushort)((Context >> 16) & 0xFFFF);
    }

    public static class ExecutionRecordContextExtensions
    {
        /// <summary>
        /// The stage (bits 0-7), the dependency's stage (bits 8-15) and the dependency's index
        /// (bits 16-31).
        /// </summary>
        public static ulong CreateContext(DeploymentState state) => (uint)state & 0xFFu;

        /// <summary>
        /// Example: stage 2, dependency stage 5 and index 3 give 2 | 0x500 | 0x30000 = 0x30502,
        /// which GetState, GetDependencyState and GetDependencyIndex read back as 2, 5 and 3. Stage
        /// values above 255 lose their high bits.
        /// </summary>
        public static ulong CreateContext(DeploymentState state, DeploymentState dependencyState, ushort dependencyIndex)
            => CreateContext(state) | (((uint)dependencyState & 0xFFu) << 8) | ((ulong)dependencyIndex << 16);
    }
}
