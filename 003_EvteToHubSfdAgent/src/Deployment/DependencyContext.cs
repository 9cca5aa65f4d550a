using System;
using EvteTo.Hub.SfdAgent.Common;
using EvteTo.Hub.SfdAgent.Configuration;

namespace EvteTo.Hub.SfdAgent.Deployment
{
    /// <summary>
    /// Operation stored within the operation under execution in order to support the
    /// <see cref="ExecutionPlan"/> dependency invariant: "An execution can only begin if all
    /// executions it depends on are in IsComplete state using the same argument". A
    /// <see cref="DependencyContext"/> for a dependency execution X is stored in the
    /// <see cref="OperationContext"/> of dependent execution Y at the time when the dependent
    /// execution Y is exactly about to start.
    /// </summary>
    public class DependencyContext : OperationContextBase<DependencyContext>, IOperationContext
    {
        /// <summary>
        /// Wraps an existing dependency record as it stands, with no record created or loaded here,
        /// so state already persisted under it is reused during recovery.
        /// </summary>
        private DependencyContext(IStateRecord dependencyRecord)
            : base(dependencyRecord)
        { }
        /// <summary>
        /// Builds the context under the parent record, keyed by the manifest id in its string form.
        /// </summary>
        private DependencyContext(IStateRecord parentRecord, Guid manifestId)
            : base(parentRecord, manifestId)
        {
            // The child record is fetched or created by the id's string, so constructing twice for
            // the same manifest reuses one record rather than adding a duplicate.
            Load(parentRecord.GetOrCreateRecord(manifestId.AsString()));
        }

        /// <summary>
        /// <see cref="Guid"/> of the Deployment Manifest executed by this dependency.
        /// </summary>
        public Guid ManifestId
        {
            // The id is parsed back from the record name, so it holds only while the record was
            // named from the manifest id, as the second constructor does.
            get { return _record.Name.FromString(); }
        }

        /// <summary>
        /// Creates a <see cref="DependencyContext"/> from the "Operation" record.
        /// </summary>
        /// <param name="operationRecord">
        /// Record named "Operation" under which this dependency should be stored.
        /// </param>
        /// <param name="manifestId">
        /// <see cref="Guid"/> of the Deployment Manifest executed by this dependency.
        /// </param>
        public static DependencyContext FromOperationRecord(IStateRecord operationRecord, Guid manifestId)
        {
            // Calling this again with the same manifest id reaches the same stored record through
            // GetOrCreateRecord.
            return new DependencyContext(operationRecord, manifestId);
        }

        /// <summary>
        /// Creates a <see cref="DependencyContext"/> from the existing 
        /// under execution dependency record.
        /// </summary>
        /// <remarks>
        /// This creation is required when the 'dependent' execution is recovered 
        /// and needs the 'dependency' to be recovered and resume (e.g See OperationContext).
        /// </remarks>
        /// <param name="dependencyRecord">
        /// Record which represents dependency of the execution under recovery.
        /// </param>
        public static DependencyContext FromRecord(IStateRecord dependencyRecord)
        {
            return new DependencyContext(dependencyRecord);
        }
    }
}
