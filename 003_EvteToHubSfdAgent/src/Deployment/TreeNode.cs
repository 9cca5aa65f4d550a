/*
 * Holds one node of a rule syntax tree: its kind, a raw value and optional left and right
 * children, with accessors that convert the value into the shape the evaluator needs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using EvteTo.Hub.SfdAgent.Common;
using EvteTo.Hub.SfdAgent.Diagnostics;

namespace EvteTo.Hub.SfdAgent.Deployment
{
    /// <summary>
    /// A Tree Node to hold values that would later be processed by the SyntaxTreeEvaluator.
    /// </summary>
    public class TreeNode
    {
        public TokenAndNodeType Type { get; set; }

        public object Value { get; set; }

        public TreeNode Left { get; set; }

        public TreeNode Right { get; set; }

        public bool GetValues<T>(out IEnumerable<T> values)
        {
            // Any IEnumerable qualifies here, including a string, which enumerates as its
            // characters.
            if (Value is IEnumerable evaluation)
            {
                // Cast is deferred, so an element of the wrong type throws only when values is
                // enumerated, not here.
                values = evaluation.Cast<T>();
                return true;
            }

            values = null;
            return false;
        }

        public bool GetValues(out IEnumerable values)
        {
            if (Value is IEnumerable evaluation)
            {
                values = evaluation;
                return true;
            }

            values = null;
            return false;
        }

        public bool GetValue<T>(out T value)
        {
            try
            {
                // A failed conversion is logged and reported as false with default(T) instead of
                // being thrown.
                value = Value.CastTo<T>();
                return true;
            }
            catch (Exception ex)
            {
                Logger.TraceSource.Error(ex);

                value = default(T);
                return false;
            }
        }

        public string GetValue()
        {
            return Value.SafeCast<string>();
        }
    }
}
