using System;
using EvteTo.Hub.SfdAgent.Configuration;
using EvteTo.Hub.SfdAgent.Schemas;

namespace EvteTo.Hub.SfdAgent.Deployment
{
    /// <summary>
    /// Reads return false when the manifest is not cached, leaving the out value unusable.
    /// </summary>
    public interface IDeploymentObjectCache
    {
        /// <summary>
        /// Return the deployment manifest for a specified id
        /// </summary>
        /// <param name="manifestId"></param>
        /// <param name="deploymentManifest"></param>
        /// <returns></returns>
        bool GetDeploymentManifest(Guid manifestId, out DeploymentManifest deploymentManifest);

        /// <summary>
        /// Return the content manifest for a specified id
        /// </summary>
        /// <param name="manifestId"></param>
        /// <param name="contentManifest"></param>
        /// <returns></returns>
        bool GetContentManifest(Guid manifestId, out ContentManifest contentManifest);

        /// <summary>
        /// Maps a deployment manifest to its content manifest id; returns false when there is no
        /// mapping.
        /// </summary>
        bool GetContentManifestId(Guid deploymentManifestId, out Guid cmId);

        /// <summary>
        /// Clear the manifest caches
        /// </summary>
        void ClearCache();

        /// <summary>
        /// Write/cache DM object with username prefix
        /// </summary>
        /// <param name="targetedUserSid"></param>
        /// <param name="isDeviceContext"></param>
        /// <param name="record"></param>
        /// <param name="deploymentManifestXml"></param>
        /// <returns></returns>
        bool WriteDeploymentManifest(string targetedUserSid, bool isDeviceContext, IStateRecord record, string deploymentManifestXml);
    }
}
