/*
 * Declares how entries are added to and removed from the deployment store. Content and deployment
 * manifests arrive as a file path or XML text and report a bool, and deployment manifests may be
 * added for a given user. Deletions and policy calls are keyed by Guid and return an int, and the
 * Parse methods turn XML into schema objects.
 */
using System;
using EvteTo.Hub.SfdAgent.Schemas;

namespace EvteTo.Hub.SfdAgent.Deployment
{
    public interface IDeploymentStore
    {
        bool AddContentManifestFile(string contentManifestFile);

        bool AddContentManifestXml(string contentManifestXml);

        bool AddDeploymentManifestFile(string deploymentManifestFile, string deployAsUser = null);

        bool AddDeploymentManifestXml(string deploymentManifestXml, string deployAsUser = null);

        int AddPolicy(Guid dmId, string policyFile);

        int DeleteContentManifest(Guid contentManifestId);

        int DeleteDeploymentManifest(Guid deploymentManifestId);

        int DeletePolicy(Guid dmId);

        ContentManifest ParseContentManifest(string contentManifestXml);

        DeploymentManifest ParseDeploymentManifest(string deploymentManifestXml);
    }
}
