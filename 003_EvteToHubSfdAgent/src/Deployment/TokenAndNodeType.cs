/*
 * Kinds shared by expression tokens and parse nodes: logical and comparison operators, operand
 * kinds, parentheses and an end-of-line marker. Each value is explicit, so reordering the members
 * keeps their numbers.
 */
namespace EvteTo.Hub.SfdAgent.Deployment
{
    public enum TokenAndNodeType
    {
        OpOR = 0,
        OpAND = 1,
        OpNOT = 2,
        OpGreaterThan = 3,
        OpLesserThan = 4,
        OpGreaterThanOrEqual = 5,
        OpLesserThanOrEqual = 6,
        OpEqual = 7,
        OpNotEqual = 8,
        OpContains = 9,
        Integer = 10,
        Symbol = 11,
        List = 12,
        Literal = 13,
        OpeningParenthesis = 14,
        ClosingParenthesis = 15,
        EndOfLine = 16,
    }
}
