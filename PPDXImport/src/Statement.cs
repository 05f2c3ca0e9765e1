/*
 * Holds one keyword-led group of tokens from the input. Its first token supplies Keyword and Line,
 * so those need at least one token. Index and EndIndex place it in InputFile.Content; a
 * nonnegative EndIndex marks it as opening a section, which GetSection turns into a Section over
 * Index through EndIndex. The three GetTokenValue overloads read a token by position and treat a
 * negative or out-of-range index or a $ token as absent. They differ only in what they return in
 * that case.
 */
using System.Collections.Generic;

namespace PPDXImport
{
    internal class Statement
    {
        internal Statement()
        {
            this.Index = -1;
            this.EndIndex = -1;
            this.Tokens = new List<Token>();
        }

        internal Statement(List<Token> tokens)
        {
            this.Index = -1;
            this.EndIndex = -1;
            // The list is copied, so later changes to the caller's list do not affect this
            // statement.
            this.Tokens = new List<Token>(tokens);
        }

        internal List<Token> Tokens
        {
            get;
            private set;
        }

        internal int Index
        {
            get;
            set;
        }

        internal int EndIndex
        {
            get;
            set;
        }

        internal string Keyword
        {
            get 
            { 
                return this.Tokens[0].Text; 
            }
        }

        internal int Line
        {
            get
            {
                return this.Tokens[0].Line;
            }
        }

        internal string Text
        {
            // Joins token texts with spaces through Token.ToString, so the tokens UNIT, C and K
            // give UNIT C K.
            get { return string.Join(" ", this.Tokens); }
        }

        internal void AddToken(string text, int line, int column)
        {
            Token Token = new Token(text, line, column);
            this.Tokens.Add(Token);
        }

        //Used for dialog beginning with [!d=value] (ignores $)
        internal string GetTokenValue(int token, string defValue)
        {
            if (token < 0)
            {
                return defValue;
            }

            if (token >= this.Tokens.Count)
            {
                return defValue;
            }

            if (this.Tokens[token].Text == "$")
            {
                return defValue;
            }

            return this.Tokens[token].Text;
        }

        //Used for dialog beginning with [!d=value] (ignores $)
        internal double GetTokenValue(int token, double defValue)
        {
            if (token < 0)
            {
                return defValue;
            }

            if (token >= this.Tokens.Count)
            {
                return defValue;
            }

            if (this.Tokens[token].Text == "$")
            {
                return defValue;
            }

            // A token that converts to no value also yields the default.
            double? value = Utilities.ConvertToDouble(this.Tokens[token]);
            if (!value.HasValue)
            {
                return defValue;
            }
            return value.Value;
        }

        //Used for tables that may have no data (e.g., [Keyword PhName Lim Comp])
        internal double? GetTokenValue(int token)
        {
            if (token < 0)
            {
                return null;
            }

            if (token >= this.Tokens.Count)
            {
                return null;
            }

            if (this.Tokens[token].Text == "$")
            {
                return null;
            }

            // Unlike the overloads above, this one returns null for an absent token rather than a
            // default.
            return Utilities.ConvertToDouble(this.Tokens[token]);
        }

        internal Section GetSection()
        {
            // A negative EndIndex means the statement opens no section, so null is returned.
            if(EndIndex <0)
            {
                return null;
            }
            return new Section(Index, EndIndex);
        }
    }
}
