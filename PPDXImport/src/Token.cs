/*
 * Holds a token's text with its line and column in the input. It converts implicitly to string and
 * prints as its text, so it can stand in for that text when joined or compared.
 */
using System;

namespace PPDXImport
{
    internal struct Token
    {
        internal Token(string text, int line, int column)
            : this()
        {
            this.Text = text;
            this.Line = line;
            this.Column = column;
        }

        internal string Text
        {
            get;
            private set;
        }

        internal int Line
        {
            get;
            private set;
        }

        internal int Column
        {
            get;
            private set;
        }

        public static implicit operator String(Token token)
        {
            return token.Text;
        }

        public override string ToString()
        {
            return this.Text;
        }
    }
}
