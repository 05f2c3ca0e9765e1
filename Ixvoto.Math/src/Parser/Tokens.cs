/*
 * Defines the tokens Lexer produces: a base Token holding an integer tag, and subclasses that add
 * an integer, real or string value, a lexeme, or set details. Tags come from the Tags enum, except
 * for single-character tokens, whose tag is the character code itself. Word keeps shared static
 * instances for operators and keywords, which Lexer returns directly or reserves in its word
 * table.
 */
using System;
using System.Globalization;
using Ixvoto.Utilities;

namespace Ixvoto.Math.Parser
{
    public class IntegerToken : Token
    {
        #region Fields

        private readonly int value;

        #endregion

        #region Constructors

        public IntegerToken(int value)
            : base((int)Tags.Integer)
        {
            this.value = value;
        }

        #endregion

        #region Public Properties

        public int Value
        {
            get { return this.value; }
        }

        #endregion

        #region Public Methods

        public override string ToString()
        {
            // The invariant culture keeps the text free of locale-specific formatting.
            return this.value.ToString(CultureInfo.InvariantCulture);
        }

        #endregion
    }

    public class SetToken : Token
    {
        #region Constructors

        /// <summary>
        /// unaryOperator is the text Lexer collected before the braces; only "not", after trimming
        /// and in any case, marks the set as complementary, and any other text leaves the flag
        /// false.
        /// </summary>
        public SetToken(string identifier, string setValues, string unaryOperator)
            : base((int)Tags.Set)
        {
            // Value is the raw comma-separated contents, which SetInfo later splits and trims.
            Value = setValues;
            Identifier = identifier;
            if (unaryOperator.Trim().Equals("not", StringComparison.OrdinalIgnoreCase))
            {
                IsComplementary = true;
            }
        }

        #endregion

        #region Public Properties

        public string Value { get; }

        public string Identifier { get; }

        public bool IsComplementary { get; }

        #endregion
    }
    
    
    public class RealToken : Token
    {
        #region Fields

        private readonly double value;

        #endregion

        #region Constructors

        public RealToken(double value)
            : base((int)Tags.Num)
        {
            this.value = value;
        }

        #endregion

        #region Public Properties

        public double Value
        {
            get { return this.value; }
        }

        #endregion

        #region Public Methods

        public override string ToString()
        {
            // The invariant culture prints '.' as the decimal separator, matching the invariant
            // parse in Lexer.ScanDigit.
            return this.value.ToString(CultureInfo.InvariantCulture);
        }

        #endregion
    }

    public class StringToken : Token
    {
        #region Fields

        private readonly string value;

        #endregion

        #region Constructors

        public StringToken(string value)
            : base((int)Tags.String)
        {
            this.value = value;
        }

        #endregion

        #region Public Properties

        public string Value
        {
            get { return this.value; }
        }

        #endregion

        #region Public Methods

        public override string ToString()
        {
            return this.value;
        }

        #endregion
    }

    public class Token
    {
        #region Fields

        /// <summary>
        /// Either a Tags value or, for single-character tokens, the character's code.
        /// </summary>
        private readonly int tokenTag;

        #endregion

        #region Constructors

        public Token(int token)
        {
            this.tokenTag = token;
        }

        #endregion

        #region Public Properties

        public int TokenTag
        {
            get { return this.tokenTag; }
        }

        #endregion

        #region Public Methods

        public override string ToString()
        {
            // Casting the tag back to char reproduces the source character for single-character
            // tokens; for Tags-valued tokens it prints whatever character that number maps to.
            return ((char)this.tokenTag).ToString(CultureInfo.InvariantCulture);
        }

        #endregion
    }

    public class Word : Token
    {
        #region Fields

        private readonly string lexeme;

        /// <summary>
        /// Lexer returns EQ, NE, LE and GE directly from ScanOperator and reserves the function
        /// words, so those tokens are reused rather than rebuilt.
        /// </summary>
        public static readonly Word EQ = new Word("==", (int)Tags.EQ);
        public static readonly Word NE = new Word("<>", (int)Tags.NE);
        public static readonly Word LE = new Word("<=", (int)Tags.LE);
        public static readonly Word GE = new Word(">=", (int)Tags.GE);
        public static readonly Word ABS = new Word("abs", (int)Tags.ABS);
        public static readonly Word SIGN = new Word("sign", (int)Tags.SIGN);
        public static readonly Word FSQRT = new Word("FSqrt", (int)Tags.FSQRT);
        public static readonly Word SQRT = new Word("sqrt", (int)Tags.SQRT);
        public static readonly Word DIV = new Word("div", (int)Tags.DIV);
        public static readonly Word MOD = new Word("mod", (int)Tags.MOD);
        public static readonly Word REM = new Word("rem", (int)Tags.REM);
        public static readonly Word SIN = new Word("sin", (int)Tags.SIN);
        public static readonly Word COS = new Word("cos", (int)Tags.COS);
        public static readonly Word TAN = new Word("tan", (int)Tags.TAN);
        public static readonly Word ARCSIN = new Word("arcsin", (int)Tags.ARCSIN);
        public static readonly Word ARCCOS = new Word("arccos", (int)Tags.ARCOS);
        public static readonly Word ARCTAN = new Word("arctan", (int)Tags.ARCTAN);
        public static readonly Word EXP = new Word("exp", (int)Tags.EXP);
        public static readonly Word LN = new Word("ln", (int)Tags.LN);
        public static readonly Word LOG10 = new Word("log10", (int)Tags.LOG10);
        public static readonly Word MIN = new Word("min", (int)Tags.MIN);
        public static readonly Word MAX = new Word("max", (int)Tags.MAX);
        public static readonly Word DER = new Word("der", (int)Tags.DER);
        public static readonly Word SUM = new Word("sum", (int)Tags.SUM);
        public static readonly Word TOTALIZE = new Word("totalize", (int)Tags.TOTALIZE);
        public static readonly Word AND = new Word("and", (int)Tags.AND);
        public static readonly Word OR = new Word("or", (int)Tags.OR);
        public static readonly Word NOT = new Word("not", (int)Tags.NOT);
        public static readonly Word NEGATE = new Word("!", (int)Tags.NEGATE);
        public static readonly Word TRUE = new Word("true", (int)Tags.True);
        public static readonly Word FALSE = new Word("false", (int)Tags.False);
        public static readonly Word TEAR = new Word("tear", (int)Tags.TEAR);
        public static readonly Word SELECT = new Word("select", (int)Tags.Select);
        #endregion

        #region Constructors

        /// <summary>
        /// lexeme holds the source text of a keyword or identifier and is the key under which Lexer
        /// stores it.
        /// </summary>
        public Word(string word, int tag)
            : base(tag)
        {
            this.lexeme = word;
        }

        #endregion
        #region Public Properties

        public string Lexeme
        {
            get { return this.lexeme; }
        }

        #endregion

        #region Public Methods

        public override string ToString()
        {
            return this.Lexeme;
        }

        #endregion
    }
}
