/*
 * Numeric codes that the formula lexer and parser use to label tokens. The enum holds the
 * multi-character token kinds, numbered upward from 256. The static class mirrors them as int
 * constants so they can be used as switch case labels, and several constants alias the same tag.
 */
namespace Ixvoto.Math.Parser
{
    /// <summary>
    /// Token tags for multi-character tokens. They start above the character range, because a
    /// single-character token is tagged with its own character code.
    /// </summary>
    public enum Tags
    {
        /// <summary>
        /// Each later member is the previous value plus one. Inserting or reordering a member
        /// shifts the code of every member after it, and of every Tag constant built on them.
        /// </summary>
        Id = 256,
        Num,
        Integer,
        String,
        Set,
        EQ,
        NE,
        LE,
        GE,
        AND,
        OR,
        NOT,
        NEGATE,
        True,
        False,
        ABS,
        SIGN,
        SQRT,
        FSQRT,
        DIV,
        MOD,
        REM,
        SIN,
        COS,
        TAN,
        ARCSIN,
        ARCOS,
        ARCTAN,
        EXP,
        LN,
        LOG10,
        MIN,
        MAX,
        DER,
        SUM,
        TOTALIZE,
        TEAR,
        /// <summary>
        /// This is the highest tag: 256 plus the 37 members after Id gives 293.
        /// </summary>
        Select
    }

    /// <summary>
    /// The tags as constants, for switch cases. Tag.X equals (int)Tags.X. EOF is the character
    /// the lexer reads past the end of the formula.
    /// </summary>
    public static class Tag
    {
        /// <summary>
        /// 0xFFFF is 65535, above 293, so it never equals a Tags value.
        /// </summary>
        public const int EOF = 0xFFFF;
        public const int ID = (int)Tags.Id;
        /// <summary>
        /// ID, VARIABLENAME and Identifier all equal the Id tag, and REAL equals NUM. A single
        /// switch can therefore use only one of each group as a case label, because duplicate case
        /// values do not compile.
        /// </summary>
        public const int VARIABLENAME = (int)Tags.Id;
        public const int NUM = (int)Tags.Num;
        public const int REAL = (int)Tags.Num;
        public const int INTEGER = (int)Tags.Integer;
        public const int STRING = (int)Tags.String;
        public const int SET = (int)Tags.Set;
        public const int EQ = (int)Tags.EQ;
        public const int NE = (int)Tags.NE;
        public const int LE = (int)Tags.LE;
        public const int GE = (int)Tags.GE;
        public const int AND = (int)Tags.AND;
        public const int OR = (int)Tags.OR;
        public const int NOT = (int)Tags.NOT;
        public const int NEGATE = (int)Tags.NEGATE;
        public const int TRUE = (int)Tags.True;
        public const int FALSE = (int)Tags.False;
        public const int ABS = (int)Tags.ABS;
        public const int SIGN = (int)Tags.SIGN;
        public const int SQRT = (int)Tags.SQRT;
        public const int FSQRT = (int)Tags.FSQRT;
        public const int SIN = (int)Tags.SIN;
        public const int COS = (int)Tags.COS;
        public const int TAN = (int)Tags.TAN;
        public const int ARCSIN = (int)Tags.ARCSIN;
        public const int ARCCOS = (int)Tags.ARCOS;
        public const int ARCTAN = (int)Tags.ARCTAN;
        public const int EXP = (int)Tags.EXP;
        public const int LN = (int)Tags.LN;
        public const int LOG10 = (int)Tags.LOG10;
        public const int MIN = (int)Tags.MIN;
        public const int MAX = (int)Tags.MAX;
        public const int DER = (int)Tags.DER;
        public const int SUM = (int)Tags.SUM;
        public const int TOTALIZE = (int)Tags.TOTALIZE;
        public const int TEAR = (int)Tags.TEAR;
        public const int SELECT = (int)Tags.Select;
        public const int Identifier = (int)Tags.Id;
    }
}
