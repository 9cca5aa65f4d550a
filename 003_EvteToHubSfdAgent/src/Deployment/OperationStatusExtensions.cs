/*
 * Turns an operation's type, a packed per-stage state word, the execution plan state and a pending
 * state into one OperationStatus value. StateExtensions.GetState reads one DeploymentState stage's
 * State out of the word and GetUpdatedValue writes one back, so stage values can be adjusted in
 * the local copy before they are read. A pending plan maps to Success, and a stopped plan maps to
 * a status chosen from the pending state plus the Stopped flag. A cancelled plan maps to the
 * status of the last stage, in a fixed order, that is Success, Cancelled or Error, plus a flag for
 * system cancellation. Any other plan state is logged and yields Success.
 */
using EvteTo.Hub.SfdAgent.Diagnostics;

namespace EvteTo.Hub.SfdAgent.Deployment
{
   public static class OperationStatusExtensions
   {
      /// <summary>
      /// The state argument is a local copy of a uint, so the rewrites below never reach the
      /// caller.
      /// </summary>
      public static OperationStatus ToStatus(this OperationType operationType, uint state, ExecutionPlanState executionState, PendingState pendingState)
      {
         // A word of uint.MaxValue is treated as 0 before any stage is read from it.
         if (state == uint.MaxValue)
         {
            state = 0;
         }

         SfdStateExtensions.TraceStates(DeploymentState.Done, nameof(ToStatus), state);

         // This starting value is also what comes back when no branch below changes it, including
         // an unhandled plan state.
         OperationStatus opStatus = OperationStatus.Success;

         if (executionState == ExecutionPlanState.PENDING)
         {
            opStatus = OperationStatus.Success;
         }
         else if (executionState == ExecutionPlanState.STOPPED)
         {
            // A PendingUpdate stage already at Success takes precedence over pendingState and
            // gives Success_DownloadComplete, whatever the pending state is.
            if (StateExtensions.GetState(DeploymentState.PendingUpdate, state) == State.Success)
            {
               opStatus = OperationStatus.Success_DownloadComplete;
            }
            else
            {
               switch (pendingState)
               {
                  case PendingState.RestartRequired: // Reboot Required - 0x600
                     opStatus = OperationStatus.BcaVibsDetected_Reboot_Required;
                     break;
                  case PendingState.RepairImages: // Repair Required - 0x602
                     opStatus = OperationStatus.VmtoolsDependency_Repair_Required;
                     break;
                  case PendingState.Broken: // Cannot Resume - 0x802
                     opStatus = OperationStatus.Cannot_Resume_Compatibility_Issues;
                     break;
                  case PendingState.Blocked: // Cannot Resume - 0x800
                     opStatus = OperationStatus.SfdAgent_Currently_Executing_Another_Deployment_Plan;
                     break;
                  case PendingState.CannotResume: // Cannot Resume - 0x805
                     opStatus = OperationStatus.Cannot_Resume_Disabled;
                     break;
                  case PendingState.Restarted: // Cannot Resume - 0x806
                     opStatus = OperationStatus.Cannot_Resume_Restart_Detected;
                     break;
                  case PendingState.Startup: // Download Complete - 0x403
                     opStatus = OperationStatus.Success_DownloadComplete;
                     break;
                  // Pending states not listed here give plain Success, and Stopped is still added
                  // to it below.
                  default:
                     opStatus = OperationStatus.Success;
                     break;
               }
            }

            // Stopped is OR-ed onto whichever status was picked, so callers have to test it as a
            // flag; for example, pendingState Broken yields Cannot_Resume_Compatibility_Issues |
            // Stopped.
            opStatus |= OperationStatus.Stopped;
         }
         else if (executionState == ExecutionPlanState.USER_CANCELED || executionState == ExecutionPlanState.SYSTEM_CANCELED || executionState == ExecutionPlanState.SYSTEM_EMERGENCY_CANCELLED)
         {
            // For UpdateInstall, a CacheRequirement or Done stage holding anything other than
            // Success or NotApplicable is replaced with its Invert() value before the switches
            // below read it.
            if (operationType == OperationType.UpdateInstall)
            {
               var innerState = StateExtensions.GetState(DeploymentState.CacheRequirement, state);
               if (innerState != State.Success && innerState != State.NotApplicable)
               {
                  state = StateExtensions.GetUpdatedValue(DeploymentState.CacheRequirement, state, innerState.Invert());
               }

               innerState = StateExtensions.GetState(DeploymentState.Done, state);
               if (innerState != State.Success && innerState != State.NotApplicable)
               {
                  state = StateExtensions.GetUpdatedValue(DeploymentState.Done, state, innerState.Invert());
               }
            }

            if (executionState == ExecutionPlanState.SYSTEM_EMERGENCY_CANCELLED)
            {
               // The loop increments the enum, so it covers every DeploymentState value numbered
               // from CacheRequirement through Done. Turning Success and Cancelled into
               // NotApplicable leaves only stages in other states able to set the status below.
               // For example, ApplyUpdate at Error, with every other stage at Success or
               // NotApplicable, ends as Install_Error | SystemCancelledEmergency.
               for (DeploymentState i = DeploymentState.CacheRequirement; i <= DeploymentState.Done; i++)
               {
                  State stateValue = StateExtensions.GetState(i, state);
                  if (stateValue == State.Success || stateValue == State.Cancelled)
                  {
                     state = StateExtensions.GetUpdatedValue(i, state, State.NotApplicable);
                  }
               }
            }

            // The switches run in stage order, and each match overwrites opStatus, so the status
            // comes from the last stage whose state is Success, Cancelled or Error. A stage in any
            // other state leaves the earlier pick in place, and if no stage matches, the result
            // stays Success. For example, CacheRequirement at Success, ApplyUpdate at Cancelled
            // and the later stages at NotApplicable give Install_Cancelled.
            switch (StateExtensions.GetState(DeploymentState.CacheRequirement, state))
            {
               case State.Success:
                  opStatus = OperationStatus.Cache_Success;
                  break;
               case State.Cancelled:
                  opStatus = OperationStatus.Cancelled;
                  break;
               case State.Error:
                  opStatus = OperationStatus.Error;
                  break;
            }

            switch (StateExtensions.GetState(DeploymentState.PreRequirement, state))
            {
               case State.Success:
                  opStatus = OperationStatus.PreInstall_Success;
                  break;
               case State.Cancelled:
                  opStatus = OperationStatus.PreInstall_Cancelled;
                  break;
               case State.Error:
                  opStatus = OperationStatus.PreInstall_Error;
                  break;
            }

            switch (StateExtensions.GetState(DeploymentState.PreScript, state))
            {
               case State.Success:
                  opStatus = OperationStatus.PreInstall_Script_Success;
                  break;
               case State.Cancelled:
                  opStatus = OperationStatus.PreInstall_Script_Cancelled;
                  break;
               case State.Error:
                  opStatus = OperationStatus.PreInstall_Script_Error;
                  break;
            }

            switch (StateExtensions.GetState(DeploymentState.PendingUpdate, state))
            {
               case State.Success:
                  opStatus = OperationStatus.PendingUpdate_Success;
                  break;
               case State.Cancelled:
                  opStatus = OperationStatus.PendingUpdate_Cancelled;
                  break;
               case State.Error:
                  opStatus = OperationStatus.PendingUpdate_Error;
                  break;
            }

            switch (StateExtensions.GetState(DeploymentState.ApplyUpdate, state))
            {
               case State.Success:
                  opStatus = OperationStatus.Install_Success;
                  break;
               case State.Cancelled:
                  opStatus = OperationStatus.Install_Cancelled;
                  break;
               case State.Error:
                  opStatus = OperationStatus.Install_Error;
                  break;
            }

            switch (StateExtensions.GetState(DeploymentState.PostRequirement, state))
            {
               case State.Success:
                  opStatus = OperationStatus.PostInstall_Success;
                  break;
               case State.Cancelled:
                  opStatus = OperationStatus.PostInstall_Cancelled;
                  break;
               case State.Error:
                  opStatus = OperationStatus.PostInstall_Error;
                  break;
            }

            switch (StateExtensions.GetState(DeploymentState.PostScript, state))
            {
               case State.Success:
                  opStatus = OperationStatus.PostInstall_Script_Success;
                  break;
               case State.Cancelled:
                  opStatus = OperationStatus.PostInstall_Script_Cancelled;
                  break;
               case State.Error:
                  opStatus = OperationStatus.PostInstall_Script_Error;
                  break;
            }

            switch (StateExtensions.GetState(DeploymentState.Validation, state))
            {
               case State.Success:
                  opStatus = OperationStatus.Validation_Success;
                  break;
               case State.Cancelled:
                  opStatus = OperationStatus.Validation_Cancelled;
                  break;
               case State.Error:
                  opStatus = OperationStatus.Validation_Error;
                  break;
            }

            // Done is read last among the stages, so a Success, Cancelled or Error here decides
            // the status over every earlier stage.
            switch (StateExtensions.GetState(DeploymentState.Done, state))
            {
               case State.Success:
                  opStatus = OperationStatus.Done_Success;
                  break;
               case State.Cancelled:
                  opStatus = OperationStatus.Done_Cancelled;
                  break;
               case State.Error:
                  opStatus = OperationStatus.Done_Error;
                  break;
            }

            // For ImageCompliance, CacheRequirement and then PendingUpdate are read again after
            // Done, so a match here overrides everything above, with PendingUpdate taking
            // precedence over CacheRequirement.
            if (operationType == OperationType.ImageCompliance)
            {
               switch (StateExtensions.GetState(DeploymentState.CacheRequirement, state))
               {
                  case State.Success:
                     opStatus = OperationStatus.Cache_Success;
                     break;
                  case State.Cancelled:
                     opStatus = OperationStatus.Cancelled;
                     break;
                  case State.Error:
                     opStatus = OperationStatus.Error;
                     break;
               }

               switch (StateExtensions.GetState(DeploymentState.PendingUpdate, state))
               {
                  case State.Success:
                     opStatus = OperationStatus.PendingUpdate_Success;
                     break;
                  case State.Cancelled:
                     opStatus = OperationStatus.PendingUpdate_Cancelled;
                     break;
                  case State.Error:
                     opStatus = OperationStatus.PendingUpdate_Error;
                     break;
               }
            }


            // USER_CANCELED adds no flag; each of the two system cancellations adds its own flag
            // to the stage status picked above.
            if (executionState == ExecutionPlanState.SYSTEM_CANCELED)
            {
               opStatus |= OperationStatus.SystemCancelled;
            }
            else if (executionState == ExecutionPlanState.SYSTEM_EMERGENCY_CANCELLED)
            {
               opStatus |= OperationStatus.SystemCancelledEmergency;
            }
         }
         else
         {
            // Reached for any plan state other than the five handled above; the inputs are logged,
            // and opStatus is returned still set to Success.
            Logger.TraceSource.Error($"{nameof(operationType)}: {operationType}, {nameof(state)}: {state}, {nameof(executionState)}: {executionState}, {nameof(pendingState)}: {pendingState}");
         }

         return opStatus;
      }
   }
}
