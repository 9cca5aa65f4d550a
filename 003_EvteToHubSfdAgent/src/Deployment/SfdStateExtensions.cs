/*
 * Writes one trace line per deployment state, from the first state up to endState, each decoded
 * from the raw status code, and copies each line to the plan's deployment logger when one is
 * available.
 */
using System;
using EvteTo.Hub.SfdAgent.Deployment;
using EvteTo.Hub.SfdAgent.Diagnostics;

namespace EvteTo.Hub.SfdAgent.Deployment
{
    public static class SfdStateExtensions
    {
        /// <summary>
        /// Helper function to write exec trace
        /// </summary>
        public static void TraceStates(this DeploymentState endState, string methodName, uint currentState,
            Guid? stateId = null, Guid? dmId = null, IExecutionPlan executionPlan = null)
        {
            // Steps the enum by one, so every integer value in the range is traced, named or not.
            for (var state = DeploymentState.Devicecontainerenrollfailed; state <= endState; ++state)
            {
                Logger.TraceSource.Information($"{(dmId != null && stateId != null ? $"DmId: {dmId}, StateId: {stateId}," : "" )} Code: 0x{currentState:X8}, {state}: {state.GetState(currentState)}", "TraceStates", methodName, 21);

                IDeploymentLogger logger = null;
                // When executionPlan is null, logger stays null and only the trace line is
                // written.
                executionPlan?.GetService(out logger);

                logger?.Log(0, $"{dmId} - {state}: {state.GetState(currentState)}");
            }
        }
    }
}
