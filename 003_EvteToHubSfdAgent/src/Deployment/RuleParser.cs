/*
 * Tokenises a rule string one token at a time and parses it by recursive descent into a tree of
 * TreeNode values. Parse sets up the character cursor and one shared token. Expression then joins
 * OR, ORPart joins AND, ANDPart handles a leading NOT, Term handles parentheses and comparisons,
 * and Value builds leaves, with GetList reading LIST(...) constants. Every parse step expects
 * _currentToken to already hold its first token, and it leaves _currentToken on the first token it
 * did not consume. So "a = 1 OR b = 2 AND NOT c" becomes OR(a = 1, AND(b = 2, NOT c)).
 */
namespace EvteTo.Hub.SfdAgent.Deployment
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using EvteTo.Hub.SfdAgent.Utils;
    using static EvteTo.Hub.SfdAgent.Diagnostics.Logger;

    public class RuleParser
    {
        /// <summary>
        /// Read cursor over the rule; the tokenising helpers inspect Current and advance with
        /// MoveNext, Take or their own loops.
        /// </summary>
        private CharEnumerator _characters;
        /// <summary>
        /// One TreeNode reused as the current token: GetNextToken overwrites its Type, and for most
        /// tokens its Value, so parentheses and EndOfLine keep the previous Value. Leaves copy only
        /// its Value.
        /// </summary>
        private TreeNode _currentToken;

        /// <summary>
        /// In this class it is used only to expand %...% environment references.
        /// </summary>
        private readonly ISys sys;

        public RuleParser(ISys sys)
        {
            this.sys = sys;
        }

        /// <summary>
        /// Always returns true. Operator nodes keep only the operator type, not the token text.
        /// </summary>
        public static bool CreateNode(TokenAndNodeType type, TreeNode leftNode, TreeNode rightNode, out TreeNode createdNode)
        {
            createdNode = new TreeNode();

            createdNode.Type = type;
            createdNode.Left = leftNode;
            createdNode.Right = rightNode;

            return true;
        }

        public static bool CreateLeafNode(TokenAndNodeType type, object nodeData, out TreeNode createdNode)
        {
            createdNode = null;
            // Null data is rejected. This is how a literal with no closing quote fails, because
            // GetNextToken then stores a null Value for it.
            if (nodeData == null)
            {
                Error("NULL node data.");
                return false;
            }

            createdNode = new TreeNode
            {
                Left = null,
                Right = null,
                Type = type,
                Value = nodeData
            };

            return true;
        }

        /// <summary>
        /// A unary node stores its single child on Left, with Right null.
        /// </summary>
        public static bool CreateUnaryNode(TokenAndNodeType type, TreeNode childNode, out TreeNode createdNode)
        {
            return CreateNode(type, childNode, null, out createdNode);
        }

        private bool IsRelationalOperator()
        {
            // Relies on the enum placing every relational operator, including OpContains, between
            // OpGreaterThan and OpContains. Reordering the enum changes which tokens are treated
            // as comparisons.
            return _currentToken.Type >= TokenAndNodeType.OpGreaterThan &&
                   _currentToken.Type <= TokenAndNodeType.OpContains;
        }

        /// <summary>
        /// Stops on the first non-whitespace character, or when MoveNext reports the end of the
        /// rule.
        /// </summary>
        private void SkipWhiteSpaces()
        {
            while (char.IsWhiteSpace(_characters.Current) && _characters.MoveNext());
        }

        private bool ORPart(out TreeNode resultNode)
        {
            resultNode = null;

            if (!ANDPart(out var leftNode))
            {
                return false;
            }

            // Every AND is consumed here, so "a AND b AND c" parses as "(a AND b) AND c".
            while (_currentToken.Type == TokenAndNodeType.OpAND)
            {
                // The AND token is consumed before the right operand is parsed, so ANDPart starts
                // on that operand's first token.
                if (!GetNextToken())
                {
                    return false;
                }

                if (!ANDPart(out var rightNode))
                {
                    return false;
                }

                if (!CreateNode(TokenAndNodeType.OpAND, leftNode, rightNode, out var andNode))
                {
                    return false;
                }

                leftNode = andNode;
            }

            resultNode = leftNode;

            return true;
        }

        private bool ANDPart(out TreeNode resultNode)
        {
            resultNode = null;

            // NOT takes a Term rather than another ANDPart. So "NOT a = 1" negates the whole
            // comparison, while "NOT NOT a" fails because the second NOT is not a value.
            if (_currentToken.Type == TokenAndNodeType.OpNOT)
            {
                if (!GetNextToken())
                {
                    return false;
                }

                if (!Term(out var childNode))
                {
                    return false;
                }

                if (!CreateUnaryNode(TokenAndNodeType.OpNOT, childNode, out resultNode))
                {
                    return false;
                }
            }
            else if (!Term(out resultNode))
            {
                return false;
            }

            return true;
        }

        private bool Term(out TreeNode resultNode)
        {
            resultNode = null;

            // A parenthesised group restarts at Expression.
            if (_currentToken.Type == TokenAndNodeType.OpeningParenthesis)
            {
                if (!GetNextToken())
                {
                    return false;
                }

                if (!Expression(out resultNode))
                {
                    return false;
                }

                // The inner Expression stops at the first token it cannot continue with. Anything
                // but ')' there, including end of input, fails the rule.
                if (_currentToken.Type != TokenAndNodeType.ClosingParenthesis)
                {
                    Error("Closing parenthesis not found.");
                    return false;
                }

                if (!GetNextToken())
                {
                    return false;
                }
            }
            else
            {
                // A comparison's left side is a single Value. In "(a) = 1" the group takes the
                // other branch, which leaves "=" unconsumed, and the callers then reject it.
                if (!Value(out var exprNode))
                {
                    Error("Expected a value.");
                    return false;
                }

                // Value does not advance, so the token after the value is read here to see whether
                // a relational operator follows.
                if (!GetNextToken())
                {
                    return false;
                }

                if (IsRelationalOperator())
                {
                    var op = _currentToken.Type;

                    if (!GetNextToken())
                    {
                        return false;
                    }

                    // The right side is also a single Value, so comparisons don't chain. In "a = 1
                    // = 2" the second "=" is left over, and Parse rejects it.
                    if (!Value(out var valNode))
                    {
                        return false;
                    }

                    // A list may only be the right operand of CONTAINS, as in x CONTAINS LIST(1,
                    // 2).
                    if (valNode.Type == TokenAndNodeType.List && op != TokenAndNodeType.OpContains)
                    {
                        Error("Unsupported operation on List.");
                        return false;
                    }

                    if (!CreateNode(op, exprNode, valNode, out resultNode))
                    {
                        return false;
                    }

                    if (!GetNextToken())
                    {
                        return false;
                    }
                }
                else
                {
                    // A bare value with no operator becomes the Term itself, and the token after
                    // it is already current.
                    resultNode = exprNode;
                    return true;
                }
            }

            return true;
        }

        /// <summary>
        /// Builds a leaf from the current token without advancing, except that a List token makes
        /// GetList consume through its ')'. Integer leaves hold ulong values; Literal and Symbol
        /// leaves hold strings.
        /// </summary>
        private bool Value(out TreeNode resultNode)
        {
            resultNode = null;

            if (_currentToken.Type == TokenAndNodeType.Integer)
            {
                return CreateLeafNode(TokenAndNodeType.Integer, _currentToken.Value, out resultNode);
            }

            if (_currentToken.Type == TokenAndNodeType.Literal)
            {
                return CreateLeafNode(TokenAndNodeType.Literal, _currentToken.Value, out resultNode);
            }

            if (_currentToken.Type == TokenAndNodeType.Symbol)
            {
                return CreateLeafNode(TokenAndNodeType.Symbol, _currentToken.Value, out resultNode);
            }

            if (_currentToken.Type == TokenAndNodeType.List)
            {
                if (!GetList(out var list))
                {
                    return false;
                }

                return CreateLeafNode(TokenAndNodeType.List, list, out resultNode);
            }

            // Any other token where a value belongs ends here, such as an operator, ')' or
            // EndOfLine. A whitespace-only rule fails at this point.
            Error($"Bad value in rule string at index = {_characters.Index}.");
            return false;
        }

        private bool GetList(out IList<object> items)
        {
            items = null;

            // Reads the token after the LIST keyword, which must be '('.
            if (!GetNextToken())
            {
                return false;
            }

            if (_currentToken.Type != TokenAndNodeType.OpeningParenthesis)
            {
                Error("Opening parenthesis not found for the List.");
                return false;
            }

            if (!GetNextToken())
            {
                return false;
            }

            items = new List<object>();
            // The first element's token type fixes the element type for the whole list. For
            // "LIST()" the loop never runs and an empty list is returned.
            var expectedOperand = _currentToken.Type;

            while (_currentToken.Type != TokenAndNodeType.ClosingParenthesis)
            {
                // Only integers and literals (quoted, TRUE/FALSE or %...%) are allowed, so a
                // symbol as the first element fails here.
                if (expectedOperand != TokenAndNodeType.Literal && expectedOperand != TokenAndNodeType.Integer)
                {
                    Error($"Unsupported character. Bad value in rule string at index = {_characters.Index}.");
                    return false;
                }

                if (expectedOperand == _currentToken.Type)
                {
                    items.Add(_currentToken.Value);
                }
                else
                {
                    Error($"Heterogeneous lists are not supported. Bad value in rule string at index = {_characters.Index}.");
                    return false;
                }

                // Separators are checked on the raw characters, because GetNextToken has no comma
                // token and would reject ',' as invalid.
                SkipWhiteSpaces();

                // Elements must be separated by ',', so "LIST(1 2)" fails here.
                if (_characters.Current != ',' && _characters.Current != ')')
                {
                    Error($"Unsupported character. Bad value in rule string at index = {_characters.Index}.");
                    return false;
                }

                // After a comma the next token may be ')', so a trailing comma, as in "LIST(1,)",
                // is accepted.
                if (_characters.Current == ',')
                {
                    _characters.MoveNext();
                }

                // When the next token is ')', the loop ends with that token current, and Term then
                // advances past it. End of input inside the list arrives as EndOfLine and fails
                // the type check above.
                if (!GetNextToken())
                {
                    return false;
                }
            }

            if (_currentToken.Type == TokenAndNodeType.ClosingParenthesis)
            {
                return true;
            }

            Error("Closing parenthesis not found for List expression.");

            return false;
        }

        /// <summary>
        /// Accumulates decimal digits left to right: "42" gives 0*10+4 = 4, then 4*10+2 = 42. It
        /// stops at the first non-digit, so "12abc" yields 12 and leaves "abc" for the next token.
        /// </summary>
        private ulong GetNumber()
        {
            ulong val = 0;

            while (char.IsDigit(_characters.Current))
            {
                val = (val * 10) + (ulong)(_characters.Current - '0');
                _characters.MoveNext();
            }

            return val;
        }

        /// <summary>
        /// Entered only on a letter, then takes letters and digits. Any other character, such as
        /// '_' or '.', ends the symbol and is tokenised next.
        /// </summary>
        private string GetSymbol()
        {
            var sb = new StringBuilder();

            while (char.IsLetterOrDigit(_characters.Current))
            {
                sb.Append(_characters.Current);
                _characters.MoveNext();
            }

            return sb.ToString();
        }

        /// <summary>
        /// Returns the text between double quotes verbatim, with no escape handling, and leaves the
        /// cursor after the closing quote. Reaching the end first fails and leaves literal null.
        /// </summary>
        private bool GetLiteral(out string literal)
        {
            literal = null;
            var sb = new StringBuilder();

            if (_characters.Current != '\"')
            {
                Error($"Invalid char at index: {_characters.Index}. Expected begin quote!");
                return false;
            }

            _characters.MoveNext();

            while (_characters.Current != '\"' && !_characters.IsEndOfString)
            {
                sb.Append(_characters.Current);
                _characters.MoveNext();
            }

            if (_characters.Current != '\"')
            {
                Error($"Invalid char at index: {_characters.Index}. Expected end quote!");
                return false;
            }

            _characters.MoveNext();

            literal = sb.ToString();
            return true;
        }

        /// <summary>
        /// Keeps both '%' signs in the text handed to sys.ExpandEnvVars, so "%TEMP%" is passed
        /// whole; the expanded string becomes the token's value.
        /// </summary>
        private bool GetEnvironmentVariable(out string variable)
        {
            variable = null;
            var sb = new StringBuilder();

            if (_characters.Current != '%')
            {
                Error($"Invalid char at index: {_characters.Index}. Expected begin quote!");
                return false;
            }

            sb.Append(_characters.Current);
            _characters.MoveNext();

            while (_characters.Current != '%' && !_characters.IsEndOfString)
            {
                sb.Append(_characters.Current);
                _characters.MoveNext();
            }

            if (_characters.Current != '%')
            {
                Error($"Invalid char at index: {_characters.Index}. Expected end quote!");
                return false;
            }

            sb.Append(_characters.Current);
            _characters.MoveNext();

            string envVarStr = sb.ToString();

            // A failed expansion fails this token, and through it the whole parse.
            if (!this.sys.ExpandEnvVars(IntPtr.Zero, envVarStr, out variable))
            {
                Error($"Unable to expand {envVarStr}");
                return false;
            }

            return true;
        }

        /// <summary>
        /// OR has the lowest precedence, and every OR is consumed, the same as ORPart does
        /// for AND.
        /// </summary>
        private bool Expression(out TreeNode resultNode)
        {
            resultNode = null;

            if (!ORPart(out var leftNode))
            {
                return false;
            }

            // Each right operand is a full ORPart, so the AND groups are built before OR joins
            // them, left to right.
            while (_currentToken.Type == TokenAndNodeType.OpOR)
            {
                if (!GetNextToken())
                {
                    return false;
                }

                if (!ORPart(out var rightNode))
                {
                    return false;
                }

                if (!CreateNode(TokenAndNodeType.OpOR, leftNode, rightNode, out var orNode))
                {
                    return false;
                }

                leftNode = orNode;
            }

            resultNode = leftNode;

            return true;
        }

        /// <summary>
        /// Reads one token into _currentToken. End of input becomes EndOfLine and counts as
        /// success; false is returned for characters it cannot tokenise and for environment
        /// references that fail.
        /// </summary>
        private bool GetNextToken()
        {
            SkipWhiteSpaces();

            if (_characters.IsEndOfString)
            {
                _currentToken.Type = TokenAndNodeType.EndOfLine;
                return true;
            }

            if (char.IsDigit(_characters.Current))
            {
                _currentToken.Value = GetNumber();
                _currentToken.Type = TokenAndNodeType.Integer;
            }
            else if (char.IsLetter(_characters.Current))
            {
                var symbol = GetSymbol();
                _currentToken.Value = symbol;

                // Keywords match case-insensitively and only as whole symbols, so "and" is OpAND
                // but "andx" is a Symbol.
                if (string.Equals(symbol, "AND", StringComparison.InvariantCultureIgnoreCase))
                {
                    _currentToken.Type = TokenAndNodeType.OpAND;
                }
                else if (string.Equals(symbol, "OR", StringComparison.InvariantCultureIgnoreCase))
                {
                    _currentToken.Type = TokenAndNodeType.OpOR;
                }
                else if (string.Equals(symbol, "NOT", StringComparison.InvariantCultureIgnoreCase))
                {
                    _currentToken.Type = TokenAndNodeType.OpNOT;
                }
                else if (string.Equals(symbol, "CONTAINS", StringComparison.InvariantCultureIgnoreCase))
                {
                    _currentToken.Type = TokenAndNodeType.OpContains;
                }
                else if (string.Equals(symbol, "TRUE", StringComparison.InvariantCultureIgnoreCase))
                {
                    // TRUE and FALSE become Literal tokens holding the symbol text as written,
                    // such as "True", not a bool value.
                    _currentToken.Type = TokenAndNodeType.Literal;
                }
                else if (string.Equals(symbol, "FALSE", StringComparison.InvariantCultureIgnoreCase))
                {
                    _currentToken.Type = TokenAndNodeType.Literal;
                }
                else if (string.Equals(symbol, "LIST", StringComparison.InvariantCultureIgnoreCase))
                {
                    // LIST only marks the token; Value later calls GetList to read the elements.
                    _currentToken.Type = TokenAndNodeType.List;
                }
                else
                {
                    _currentToken.Type = TokenAndNodeType.Symbol;
                }
            }
            else if (_characters.Current == '\"')
            {
                _currentToken.Type = TokenAndNodeType.Literal;
                GetLiteral(out var literal);
                _currentToken.Value = literal;
            }
            else
            {
                switch (_characters.Current)
                {
                case '>':
                    // PeekNext looks one character ahead without consuming it, so ">=" becomes one
                    // token and Take(2) consumes both characters.
                    if (_characters.PeekNext() == '=')
                    {
                        _currentToken.Value = _characters.Take(2);
                        _currentToken.Type = TokenAndNodeType.OpGreaterThanOrEqual;
                    }
                    else
                    {
                        _currentToken.Type = TokenAndNodeType.OpGreaterThan;
                        _currentToken.Value = _characters.Take(1);
                    }

                    break;

                case '<':
                    if (_characters.PeekNext() == '=')
                    {
                        _currentToken.Value = _characters.Take(2);
                        _currentToken.Type = TokenAndNodeType.OpLesserThanOrEqual;
                    }
                    else if (_characters.PeekNext() == '>')
                    {
                        _currentToken.Value = _characters.Take(2);
                        _currentToken.Type = TokenAndNodeType.OpNotEqual;
                    }
                    else
                    {
                        _currentToken.Type = TokenAndNodeType.OpLesserThan;
                        _currentToken.Value = _characters.Take(1);
                    }

                    break;

                case '=':
                    // '=' is a single-character operator, so "a == 1" yields two OpEqual tokens,
                    // and the second one fails where Term expects a value.
                    _currentToken.Type = TokenAndNodeType.OpEqual;
                    _currentToken.Value = _characters.Take(1);
                    break;

                case '(':
                    // Parentheses only set the type and advance the cursor; Value keeps the
                    // previous token's text.
                    _currentToken.Type = TokenAndNodeType.OpeningParenthesis;
                    _characters.MoveNext();
                    break;

                case ')':
                    _currentToken.Type = TokenAndNodeType.ClosingParenthesis;
                    _characters.MoveNext();
                    break;

                case '%':
                    // Environment string handling
                    if (GetEnvironmentVariable(out var envVar))
                    {
                        _currentToken.Value = envVar;
                        _currentToken.Type = TokenAndNodeType.Literal;
                    }
                    else
                    {
                        Error("GetEnvironmentVariable failed.");
                        return false;
                    }

                    break;

                case '$':
                    // Component Table handling
                    Error("Component table key handling not implemented.");
                    return false;

                case '?':
                    // Component Table handling
                    Error("Component table key handling not implemented.");
                    return false;

                case '&':
                    // Feature property handling
                    Error("Feature table key handling not implemented.");
                    return false;

                case '!':
                    // Feature property handling
                    if (_characters.PeekNext() == '=')
                    {
                        _currentToken.Value = _characters.Take(2);
                        _currentToken.Type = TokenAndNodeType.OpNotEqual;
                    }
                    else
                    {
                        Error("Feature table key handling not implemented.");
                        return false;
                    }

                    break;

                default:
                    Error($"Invalid token {_characters.Current} in the rule {_characters}");
                    return false;
                }
            }

            return true;
        }

        public bool Parse(string rule, out TreeNode root)
        {
            // Each call builds a fresh token and cursor, so one parser can parse several rules in
            // turn, but calls running at once would share these fields. Root is null whenever
            // false is returned.
            if (string.IsNullOrEmpty(rule))
            {
                Error("rule cannot be null or empty!");
                root = null;
                return false;
            }

            _currentToken = new TreeNode();
            _characters = new CharEnumerator(rule);

            if (!GetNextToken())
            {
                root = null;
                return false;
            }

            // Anything left after the expression causes an error.
            if (!Expression(out root))
            {
                return false;
            }

            // For example, "a)" parses "a" successfully and stops on ')', which this check then
            // rejects.
            if (_currentToken.Type != TokenAndNodeType.EndOfLine)
            {
                Error($"Unexpected token in rule string at index = {_characters.Index}.");
                root = null;
                return false;
            }

            return true;
        }
    }
}
