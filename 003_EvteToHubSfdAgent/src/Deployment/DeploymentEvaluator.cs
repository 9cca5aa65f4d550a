/*
 * Runs a compliance check for one deployment manifest. The constructor stores the execution plan,
 * the manifest id and the object cache; EvaluateAsync then looks the manifest up, builds a
 * GetCompliance execution record and runs that execution from the plan. It returns the execution's
 * state code and reboot code, with its third value as the success flag.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using EvteTo.Hub.SfdAgent.Common;
using EvteTo.Hub.SfdAgent.Diagnostics;
using EvteTo.Hub.SfdAgent.Schemas;

namespace EvteTo.Hub.SfdAgent.Deployment
{

    public class DeploymentEvaluator
    {
        private readonly Guid _dmId;
        private readonly IExecutionPlan _executionPlan;
        private readonly IDeploymentObjectCache deploymentObjectCache;

        public DeploymentEvaluator(IExecutionPlan executionPlan, Guid dmId, IDeploymentObjectCache deploymentObjectCache)
        {
            this.deploymentObjectCache = deploymentObjectCache;
            _executionPlan = executionPlan;
            _dmId = dmId;
        }

        public async Task<(uint stateCode, uint rebootCode, bool success)> EvaluateAsync(CancellationToken cancellationToken)
        {
            // If the manifest is not in the cache, nothing is executed and a fixed failure code is
            // returned with reboot code 0 and success false.
            if (!deploymentObjectCache.GetDeploymentManifest(_dmId, out DeploymentManifest dm))
                return (0x80004005u, 0, false);

            // Condition-type detection manifests run the condition evaluation execution; every
            // other manifest runs the plain detection execution.
            var executionRecord = new ExecutionRecord()
            {
                ManifestId = _dmId,
                Argument = (uint)ExecutionArgument.GetCompliance,
                ExecutionId = dm.IsDetectionMethodCondition() ? ExecutionGuids.ConditionEvalExecution
                                                              : ExecutionGuids.DetectionExecution,
            };
            // The third value from the execution is passed back as the success element.
            var (code, reboot, reevaluate) = await _executionPlan.GetExecution(executionRecord)
                                                                 .ExecuteAsync(cancellationToken)
                                                                 .SuppressContextFlow();
            return (code, reboot, reevaluate);

        }
    }
}
