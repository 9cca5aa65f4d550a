/*
 * Evaluates a rule string against properties supplied as value-producing delegates, and reports
 * the outcome through result.
 */
using System;
using System.Collections.Generic;

namespace EvteTo.Hub.SfdAgent.Deployment
{
    public interface IRuleEvaluator
    {
        bool EvaluateRule(string rule, IDictionary<string, Func<object>> properties, out bool result);
    }
}
