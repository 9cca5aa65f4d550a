/*
 * Turns a rule string into a boolean. RuleEvaluator parses the rule with RuleParser into a node
 * tree, passes the tree and the property getters to SyntaxTreeEvaluator, and then coerces the
 * returned object to bool. The ChangeType extension does that coercion, and EvaluateRule falls
 * back to string and enumerable checks when it fails.
 */
namespace EvteTo.Hub.SfdAgent.Deployment
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using EvteTo.Hub.SfdAgent.Common;
    using EvteTo.Hub.SfdAgent.Utils;
    using static Diagnostics.Logger;
    using ArrayExtensions = Common.ArrayExtensions;
    using ObjectExtensions = Common.ObjectExtensions;
    using ObjectTagExtensions = Common.ObjectTagExtensions;

    public class RuleEvaluator : IRuleEvaluator
    {
        private readonly ISys sys;

        public RuleEvaluator(ISys sys)
        {
            this.sys = sys;
        }

        /// <summary>
        /// The return value reports whether parsing and evaluation succeeded, and result carries
        /// the rule's truth. Result is false whenever false is returned. An empty rule or null
        /// properties throws instead.
        /// </summary>
        public bool EvaluateRule(string rule, IDictionary<string, Func<object>> properties, out bool result)
        {
            if (string.IsNullOrEmpty(rule) || properties == null)
            {
                Error($"Bad args. Rule IsNullOrEmpty:{string.IsNullOrEmpty(rule)}, Properties Is Null: {properties == null}");
                throw new ArgumentException();
            }

            result = false;

            var ruleParser = new RuleParser(this.sys);

            if (!ruleParser.Parse(rule, out var nodeTree))
            {
                Error($"RuleParser::Parse({rule}) method failed.");
                return false;
            }

            if (!SyntaxTreeEvaluator.Evaluate(nodeTree, properties, out var evalResult))
            {
                Error($"Rule {rule} evaluation failed.");
                return false;
            }

            // ChangeType succeeds for values that TryCast can turn into bool and for non-bool
            // values tagged PropertyType.Reg; in every other case a fallback below decides.
            if (evalResult.ChangeType(out result))
            {
                Information($"Rule string {rule} evaluated to {result}.");
            }
            else
            {
                // if evalResult is a string, result is false if length of the string is 0
                if (evalResult is string srule)
                {
                    result = srule?.Length > 0;
                }
                else if (ArrayExtensions.IsEnumerable(evalResult, out var enumerable))
                {
                    // Only the first element counts, so an empty enumerable, or one whose first
                    // item is null, gives false.
                    result = enumerable.FirstOrDefault() != null;
                }
                else
                {
                    result = false; // other object types are considered result to false
                }

                Information($"Rule string {rule} evaluated to {result}.");
            }

            return true;
        }
    }

    public static class RuleEvaluatorExtensions
    {
        public static bool ChangeType<T>(this object result, out T value)
        {
            // When bool is requested, a non-null, non-bool value tagged PropertyType.Reg counts as
            // true whatever its contents. Reassigning result to a boxed true lets the generic cast
            // go through object.
            if (!(result is bool) && result != null && result.GetTag<Utils.PropertyType>() == Utils.PropertyType.Reg && typeof(T) == typeof(bool))
            {
                result = true;
                value = (T)result;
                return true;
            }

            return ObjectExtensions.TryCast(result, out value);
        }
    }
}
