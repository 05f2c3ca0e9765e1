/*
 * Splits a condition or arithmetic expression string into tokens, one per Scan call, for
 * ExpressionParser to consume. The lexer keeps a read cursor (index) and a one-character lookahead
 * (peek). The index points one past the character held in peek, and a peek of EndMarker means the
 * input is exhausted. Identifiers and reserved words go through the words table, so the same text
 * in any letter case returns the same Word instance on later scans. Callers pass the previous
 * token's tag to Scan so that a '-' can be told apart as a sign or as an operator.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Ixvoto.Math.Parser;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Resources;

namespace SimCentral.Server.LibraryManagement.Engineering.Parser
{
    public class ExpressionLexer
    {
        private readonly string expression;
        private int index;
        /// <summary>
        /// Cast to char, this is the sentinel placed in peek once the input runs out.
        /// ExpressionParser compares token tags against the same value to detect the end.
        /// </summary>
        private static int EndMarker = UInt16.MaxValue;
        /// <summary>
        /// Case-insensitive, so reserved words match in any case, and identifiers that differ only
        /// in case share the first Word created for them.
        /// </summary>
        private readonly Dictionary<string, Word> words = new Dictionary<string, Word>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Starts as a space so that the whitespace loop in the first Scan loads the first
        /// character.
        /// </summary>
        private char peek = ' ';

        public ExpressionLexer(string input)
        {
            // Null and empty input fail at construction, before any scanning happens.
            if (string.IsNullOrEmpty(input)) {
                throw new ParserException(StringResources.EmptyExpression);
            }

            expression = input;
            // Reserved words are stored under their lexemes, so identifier scanning returns them
            // instead of creating new ID words. Reserve uses Dictionary.Add, so two words with the
            // same lexeme would throw here.
            Reserve(Word.AND);
            Reserve(Word.OR);
            Reserve(Word.NOT);
            Reserve(Word.TRUE);
            Reserve(Word.FALSE);
            Reserve(Word.NEGATE);
        }

        public string Expression {
            get {
                return this.expression;
            }
        }

        public int Index {
            get {
                return this.index;
            }
        }

        public IReadOnlyDictionary<string, Word> Words {
            get {
                return this.words;
            }
        }

        /// <summary>
        /// previousTag is the tag of the token just returned, or 0 before the first token. It only
        /// affects whether a '-' starts a negative number.
        /// </summary>
        public Token Scan(int previousTag = 0)
        {
            while (char.IsWhiteSpace(peek)) {
                NextChar();
            }

            switch (peek) {
                case '=':
                    // NextChar(c) reads the following character. On a match it clears peek to a
                    // space so the pair is fully consumed; otherwise the character read stays in
                    // peek and starts the next Scan.
                    if (NextChar('=')) {
                        return Word.EQ;
                    } else {
                        return new Token('=');
                    }

                case '<':
                    if (NextChar('>')) {
                        return Word.NE;
                    } else if (ThisChar('=')) {
                        return Word.LE;
                    } else {
                        return new Token('<');
                    }

                case '>':
                    if (NextChar('=')) {
                        return Word.GE;
                    } else {
                        return new Token('>');
                    }

                // This is AND '&&' or '&'
                case '&':
                    if (NextChar('&')) {
                        return Word.AND;
                    } else {
                        return new Token('&');
                    }

                // This is OR '||' or '|'
                case '|':
                    if (NextChar('|')) {
                        return Word.OR;
                    } else {
                        return new Token('|');
                    }

                case '!':
                    // The '!' is consumed by reading the next character, so "!x" yields NEGATE
                    // followed by the scan of x.
                    NextChar();
                    return Word.NEGATE;
            }

            // scan for numbers
            if (char.IsDigit(peek) || IsUnaryMinus(previousTag, peek)) {
                var pooled = PooledStringBuilder.GetInstance();
                var v = pooled.Builder;
                // ScanHelper starts by appending peek, which is either a digit or the leading '-',
                // and then collects the integer, fraction and exponent parts.
                v = ScanHelper(v);

                var num = pooled.ToStringAndFree();
                // Any '.', 'e' or 'E' makes the number a real: "12" gives IntegerToken 12, and
                // "-2.5e3" gives RealToken -2500. A lone "-" reaching here makes int.Parse throw
                // FormatException, which ExpressionParser.Move logs and rethrows.
                if (IsInteger(num)) {
                    return new IntegerToken(int.Parse(num, CultureInfo.InvariantCulture));
                } else {
                    return new RealToken(double.Parse(num, CultureInfo.InvariantCulture));
                }
            }

            // Scan if the argument is between double quote 
            if (peek == '\"') {
                // Quoted text followed by '.' is an identifier. Otherwise ScanQuotedIdentifier
                // rewinds, and the text is read as a plain string literal.
                Token quoteToken = ScanQuotedIdentifier();
                if (quoteToken != null) {
                    return quoteToken;
                } else {
                   return ScanSimpleString();
                }
            }

            // Performs scanning for literals
            if (char.IsLetter(peek)) {
                var pooled = PooledStringBuilder.GetInstance();
                var v = pooled.Builder;
                // The first character is a letter. Later characters are accepted by
                // IsAllowableCharacterForNextScan, so "Pump1.Flow_2" is one identifier.
                do {
                    v.Append(peek);

                    // Potentially, there is an array following along with the name, 
                    // which we'll need to add. It won't be valid syntax without the ], 
                    // so we can assume that we're adding an array and just jump past
                    // it.
                    if (peek == '[') {
                        do {
                            NextChar();
                            v.Append(peek);
                        } while (peek != ']' && peek != EndMarker);
                    }

                    NextChar();
                } while (IsAllowableCharacterForNextScan());

                var s = pooled.ToStringAndFree();
                Word w;
                // Text already seen, reserved or not, returns the stored Word, so reserved words
                // such as AND come back with their own tag.
                if (words.TryGetValue(s, out w)) {
                    return w;
                }

                w = new Word(s, Tag.ID);
                words.Add(s, w);
                return w;
            }

            // return simple token
            var t = new Token(peek);
            peek = ' ';
            return t;
        }

        private Token ScanQuotedIdentifier()
        {
            // Returning null tells Scan to treat the text as a plain string.
            if (peek != '"') { return null; }

            // record the starting position
            var startIndex = this.index;
            NextChar();
            var quoteSB = PooledStringBuilder.GetInstance();
            var v = quoteSB.Builder;

            var matchFound = false;
            // Characters between the quotes are copied without the quotes themselves. The closing
            // quote is consumed and not stored.
            while (this.index < this.expression.Length) {
                if(peek == '"') {
                    matchFound = true;
                    NextChar();
                    break;
                }
                v.Append(peek);
                NextChar();
            }

            // quote identifiers end with a '.signal_name'
            if (peek == '.') {
                v.Append(peek);
                NextChar();
                while (IsAllowableCharacterForNextScan()) {
                    v.Append(peek);
                    NextChar();
                }
            } else {
                // Resets the cursor to just after the opening quote. The first NextChar in
                // ScanSimpleString reloads that character, so the literal starts right after the
                // quote.
                this.index = startIndex;
                this.peek = (char)(startIndex < this.expression.Length ? this.expression[startIndex] : EndMarker);
                return null;
            }

            // Only reached when a '.' follows the text. An unclosed quote without a following '.'
            // falls back to ScanSimpleString instead of failing here.
            if(matchFound == false) {
                throw new ParserException("Matching \" was not found in " + quoteSB.ToStringAndFree());
            }

            var s = quoteSB.ToStringAndFree();
            Word w;
            if (words.TryGetValue(s, out w)) {
                return w;
            }

            w = new Word(s, Tag.ID);
            words.Add(s, w);
            return w;
        }

        private Token ScanSimpleString()
        {
            // Moves past the opening quote.
            NextChar();

            PooledStringBuilder sb = PooledStringBuilder.GetInstance();
            var v = sb.Builder;
            // Reads up to the closing quote or the end of input, so an unclosed literal simply
            // ends with the expression. The NextChar after the loop consumes the closing quote.
            while (peek != '\"' && peek != EndMarker) {
                v.Append(peek);
                NextChar();
            }
            NextChar();
            return new StringToken(sb.ToStringAndFree());
        }

        private bool IsAllowableCharacterForNextScan()
        {
            // Continuation characters for identifiers: letters, digits, '.', brackets, '_' and one
            // extra character written as a Unicode escape.
            return char.IsLetterOrDigit(peek) || char.IsNumber(peek) || peek == '.' || peek == '[' || peek == ']' || peek == '_' || peek == '\u208A';
        }

        private static bool IsUnaryMinus(int previousTag, char currentChar)
        {
            // Must be a unary minus
            if (currentChar != '-') { return false; }
            // Unary cannot follow these tags
            if (previousTag == Tag.ID || previousTag == Tag.INTEGER || previousTag == Tag.REAL || previousTag == ')' || previousTag == ']') { return false; }
            return true;
        }

        private static bool IsInteger(string number)
        {
            return number.IndexOfAny(new[] { '.', 'e', 'E' }) == -1;
        }

        private StringBuilder ScanHelper(StringBuilder v)
        {
            do {
                v.Append(peek);
                NextChar();
            } while (char.IsDigit(peek));

            // A '.' continues the number only after the integer digits. The digits after it are
            // optional, so "3." is treated as a real by IsInteger.
            if (peek == '.') {
                v.Append(peek);
                NextChar();

                while (char.IsDigit(peek)) {
                    v.Append(peek);
                    NextChar();
                }
            }

            if (peek == 'e' || peek == 'E') {
                v.Append(peek);
                NextChar();

                // The exponent may carry one sign, as in "1e-3".
                if (peek == '+' || peek == '-') {
                    v.Append(peek);
                    NextChar();
                }

                while (char.IsDigit(peek)) {
                    v.Append(peek);
                    NextChar();
                }
            }

            return v;
        }

        private void NextChar()
        {
            // Advances only while input remains. After that, every call leaves EndMarker in peek,
            // so repeated calls at the end keep returning the end.
            if (Index < Expression.Length) {
                peek = Expression[Index];
                index += 1;
            } else {
                peek = (char)EndMarker;
            }
        }

        private bool NextChar(char c)
        {
            NextChar();

            if (peek != c) { return false; }
            peek = ' ';
            return true;
        }

        // This is similar to NextChar(), but it does not read the next character.
        // Call NextChar() to read the next character first and then call ThisChar() to test the character.
        private bool ThisChar(char c)
        {
            if (peek != c) { return false; }
            peek = ' ';
            return true;
        }

        private void Reserve(Word word)
        {
            words.Add(word.Lexeme, word);
        }
    }
}
