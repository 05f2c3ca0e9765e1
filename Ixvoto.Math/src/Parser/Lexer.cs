/*
 * Turns a formula string into tokens, one per Scan call, keeping a single lookahead character in
 * peek and the read position in Index. Scan skips whitespace and then tries, in order, comparison
 * operators, numbers, quoted identifiers and plain identifiers. Any other character becomes a
 * single-character token. Identifiers may carry a bracketed suffix, which is either normalised
 * into one identifier or turned into a SetToken. Reserved function words and scanned identifiers
 * share one per-instance lookup table. The static Functions table is read by SetInfo through
 * GetFunctionId.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Resources;
using static Ixvoto.Utilities.StringUtilities;

namespace Ixvoto.Math.Parser
{
    public class Lexer
    {
        #region Fields

        /// <summary>
        /// Starts with the reserved function words and then gains each plain identifier scanned, so
        /// a repeated identifier returns the same Word instance; the default comparer is
        /// case-sensitive, so "Sin" does not match the reserved "sin".
        /// </summary>
        private readonly Dictionary<string, Word> words = new Dictionary<string, Word>();

        /// <summary>
        /// Holds Formula[Index - 1] after each NextChar; starting as a space makes the first Scan
        /// read the first character through its whitespace loop.
        /// </summary>
        private char peek = ' ';

        /// <summary>
        /// Shared by all instances and case-insensitive; keys include their parentheses, so
        /// "first()" finds id 0 but "First" does not.
        /// </summary>
        private static readonly Dictionary<string, int> Functions;

        #endregion

        #region Constructors
        
        static Lexer()
        {
            Functions = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            AddReservedFunction("First()", 0);
            AddReservedFunction("Last()", 2);
        }

        public Lexer(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                // Null or empty input throws here, so every Lexer has at least one character to
                // scan.
                throw new ParserException(StringResources.EmptyExpression);
            }
            this.Formula = input;
            // Reserve uses Dictionary.Add, so reserving the same lexeme twice throws; words not
            // reserved here, such as and or div, scan as plain identifiers.
            this.Reserve(Word.FSQRT);
            this.Reserve(Word.SQRT);
            this.Reserve(Word.SIN);
            this.Reserve(Word.COS);
            this.Reserve(Word.TAN);
            this.Reserve(Word.ARCSIN);
            this.Reserve(Word.ARCCOS);
            this.Reserve(Word.ARCTAN);
            
            this.Reserve(Word.EXP);
            this.Reserve(Word.LN);
            this.Reserve(Word.LOG10);
            
            this.Reserve(Word.ABS);
            this.Reserve(Word.SIGN);
            this.Reserve(Word.MIN);
            this.Reserve(Word.MAX);
            this.Reserve(Word.DER);
            this.Reserve(Word.SUM);

            this.Reserve(Word.TOTALIZE);
            this.Reserve(Word.TEAR);
            this.Reserve(Word.SELECT);
        }

        #endregion

        #region Public Properties

        public string Formula { get; }

        /// <summary>
        /// Position of the next character to read; NextChar never moves it past Formula.Length.
        /// </summary>
        public int Index { get; private set;  }

        #endregion

        #region Public Methods

        public Token Scan()
        {
            while (char.IsWhiteSpace(this.peek))
            {
                NextChar();
            }
            // Order matters: numbers come before identifiers, so an identifier can never start
            // with a digit, and quoted identifiers are tried before plain ones.
            Token result = ScanOperator();

            if (result != null)
            {
                return result;
            }
            result = ScanDigit();

            if (result != null)
            {
                return result;
            }
            result = ScanQuotedIdentifier();

            if (result != null)
            {
                return result;
            }
            result = ScanLetter();

            if (result != null)
            {
                return result;
            }
            result = new Token(this.peek);
            this.peek = ' '; 
            return result;
        }

        public static int GetFunctionId(string key)
        {
            return Functions.TryGetValue(key, out var result) ? result : -1;
        }

        #endregion

        #region Private Methods

        private Token ScanOperator()
        {
            // Two-character forms are consumed whole by setting peek to a space; a lone operator
            // leaves peek on the following character, which then starts the next Scan.
            switch (this.peek)
            {
                case '=':
                    if (NextChar('='))
                    {
                        return Word.EQ;
                    }
                    else
                    {
                        return new Token('=');
                    }
                case '<':
                    if (NextChar('>'))
                    {
                        return Word.NE;
                    }
                    // NextChar has already moved past '<', so ThisChar tests that same character
                    // for "<=" without reading further; "<5" returns '<' and leaves peek on '5'.
                    if (ThisChar('='))
                    {
                        return Word.LE;
                    }
                    else
                    {
                        return new Token('<');
                    }
                case '>':
                    if (NextChar('='))
                    {
                        return Word.GE;
                    }
                    else
                    {
                        return new Token('>');
                    }
            }
            return null;
        }

        private Token ScanDigit()
        {
            if (char.IsDigit(this.peek))
            {
                var builder = PooledStringBuilder.GetInstance();
                var sb = builder.Builder;
                ScanHelper(sb);
                // ScanHelper reads digits, an optional fraction and an optional signed exponent,
                // so "1.5e-3" parses to 0.0015 with the invariant culture whatever the locale.
                return new RealToken(double.Parse(builder.ToStringAndFree(), CultureInfo.InvariantCulture));
            }
            return null;
        }

        private Token ScanQuotedIdentifier()
        {
            // Handles a quoted part followed by .name: the quoted text without its quotes, plus
            // the dot, goes into the builder and the rest is scanned as an identifier.
            if (this.peek != '\"')
            {
                return null;
            }
            // Index is one past the opening quote here, so startIndex - 1 is the quote's position
            // for Backtrack.
            var startIndex = this.Index;
            this.NextChar();
            var resultPsb = PooledStringBuilder.GetInstance();
            var result = resultPsb.Builder;
            
            var bracketsFound = false;
            while (this.Index < this.Formula.Length)
            {
                if (this.peek == '\"')
                {
                    bracketsFound = true;
                    this.NextChar();
                    break;
                }
                result.Append(this.peek);
                this.NextChar();
            }
            // Without a dot right after the closing quote this is not a quoted identifier;
            // Backtrack puts peek back on the opening quote, which ScanLetter rejects, so Scan
            // returns it as a single-character token.
            if (this.peek == '.')
            {
                result.Append(this.peek);
                this.NextChar();
            }
            else
            {
                this.Backtrack(startIndex-1);
                return null;
            }
            // The missing-quote error is reached only when a dot follows, since every other case
            // has already backtracked above.
            if (!bracketsFound)
            {
                throw new ParserException($"Matching \" was not found in {resultPsb.ToStringAndFree()}");
            }
            // A dot followed by a non-letter also backtracks to the opening quote.
            if (!char.IsLetter(this.peek))
            {
                resultPsb.ToStringAndFree();
                this.Backtrack(startIndex-1);
                return null;
            }
            return ScanLetterInternal(resultPsb);
        }

        /// <summary>
        /// True only when peek is whitespace, the formula contains a '[' and the current character
        /// lies before the first '[' in the whole formula; such whitespace is dropped from the
        /// identifier.
        /// </summary>
        private bool ExcludeWhiteSpaceUntilHittingBracket(int indexOfStartBracket)
        {
            if (char.IsWhiteSpace(this.peek))
            {
                if (indexOfStartBracket == -1)
                {
                    return false;
                }
                if (this.Index <= indexOfStartBracket && char.IsWhiteSpace(this.peek))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Whitespace ends the identifier when the formula has no '[' or the current character lies
        /// after its first '['.
        /// </summary>
        private bool BreakOnWhiteSpaceAsEndOfIdentifier(int indexOfStartBracket, int numberOfOpenBrackets)
        {
            if (char.IsWhiteSpace(this.peek))
            {
                if (indexOfStartBracket == -1)
                {
                    return true;
                }
                if (this.Index > indexOfStartBracket)
                {
                    return true;
                }
            }
            return false;
        }

        private Token ScanLetter()
        {
            var firstPartOfIdentifier = PooledStringBuilder.GetInstance();
            return this.ScanLetterInternal(firstPartOfIdentifier);
        }

        /// <summary>
        /// Reads an identifier that may carry a bracketed suffix and returns a reserved Word, a
        /// cached or new identifier Word, or a SetToken; the builder may already hold a prefix from
        /// ScanQuotedIdentifier.
        /// </summary>
        private Token ScanLetterInternal(PooledStringBuilder psb)
        {
            // A bracketed suffix is treated as a set when it contains braces, a comma or a dot.
            bool IsIntendedAsSet(bool isCurlyBraceUsed, bool isListOfItems, bool isSetName) => isCurlyBraceUsed || isListOfItems || isSetName;
            if (char.IsLetter(this.peek))
            {
                var identifierSB = psb.Builder;
                // firstChar records where '[' sits, firstIndex the position just before the set
                // contents and end the last content position; the Substring calls that build a
                // SetToken use them.
                var firstIndex = -1;
                var end = -1;
                var identifierContainsDot = false;
                var identifierIsTerm = false;
                var firstChar = -1;
                // Collects the leading word inside the brackets, such as not, until a space after
                // a letter, a dot or a '{' stops collection; it becomes the SetToken's operator
                // text.
                var pooledValueSet = PooledStringBuilder.GetInstance();
                var valuesWithinBracketsSB = pooledValueSet.Builder;
                var returnToLevelZero = true;
                var isSet = false;
                // Position of the first '[' anywhere in the formula, not necessarily this
                // identifier's.
                var indexOfStartBracket = Formula.IndexOf('[');
                var startBracketFound = 0;
                var curlyBraceStart = 0;
                var setStarted = false;

                do // looping through characters
                {
                    // setStarted means whitespace was skipped before a bracket, after which only
                    // more whitespace or '[' may continue; so "x [a]" reads as x[a], while in "a
                    // b+c[1]" the scan stops after a.
                    if(BreakOnWhiteSpaceAsEndOfIdentifier(indexOfStartBracket,startBracketFound) 
                        || setStarted && !char.IsWhiteSpace(this.peek) && this.peek != '['
                        )
                    {
                        break;
                    }

                    if(!ExcludeWhiteSpaceUntilHittingBracket(indexOfStartBracket)) 
                    {
                        identifierSB.Append(this.peek);
                    }
                    else
                    {
                        setStarted = true;
                    }

                    // Scans the bracket contents up to the matching ']', counting nested brackets
                    // in startBracketFound.
                    if (this.peek == '[')
                    {
                        startBracketFound = 1;
                        firstIndex = identifierSB.Length - 1;
                        firstChar = firstIndex;
                        char next;
                        // True while outside double quotes; each '"' flips it, and only whitespace
                        // outside quotes is recorded for removal.
                        var quotationOpen = true;
                        var whiteSpaceIndeces = new System.Collections.Generic.List<int>();
                        if(valuesWithinBracketsSB.Length > 0) 
                        {
                            valuesWithinBracketsSB.Clear();
                        }
                        do
                        {
                            next = this.peek;
                            this.NextChar();
                            // Braces are not in the allowed set, so they fall through to their own
                            // branches below.
                            if (IsAllowableCharacterWithinSquareBrackets(quotationOpen))
                            {
                                if (this.peek == ',')
                                {
                                    isSet = true;
                                }
                                else if (this.peek == ']')
                                {
                                    startBracketFound--;
                                }
                                else if (this.peek == '[')
                                {
                                    startBracketFound++;
                                }
                                else if (this.peek == '.')
                                {
                                    identifierContainsDot = true;
                                    if (returnToLevelZero)
                                    {
                                        returnToLevelZero = false;
                                    }
                                }
                                else if (this.peek == '\"')
                                {
                                    quotationOpen = !quotationOpen;
                                }
                                identifierSB.Append(this.peek);

                                if(quotationOpen && char.IsWhiteSpace(this.peek))
                                {
                                    whiteSpaceIndeces.Add(identifierSB.Length - 1);
                                }
                                // The first space after a letter, while the leading word is still
                                // being collected, ends that word and moves firstIndex there, as
                                // after "not" in x[not {a, b}].
                                if (returnToLevelZero && this.peek == ' ' && char.IsLetter(next))
                                {
                                    firstIndex = (identifierSB.Length - 1);
                                    returnToLevelZero = false;
                                }
                            }
                            else if (this.peek == '{')
                            {
                                identifierSB.Append(this.peek);
                                firstIndex = identifierSB.Length - 1;
                                returnToLevelZero = false;
                                identifierIsTerm = true;
                                curlyBraceStart++;
                            }
                            else if (this.peek == '}')
                            {
                                identifierSB.Append(this.peek);
                                end = identifierSB.Length - 1;
                                curlyBraceStart--;
                            }
                            else
                            {
                                // A character outside the allowed set ends scanning: at end of
                                // input with a bracket still open this is an error, otherwise the
                                // text so far is returned as a plain identifier.
                                if(startBracketFound != 0 && this.Index == this.Formula.Length)
                                {
                                    throw new ParserException($"Matching ']' was not found in {psb.ToStringAndFree()}");
                                }
                                return new Word(psb.ToStringAndFree(), (int)Tags.Id);
                            }
                            if(returnToLevelZero)
                            {
                                valuesWithinBracketsSB.Append(this.peek);
                            }
                        }while (startBracketFound > 0);
                        // With a dot, or with no closing brace, the contents run to the last
                        // character appended.
                        if (end == -1 || identifierContainsDot)
                        {
                            end = identifierSB.Length - 1;
                        }
                        // Non-set brackets lose their whitespace outside quotes, so x[ 1 ] becomes
                        // x[1]; removal runs from the last recorded index backwards so the earlier
                        // indices stay valid.
                        if (!IsIntendedAsSet(identifierIsTerm, isSet, identifierContainsDot))
                        {
                            for (int reverseIndex = whiteSpaceIndeces.Count - 1; reverseIndex >= 0; reverseIndex--)
                            {
                                var positionToRemove = whiteSpaceIndeces[reverseIndex];
                                identifierSB.Remove(positionToRemove, 1);
                            }
                        }
                    }
                    else if (this.peek == ']')
                    {
                        // A ']' met outside a bracket scan has no opening bracket.
                        throw new ParserException($"Matching '[' was not found in {psb.ToStringAndFree()}");
                    }
                    NextChar();
                } while (IsAllowableCharacterForNextScan());
                var name = psb.ToStringAndFree();
                // Reserved words are returned before any brace or set checks.
                if (this.words.TryGetValue(name, out var w))
                {
                    return w;
                }
                // curlyBraceStart counts '{' minus '}' over the whole identifier, so a nonzero
                // remainder is an unbalanced brace.
                if (curlyBraceStart > 0)
                {
                    throw new ParserException($"Matching '}}' was not found in {name}");
                }
                else if(curlyBraceStart < 0)
                {
                    throw new ParserException($"Matching '{{' was not found in {name}");
                }

                // Example: x[not {a, b}] gives identifier "x", contents "a, b" from between the
                // braces and operator text "not", so the SetToken is complementary; SetTokens are
                // not cached in words.
                if (end > firstIndex && IsIntendedAsSet(identifierIsTerm, isSet, identifierContainsDot))
                {
                    return new SetToken(name.Substring(0, firstChar), name.Substring(firstIndex+1, end - 1 - firstIndex), pooledValueSet.ToStringAndFree());  
                }

                var word = new Word(name, (int)Tags.Id);
                // Caching the new identifier makes later scans of the same name return this
                // instance.
                words.Add(name, word);
                return word;
            }
            return null;
        }
        
        private bool IsAllowableCharacterForNextScan()
        {
            return char.IsLetterOrDigit(this.peek) || char.IsNumber(this.peek) || this.peek == '.' || this.peek == '[' ||
                   this.peek == ']' || this.peek == '_' || this.peek == '\u2082' || this.peek == ':' || (char.IsWhiteSpace(this.peek));
        }
        
        private bool IsAllowableCharacterWithinSquareBrackets(bool outsideDoubleQuotes)
        {
            return ( outsideDoubleQuotes && char.IsWhiteSpace(this.peek) )  || 
                   (
                    char.IsLetterOrDigit(this.peek) ||
                   char.IsNumber(this.peek) ||
                   this.peek == '_' ||
                   this.peek == '+' ||
                   this.peek == '-' ||
                   this.peek == ']' ||
                   this.peek == '[' ||
                   this.peek == '=' ||
                   this.peek == '*' ||
                   char.IsWhiteSpace(this.peek) ||
                   this.peek == ','||
                   this.peek == '"' ||
                   this.peek == '(' ||
                   this.peek == ')' ||
                   this.peek == '.');
        }

        private void ScanHelper(StringBuilder v)
        {
            // Called with peek on a digit, so at least one digit is appended.
            do
            {
                v.Append(this.peek);
                NextChar();
            } while (char.IsDigit(this.peek));
            if (this.peek == '.')
            {
                v.Append(this.peek);
                NextChar(); 
                while (char.IsDigit(this.peek))
                {
                    v.Append(this.peek);
                    NextChar();
                }
            }
            if (this.peek == 'E' || this.peek == 'e')
            {
                v.Append(this.peek);
                NextChar();
                if (this.peek == '+' || this.peek == '-')
                {
                    v.Append(this.peek);
                    NextChar();
                }
                while (char.IsDigit(this.peek))
                {
                    v.Append(this.peek);
                    NextChar();
                }
            }
        }

        private void NextChar()
        {
            if (this.Index < this.Formula.Length)
            {
                this.peek = this.Formula[this.Index];
                this.Index++;
            }
            else
            {
                this.peek = '\uFFFF';
            }
        }

        private void Backtrack(int index)
        {
            // Restores the NextChar invariant: peek holds Formula[index] and Index points one past
            // it.
            this.peek = Formula[index];
            this.Index = index + 1;
        }

        private bool NextChar(char c)
        {
            NextChar();
            if (this.peek != c)
            {
                return false;
            }
            // A matched character is consumed by replacing peek with a space, which the next Scan
            // skips.
            this.peek = ' ';
            return true;
        }

        private bool ThisChar(char c)
        {
            if (this.peek != c)
                return false;
            this.peek = ' ';
            return true;
        }

        private void Reserve(Word word)
        {
            this.words.Add(word.Lexeme, word);
        }

        private static void AddReservedFunction(string functionName, int id)
        {
            Functions.Add(functionName, id);
        }
        #endregion
    }
}
