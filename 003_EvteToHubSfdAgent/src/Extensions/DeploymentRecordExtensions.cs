using System;
using System.Collections.Generic;
using System.Linq;
using EvteTo.Hub.SfdAgent.Configuration;

namespace EvteTo.Hub.SfdAgent.Extensions
{
    /// <summary>
    /// DeploymentRecord Extensions
    /// </summary>
    public static class DeploymentRecordExtensions
    {
        /// <summary>
        /// Function to get the dependencies referneced from a Deployment Record containing the dependencies Guids
        /// </summary>
        /// <param name="deploymentRecord">The Deployment Record to be queried for dependencies</param>
        /// <param name="dependencies">Output containing the dependecies referenced</param>
        /// <returns>True if the dependencies where queried succesfully, false otherwise.</returns>
        public static bool GetReferencedDependencies(this IStateRecord deploymentRecord, out IEnumerable<Guid> dependencies)
        {
            dependencies = null;
            // A missing record or a missing value returns false, and dependencies is left null.
            if (deploymentRecord == null || !deploymentRecord.GetValue("ReferencedDependencies", out string referencedDependenciesGuidList))
            {
                return false;
            }

            // A stored but empty list counts as success with no dependencies, unlike a missing
            // value.
            if (string.IsNullOrEmpty(referencedDependenciesGuidList))
            {
                dependencies = Array.Empty<Guid>();
                return true;
            }

            // Splitting on the closing brace and trimming braces and spaces turns "{a} {b}" into
            // "a" and "b"; pieces that do not parse as a Guid, including the empty tail after the
            // last brace, are dropped. The query is lazy and runs each time it is enumerated.
            dependencies = referencedDependenciesGuidList
                .Split('}')
                .Select(d => d.Trim('{', '}', ' '))
                .Where(dependency => Guid.TryParse(dependency, out _))
                .Select(dependency => (dependencyId: dependency, dependencyGuid: Guid.Parse(dependency)))
                .Select(c => c.dependencyGuid);

            return true;
        }
    }
}
