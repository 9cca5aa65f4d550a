using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using EvteTo.Hub.SfdAgent.Common;
using EvteTo.Hub.SfdAgent.Common.Converters;
using EvteTo.Hub.SfdAgent.Diagnostics;

namespace EvteTo.Hub.SfdAgent.Deployment
{
    /// <summary>
    /// Evaluates a given syntax tree with respect to the given property bag.
    /// </summary>
    public static class SyntaxTreeEvaluator
    {
        /// <summary>
        /// Verifies if the tree which is passed to this method obeys the given property bag.
        /// </summary>
        /// <param name="node">The tree that consists of symbols, literals and operations.</param>
        /// <param name="properties">Properties that are used for evaluation such as keys: "OS.Version" and values as actual version.</param>
        /// <param name="result">If the node could be evaluated, this param holds the result.</param>
        /// <returns>Returns whether all symbols could be substituted with the input property bag and the evaluation result.</returns>
        public static bool Evaluate(TreeNode node, IDictionary<string, Func<object>> properties, out object result)
        {
            // Both arguments are required at every level of recursion, so a tree with a missing
            // child below a binary or NOT node throws here rather than returning false.
            if (node == null || properties == null)
            {
                Logger.TraceSource.Error($"Invalid Args. Tree IsNull: {node == null}, Properties IsNull: {properties == null}");
                throw new ArgumentNullException();
            }

            if (node.Type == TokenAndNodeType.Symbol)
            {
                // A symbol missing from the property bag makes the whole evaluation fail (returns
                // false), which differs from a comparison that merely evaluates to false.
                if (!properties.TryGetValue(node.GetValue(), out Func<object> property))
                {
                    Logger.TraceSource.Error($"Read from property bag failed for property {node.GetValue()}");
                    result = null;
                    return false;
                }

                // Property values are produced lazily, so only the symbols the tree actually
                // references are ever read.
                result = property();
                return true;
            }

            // case SyntexNodeType.Literal
            if (node.Type == TokenAndNodeType.Literal)
            {
                result = node.GetValue();
                return true;
            }

            // case SyntexNodeType.Integer
            if (node.Type == TokenAndNodeType.Integer)
            {
                // Integer nodes are always returned as ulong, so a comparison against another type
                // goes through the TryCast step further down.
                if (!node.GetValue(out ulong ltValue))
                {
                    result = null;
                    return false;
                }

                result = ltValue;
                return true;
            }

            // case SyntexNodeType.List
            if (node.Type == TokenAndNodeType.List)
            {
                if (!node.GetValues(out IEnumerable values))
                {
                    result = null;
                    return false;
                }

                result = values;
                return true;
            }

            // condition

            // left node of a condition could be a symbol or whatever and thus we need to evaluate it
            if (!Evaluate(node.Left, properties, out object left))
            {
                result = null;
                return false;
            }

            // NOT is unary: only the left child is evaluated, and the right child is never read.
            if (node.Type == TokenAndNodeType.OpNOT)
            {
                if (RuleEvaluatorExtensions.ChangeType(left, out bool notResult))
                {
                    result = !notResult;
                    return true;
                }

                result = null;
                return false;
            }

            // Right node will be one of either symbol, literal or integer.
            if (!Evaluate(node.Right, properties, out object right))
            {
                result = null;
                return false;
            }

            // A symbol whose value is the bool false is treated as missing; when both sides of a
            // comparison are missing, the rule evaluates to false but still counts as evaluated.
            var leftSymbol = node.Left?.Type == TokenAndNodeType.Symbol && left is bool ? !(bool)left : false;
            var rightSymbol = node.Right?.Type == TokenAndNodeType.Symbol && right is bool ? !(bool)right : false;
            if (
                node.Type is >= TokenAndNodeType.OpGreaterThan and <= TokenAndNodeType.OpNotEqual
                && leftSymbol && rightSymbol)
            {
                Logger.TraceSource.Information("Both left and right symbols missing. Failing evaluation.");
                result = false;
                return true;
            }

            // Only OpContains is handled for two lists: it is true when every right item is in the
            // left list, so an empty right list is always contained. Both lists must hold strings
            // or the cast throws.
            if (left.IsEnumerable(out IEnumerable enumleft) && right.IsEnumerable(out IEnumerable enumright))
            {
                if (node.Type == TokenAndNodeType.OpContains)
                {
                    var leftEnum = enumleft.Cast<string>();
                    var rightEnum = enumright.Cast<string>();
                    result = rightEnum.IsSubsetOf(leftEnum);
                    return true;
                }
            }

            // The boolean operators && and || always take boolean operands.
            if (node.Type == TokenAndNodeType.OpAND || node.Type == TokenAndNodeType.OpOR)
            {
                // If either operand cannot be turned into a bool, AND and OR evaluate to false
                // instead of failing the evaluation.
                if (RuleEvaluatorExtensions.ChangeType(left, out bool convertedLeft) && RuleEvaluatorExtensions.ChangeType(right, out bool convertedRight))
                {
                    left = convertedLeft;
                    right = convertedRight;

                    if (node.Type == TokenAndNodeType.OpAND)
                    {
                        result = convertedLeft & convertedRight;
                        return true;
                    }

                    if (node.Type == TokenAndNodeType.OpOR)
                    {
                        result = convertedLeft | convertedRight;
                        return true;
                    }
                }

                Logger.TraceSource.Error($"ChangeType from {right?.GetType()}, {left?.GetType()} to bool failed");
                result = false;
                return true;
            }

            // To cover cases where we get preference.0.method_installed = 1, i.e. value and literal
            // and preference.0.method_installed = "1", i.e. value type differences.
            if (!left.TypeEquals(right))
            {
                // Get the single entry out of the enumerable if one side of the parent operator
                //  is not enumerable.
                // i.e. SCCMMgmtPointResponse.ClientCertificate[].Subject=Certificate.Silent-Installation.Subject
                if (left.IsEnumerable(out enumleft) && !right.IsEnumerable(out _))
                {
                    // SingleOrDefault gives null for an empty list and throws when the list has
                    // more than one item, so a scalar can only be compared against a list of at
                    // most one entry.
                    left = enumleft.SingleOrDefault();
                }

                if (right.IsEnumerable(out enumright) && !left.IsEnumerable(out _))
                {
                    right = enumright.SingleOrDefault();
                }

                // Note. This is a hack to work around missing version numbers but this should not be used to decide whether a rule passes or not.
                // The check that at least one of the operands is a literal, if not, this check wouldn't be needed.
                // Example:
                // <AppRule>OS.Version != 0</AppRule>
                // <AppRule>Apt.Position_i == 0</AppRule>
                if ((node.Type >= TokenAndNodeType.OpGreaterThan && node.Type <= TokenAndNodeType.OpNotEqual)
                    && ((leftSymbol && right is string rhs && rhs == "0") ||
                        (rightSymbol && left is string lhs && lhs == "0")))
                {
                    Logger.TraceSource.Information("Failing evaluation since left or right side was missing and was compared to \"0\"");
                    result = false;
                    return true;
                }

                // For cases where we have string "x" and int 3.
                if (left == null || ObjectExtensions.TryCast(right, left.GetType(), ref right) == false)
                {
                    Logger.TraceSource.Information($"ChangeType from {right?.GetType()} to {left?.GetType()} failed");
                    result = false;
                    return true;
                }
            }

            // Just because of java, I am having to upgrade versions to compare with this.
            Version lhsVer = null;
            Version rhsVer = null;
            // Versions are compared only when both sides are strings that parse, so "10.0" > "9.1"
            // compares component by component rather than character by character.
            if (VersionConverter.TryParse(left as string, out lhsVer)
                && VersionConverter.TryParse(right as string, out rhsVer))
            {
                left = lhsVer;
                right = rhsVer;

                Logger.TraceSource.Verbose($"Comparing as Versions {{ {left}, {right} }}");
            }

            // We have now ensured that left and right are of the same type and thus are comparable.
            if (left is not IComparable leftComparable || right is not IComparable rightComparable)
            {
                Logger.TraceSource.Error($"Either {right?.GetType()} or {left?.GetType()} is not comparable.");

                result = false;
                return true;
            }

            // CompareTo promises only the sign of its result, so the comparisons test the sign.
            int cmpResult = leftComparable.CompareTo(rightComparable);
            switch (node.Type)
            {
                // AND and OR have already returned above, so these two cases are never reached.
                case TokenAndNodeType.OpAND:
                    result = left.CastTo<bool>() && right.CastTo<bool>();
                    break;

                case TokenAndNodeType.OpOR:
                    result = left.CastTo<bool>() || right.CastTo<bool>();
                    break;

                case TokenAndNodeType.OpGreaterThan:
                    result = cmpResult > 0;
                    break;

                case TokenAndNodeType.OpLesserThan:
                    result = cmpResult < 0;
                    break;

                case TokenAndNodeType.OpGreaterThanOrEqual:
                    result = cmpResult >= 0;
                    break;

                case TokenAndNodeType.OpLesserThanOrEqual:
                    result = cmpResult <= 0;
                    break;

                case TokenAndNodeType.OpEqual:
                    result = cmpResult == 0;
                    break;

                case TokenAndNodeType.OpNotEqual:
                    result = cmpResult != 0;
                    break;

                default:
                    Logger.TraceSource.Error($"Unexpected operator found. {node.Type}");
                    result = false;
                    return false;
            }

            return true;
        }
    }
}
