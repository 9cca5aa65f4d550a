/*
 * Stores deployment manifests, content manifests and app policies in a state store, and deletes
 * them by id. The file-based adders check that the file exists and is not empty, read it, and pass
 * the text to the XML adders. The XML adders deserialize the text to get the manifest's identity
 * id and write the raw XML into a record keyed by that id. Deployment manifests go through the
 * deployment object cache together with the deploy-as user's SID, while content manifests are set
 * directly as a record value. Add methods return true on success; delete and policy methods return
 * 0 for success and 1 for failure, and both log failures to the ILogger and to Logger.TraceSource.
 */
using System;
using System.Security.Principal;
using EvteTo.Hub.SfdAgent.Common;
using EvteTo.Hub.SfdAgent.Configuration;
using EvteTo.Hub.SfdAgent.Diagnostics;
using EvteTo.Hub.SfdAgent.Interop.Windows;
using EvteTo.Hub.SfdAgent.Schemas;
using EvteTo.Hub.SfdAgent.Security;
using EvteTo.Hub.SfdAgent.Serialization;
using System.IO;
using Microsoft.Extensions.Logging;
using System.Diagnostics;

namespace EvteTo.Hub.SfdAgent.Deployment
{
   public class DeploymentStore : IDeploymentStore
   {
      private readonly ILogger<DeploymentStore> logger;
      private readonly IDeploymentUtils deployment;
      private readonly IStateStore stateStore;

      /// <summary>
      /// Public and settable, so the cache can be replaced after construction;
      /// AddDeploymentManifestXml reads it again on every call.
      /// </summary>
      public IDeploymentObjectCache DeploymentObjectCache { get; set; }
      public DeploymentStore(ILogger<DeploymentStore> logger, IDeploymentUtils deployment, IStateStore stateStore, IDeploymentObjectCache deploymentObjectCache)
      {
         this.logger = logger;
         this.deployment = deployment;
         this.stateStore = stateStore;
         this.DeploymentObjectCache = deploymentObjectCache;
      }

      public bool AddDeploymentManifestFile(string deploymentManifestFile, string deployAsUser = null)
      {
         logger.LogInformation("Adding File: " + deploymentManifestFile + ", User: " + deployAsUser, deploymentManifestFile, deployAsUser);

         // File.Exists also returns false for a null or invalid path and when the caller lacks
         // permission, so all of these end up here.
         if(!File.Exists(deploymentManifestFile))
         {
            logger.LogError("File {deploymentManifestFile} does not exists.", deploymentManifestFile);
            Logger.TraceSource.Error("File " + deploymentManifestFile + " does not exists.");
            return false;
         }

         // Unlike AddContentManifestFile, there is no try block here, so an exception thrown while
         // reading reaches the caller instead of becoming false.
         var deploymentManifestXml = File.ReadAllText(deploymentManifestFile);
         // Whitespace-only text passes this check, but ParseDeploymentManifest rejects it, so the
         // call still ends in false.
         if(string.IsNullOrEmpty(deploymentManifestXml))
         {
            logger.LogError("File {deploymentManifestFile} is empty.", deploymentManifestFile);
            Logger.TraceSource.Error("File " + deploymentManifestFile + " is empty.");
            return false;
         }

         return this.AddDeploymentManifestXml(deploymentManifestXml, deployAsUser);
      }

      public bool AddDeploymentManifestXml(string deploymentManifestXml, string deployAsUser = null)
      {
         logger.LogInformation("Adding Xml: {deploymentManifestXml}, User: {deployAsUser}", deploymentManifestXml, deployAsUser);

         try
         {
            // Parsing happens only to obtain Identity.Id for the record key; the unparsed XML
            // string is what gets stored.
            var deploymentManifest = ParseDeploymentManifest(deploymentManifestXml);
            if(deploymentManifest == null)
            {
               logger.LogError("ParseDeploymentManifest failed. {deploymentManifestXml}", deploymentManifestXml);
               Logger.TraceSource.Error("ParseDeploymentManifest failed");
               return false;
            }

            deployment.GetUserSid(deployAsUser, out var userSid);

            // If the record cannot be opened, nothing is written and control falls through to the
            // failure log below.
            if (stateStore.OpenRecord("AppManifests", deploymentManifest.Identity.Id, false, true, out var stateRecord))
            {
               // The using block disposes the record on every path, including the early return on
               // success.
               using (stateRecord)
               {
                  // The second argument is true when no SID was obtained or the SID is a system
                  // SID; the first is the SID string, or null when there is no SID.
                  if (this.DeploymentObjectCache.WriteDeploymentManifest(userSid?.Value, userSid == null || userSid.IsSystemSid(), stateRecord, deploymentManifestXml))
                  {
                     Logger.TraceSource.Information(string.Format("WriteDeploymentManifest({0}, {1}, {2}) succeeded.", userSid?.Value, userSid == null, deploymentManifest.Identity.Id));
                     return true;
                  }
               }
            }

            // Reached when the record could not be opened or when WriteDeploymentManifest returned
            // false.
            logger.LogError("WriteDeploymentManifest({userSid}, {userSidIsNull}, {deploymentManifest.Identity.Id}) failed.", userSid?.Value, userSid == null, deploymentManifest.Identity.Id);
            Logger.TraceSource.Error(string.Format("WriteDeploymentManifest({0}, {1}, {2}) failed.", userSid?.Value, userSid == null, deploymentManifest.Identity.Id));

            return false;
         }
         catch (Exception ex)
         {
            // Catches exceptions from SID lookup, opening the record and writing, and turns them
            // into a false result.
            logger.LogCritical(ex, string.Empty);
            Logger.TraceSource.Error("WriteDeploymentManifest failed. " + ex.Message);
            return false;
         }
      }

      public DeploymentManifest ParseDeploymentManifest(string deploymentManifestXml)
      {
         // Null or blank input returns null without logging; the callers log the failure
         // themselves.
         if (string.IsNullOrWhiteSpace(deploymentManifestXml))
         {
            return null;
         }

         try
         {
            // Any exception during deserialization is converted to a null result, so callers only
            // need to check for null.
            return Xml.Deserialize<DeploymentManifest>(deploymentManifestXml);
         }
         catch (Exception ex)
         {
            logger.LogCritical(ex, string.Empty);
            Logger.TraceSource.Error("ParseDeploymentManifest failed. " + ex.InnerException?.Message);
            return null;
         }
      }

      public int DeleteDeploymentManifest(Guid deploymentManifestId)
      {
         try
         {
            // Opens the whole "AppManifests" store rather than a single record, then removes one
            // entry from it by key.
            if (stateStore.OpenStore("AppManifests", false, out var stateRecord))
            {
               using (stateRecord)
               {
                  // The key is the Guid formatted with AsString(false), the same formatting
                  // DeletePolicy uses.
                  if (stateRecord.DeleteRecord(deploymentManifestId.AsString(false)))
                  {
                     Logger.TraceSource.Information(string.Format("DeleteDeploymentManifest {0} succeeded.", deploymentManifestId));
                     return 0;
                  }
               }
            }
         }
         catch (Exception ex)
         {
            logger.LogCritical(ex, string.Empty);
         }

         // Reached when the store cannot be opened, when DeleteRecord returns false, or after a
         // caught exception.
         Logger.TraceSource.Error(string.Format("DeleteDeploymentManifest {0} failed.", deploymentManifestId));
         return 1;
      }

      public bool AddContentManifestFile(string contentManifestFile)
      {
         try
         {
            if(!File.Exists(contentManifestFile))
            {
               logger.LogError("File {contentManifestFile} does not exists.", contentManifestFile);
               Logger.TraceSource.Error("File " + contentManifestFile + " does not exists.");
               return false;
            }

            var contentManifestXml = File.ReadAllText(contentManifestFile);
            if(string.IsNullOrEmpty(contentManifestXml))
            {
               logger.LogError("File {contentManifestFile} is empty.", contentManifestFile);
               Logger.TraceSource.Error("File " + contentManifestFile + " is empty.");
               return false;
            }

            // A false result from AddContentManifestXml is returned directly; the log lines below
            // run only after a caught exception.
            return AddContentManifestXml(contentManifestXml);
         }
         catch (Exception ex)
         {
            logger.LogCritical(ex, string.Empty);
         }

         Logger.TraceSource.Error("AddContentManifest failed.");
         return false;
      }

      public bool AddContentManifestXml(string contentManifestXml)
      {
         try
         {
            var contentManifest = ParseContentManifest(contentManifestXml);
            if(contentManifest == null)
            {
               logger.LogError("ParseContentManifest failed. {contentManifestXml}", contentManifestXml);
               Logger.TraceSource.Error("ParseContentManifest failed");
               return false;
            }

            // Content manifests are keyed by their own Identity.Id in the separate
            // "ContentManifests" store.
            if (stateStore.OpenRecord("ContentManifests", contentManifest.Identity.Id, false, true, out var record))
            {
               using (record)
               {
                  // Only the raw XML text is stored, under the value name "ContentManifestXML";
                  // the parsed object is discarded.
                  if (record.SetValue<string>("ContentManifestXML", contentManifestXml))
                  {
                     Logger.TraceSource.Information("AddContentManifest succeeded.");
                     return true;
                  }
               }
            }
         }
         catch (Exception ex)
         {
            logger.LogCritical(ex, string.Empty);
         }
         
         Logger.TraceSource.Error("AddContentManifest failed.");
         return false;
      }

      public ContentManifest ParseContentManifest(string contentManifestXml)
      {
         if (string.IsNullOrWhiteSpace(contentManifestXml))
         {
            return null;
         }

         try
         {
            // As with deployment manifests, a deserialization failure becomes null, but here the
            // outer exception's message is logged.
            return Xml.Deserialize<ContentManifest>(contentManifestXml);
         }
         catch (Exception ex)
         {
            logger.LogCritical(ex, string.Empty);
            Logger.TraceSource.Error("ParseContentManifest failed. " + ex.Message);
            return null;
         }
      }

      public int DeleteContentManifest(Guid contentManifestId)
      {
         try
         {
            if (stateStore.OpenStore("ContentManifests", false, out var record))
            {
               using (record)
               {
                  // The doubled braces in the format string produce literal braces around the
                  // Guid's default format, for example "{3f2504e0-4f89-11d3-9a0c-0305e82c3301}".
                  // This is a different key form from the one DeleteDeploymentManifest and
                  // DeletePolicy use.
                  if (record.DeleteRecord(string.Format("{{{0}}}", contentManifestId)))
                  {
                     Logger.TraceSource.Information(string.Format("Content {0} deletion succeeded.", contentManifestId));
                     return 0;
                  }
               }
            }
         }
         catch (Exception ex)
         {
            logger.LogCritical(ex, string.Empty);
         }

         Logger.TraceSource.Error(string.Format("Content {0} deletion failed.", contentManifestId));
         return 1;
      }

      /// <summary>
      /// There is no try block, so an exception from reading the file or from LanvaRenMDM reaches
      /// the caller instead of producing 1.
      /// </summary>
      public int AddPolicy(Guid dmId, string policyFile)
      {
         if(!File.Exists(policyFile))
         {
            logger.LogError("File {policyFile} does not exists.", policyFile);
            Logger.TraceSource.Error("File " + policyFile + " does not exists.");
            return 1;
         }

         // Parsing and storage are both delegated to LanvaRenMDM, so this method cannot tell a
         // parse failure from a store failure.
         var persisted = LanvaRenMDM.ParseAndPersistAppPolicy(File.ReadAllText(policyFile), dmId);
         Logger.TraceSource.Information("Adding policy for app " + dmId.AsString(false) + " " + (persisted ? "succeeded" : "failed"));

         // 0 means success and 1 means failure, matching the delete methods.
         if (!persisted)
         {
            return 1;
         }

         return 0;
      }

      public int DeletePolicy(Guid dmId)
      {
         try
         {
            // Policies live in the "Policy" store and are deleted by key, following the same
            // open-store-then-DeleteRecord pattern as the other deletes.
            if (stateStore.OpenStore("Policy", false, out var record))
            {
               using (record)
               {
                  if (record.DeleteRecord(dmId.AsString(false)))
                  {
                     Logger.TraceSource.Information("Policy deletion " + dmId.AsString(false) + " succeeded.");
                     return 0;
                  }
               }
            }
         }
         catch (Exception ex)
         {
            logger.LogCritical(ex, string.Empty);
         }

         // Reached when the store cannot be opened, when no record is deleted, or after a caught
         // exception.
         Logger.TraceSource.Error("Policy deletion " + dmId.AsString(false) + " failed.");
         return 1;
      }
   }
}
