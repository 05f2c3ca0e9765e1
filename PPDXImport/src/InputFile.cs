/*
 * Reads the input into a list of statements and checks that its blocks open and close in pairs.
 * ParseInputFile reads line by line through ReadNext, which strips comments, skips blank lines and
 * flags continuation lines, and Tokenize appends each line's tokens to the current statement.
 * CheckNesting then walks the statements with a stack, pushing block-opening keywords, popping on
 * END and storing each opening statement's END index. The whole file is kept as one Section, which
 * FindSection and FindStatement search, so both need ParseInputFile to have run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PPDXImport
{
    class InputFile
    {
        /* PPDX input file is tokenized and stored in Content
        *
        * Each entry holds the tokens of one statement, including its continuation lines.
        */
        static internal List<Statement> Content { get; private set; }

        /// <summary>
        /// Tokenize blanks characters in this text as it goes, so it is not the raw line.
        /// </summary>
        static string inputText;                // text line from input file being processed
        enum InputType { STATEMENT, CONTINUATION, ENDOFFILE }
        static InputType inputType;             // type of input line

        /// <summary>
        /// Spans statement indexes 0 to Content.Count-1; for an empty file that range is 0 to -1.
        /// </summary>
        static Section entireFile;

        // block names declared in PRIVATE sections
        static List<string> privateBlocks = new List<string>();

        /// <summary>
        /// One-based number of the last line read, counting blank and comment lines; reset to 0 at
        /// end of file.
        /// </summary>
        static int inputLine = 0;

        // Read entire file and tokenize by statements for scanning
        internal static bool ParseInputFile()
        {
            Content = new List<Statement>();

            // Lines are read one ahead. Each pass starts with a line already read, tokenizes it,
            // then keeps reading and tokenizing while the lines are continuations. A continuation
            // with no statement before it, such as a first line starting with &, starts a
            // statement of its own.
            ReadNext();
            while (inputType != InputType.ENDOFFILE)
            {
                Statement statement = new Statement();

                Tokenize(statement);
                ReadNext();
                while (inputType == InputType.CONTINUATION)
                {
                    Tokenize(statement);
                    ReadNext();
                }

                // The position in Content that END matching later stores as the opening
                // statement's EndIndex.
                statement.Index = Content.Count;
                Content.Add(statement);
            }

            entireFile = new Section(0,Content.Count-1);

            return true;
        }

        /// <summary>
        /// Reads the next meaningful line into inputText and sets inputType. Text from the first !
        /// onward is dropped, even inside quotes. A leading &amp; is blanked and marks a
        /// continuation, and lines left blank are skipped, so a line holding only &amp; is skipped
        /// too.
        /// </summary>
        private static void ReadNext()
        {
            do
            {
                inputText = Globals.input.ReadLine();
                if (inputText == null)     // EOF
                {
                    inputText = "";
                    inputType = InputType.ENDOFFILE;
                    inputLine = 0;
                    return;
                }

                // The added leading space shifts every position by one, so the column Tokenize
                // records is one more than the zero-based position in the raw line.
                inputText = " " + inputText;
                inputType = InputType.STATEMENT;
                inputLine++;

                // ignore comments
                if (inputText.IndexOf('!') >= 0)
                    inputText = inputText.Substring(0, inputText.IndexOf('!'));

                // a leading "&" marks this line as a continuation
                int i = IndexOfNonWhiteSpace(inputText, 0);
                if (i >= 0 && inputText[i] == '&')
                {
                    inputText = BlankOutChar(inputText, i);
                    inputType = InputType.CONTINUATION;
                }
            } while (string.IsNullOrWhiteSpace(inputText));     // scan forward past any blank lines
        }

        /// <summary>
        /// Splits inputText into tokens. A token starting with a double quote runs, without its
        /// quotes, to the next quote, or to the end of the line when no quote follows. Any other
        /// token runs to the next space or tab. For example, A "B C" D gives the tokens A, B C and
        /// D, and each recorded column is where the token starts.
        /// </summary>
        private static void Tokenize(Statement statement)
        {
            int start;
            int i=0;
            while ((start = IndexOfNonWhiteSpace(inputText,i)) >= 0)
            {
                int end;

                if (inputText[start] == '"')
                {
                    end = IndexOfChar(inputText,'"',start+1);
                    if (end < 0)  // no terminating quote found
                    {
                        statement.AddToken(inputText.Substring(start+1), inputLine, start);     // pickup to end of line
                        break;
                    }
                    else     // token extends to the closing quote
                        statement.AddToken(inputText.Substring(start+1, end-start-1), inputLine, start);

                    i = end;
                    // The closing quote is blanked because the next search starts at it and would
                    // otherwise read it as a new opening quote.
                    inputText = BlankOutChar(inputText, i);
                }
                else
                {
                    end = IndexOfWhiteSpace(inputText,start+1);
                    if (end < 0) // no white space - token extends for rest of line
                    {
                        statement.AddToken(inputText.Substring(start), inputLine, start);     // pickup to end of line
                        break;
                    }
                    else     // token extends to the next white space
                        statement.AddToken(inputText.Substring(start, end- start), inputLine, start);

                    i = end;
                    inputText = BlankOutChar(inputText, i);
                }
            }
        }
  
        /// <summary>
        /// Returns a copy with the character at index replaced by a space. The length stays the
        /// same, so recorded columns still match the line.
        /// </summary>
        private static string BlankOutChar(string line,int index)
        {
            StringBuilder work = new StringBuilder(line);
            work.Remove(index, 1).Insert(index, ' ');

            return work.ToString();
        }

        private static int IndexOfChar(string line,char target,int start)
        {
            if (start >= line.Length)
                return -1;
            return line.IndexOf(target, start);
        }

        private static int IndexOfWhiteSpace(string line,int start)
        {
            char[] targets = { ' ', '\t' };
            if (start >= line.Length)
                return -1;
            return line.IndexOfAny(targets,start);
        }

        /// <summary>
        /// Returns the position of the first non-white character at or after start, or -1 when the
        /// rest of the line is empty or all white space. A start equal to the line length gives an
        /// empty rest and therefore -1.
        /// </summary>
        private static int IndexOfNonWhiteSpace(string line,int start)
        {
            string work = line.Substring(start);
            if (string.IsNullOrWhiteSpace(work))
                return -1;
            int index = work.TakeWhile(char.IsWhiteSpace).Count() + start;
            if (index < start)
                return -1;
            return index;
        }


        // Verify consistent pairing of top level blocks
        internal static bool CheckNesting()
        {
            // Holds the currently open blocks, innermost on top; END always closes the most recent
            // one.
            Stack<Statement> openStatements = new Stack<Statement>();
            bool inPrivate = false;
            privateBlocks.Clear();

            foreach (Statement statement in Content)
            {
                // A DUMP statement anywhere in the file sets the dump flag, even inside PRIVATE,
                // because this test comes before the PRIVATE handling.
                if (Utilities.MatchKeyword(statement.Keyword, "DUMP"))
                    Globals.dump = true;

                // return to top level
                if (Utilities.MatchKeyword(statement.Keyword, "END"))
                {
                    if (!CheckEndNesting(statement, openStatements, ref inPrivate))
                        return false;
                    continue;
                }

                // do a special scan on PRIVATE sections to pickup block names
                if (inPrivate)
                {
                    // Nothing is pushed inside PRIVATE, so the first END after it closes the
                    // PRIVATE block itself. Names gathered there count as block openers only for
                    // statements that come after the PRIVATE block.
                    CheckPrivateNesting(statement);
                    continue;        // no top level blocks in PRIVATE
                }

                // check for push
                CheckBlockNesting(statement, openStatements, ref inPrivate);
            }

            // must end with a clean stack
            if (openStatements.Count() > 0)
            {
                Statement temp = openStatements.Peek();
                Utilities.PrintLine("*** Error - no END found for statement '{0}' (line {1})", temp.Text, temp.Line);
                return false;
            }

            return true;
        }

        /// <summary>
        /// An END with no open block is the one fatal case; a mismatch found by ValidateEnd only
        /// warns, and the innermost block is still closed. Clearing inPrivate is enough because
        /// PRIVATE can only be the innermost open block.
        /// </summary>
        private static bool CheckEndNesting(Statement endStatement, Stack<Statement> stack, ref bool inPrivate)
        {
            if (stack.Count() == 0)
            {
                Utilities.PrintLine("*** Error - unmatched END statement '{0}' found (line {1})", endStatement.Text, endStatement.Line);
                return false;
            }

            Statement beginStatement = stack.Peek();
            ValidateEnd(beginStatement, endStatement);

            beginStatement.EndIndex = endStatement.Index;
            stack.Pop();
            inPrivate = false;

            return true;
        }

        // check for BLOCKS statements in PRIVATE and record the names
        private static void CheckPrivateNesting(Statement statement)
        {
            // Every token after BLOCKS is taken as a name; for example, BLOCKS A B adds A and B.
            // Duplicates are kept.
            if (Utilities.MatchKeyword(statement.Keyword, "BLOCKS"))
            {
                foreach (Token token in statement.Tokens.Skip(1))
                    privateBlocks.Add(token.Text);
            }
        }

        private enum KeywordType { NONE, TOPLEVEL, GENERAL }

        /// <summary>
        /// Top-level keywords open a block only when no block is open, so one appearing inside a
        /// block is treated as an ordinary statement. General keywords and names from PRIVATE open
        /// a block at any depth, and any other keyword opens nothing.
        /// </summary>
        private static void CheckBlockNesting(Statement statement, Stack<Statement> stack, ref bool inPrivate)
        {
            KeywordType type = CheckForKeyword(statement.Keyword);
            if ((type == KeywordType.TOPLEVEL && stack.Count() == 0) || type == KeywordType.GENERAL)
            {
                stack.Push(statement);
                if (Utilities.MatchKeyword(statement.Keyword, "PRIVATE"))
                    inPrivate = true;
            }
        }

        /// <summary>
        /// Tries the top-level names first, then the general names, then the names gathered from
        /// PRIVATE, and returns the first kind that matches through MatchKeyword. The lists are
        /// rebuilt on every call.
        /// </summary>
        private static KeywordType CheckForKeyword(string target)
        {
            List<string> toplevels = new List<string>();
            toplevels.Add("CHEM-REAC");
            toplevels.Add("COMP-DEF");
            toplevels.Add("GROUP-METHOD");
            toplevels.Add("IGNORE");
            toplevels.Add("INITIALIZE");
            toplevels.Add("MIXTURE-DATA");
            toplevels.Add("PRIVATE");
            toplevels.Add("PURE-COMP-DA");
            toplevels.Add("QUALITY");
            toplevels.Add("SOURCE");
            toplevels.Add("SYSTEM");
            toplevels.Add("THERMODYNAMI");

            List<string> generals = new List<string>() {
                "BINARY-PARAM", "CID", "ENTHALPY", "ENTROPY", "FUNCTION", "G-INTERACTIO", "G-PARAMETER", "KEY", "LLEQ",
                "METHOD", "MIXCALC", "PARAMETERS", "PROPERTIES", "PURE", "TABLE", "VLEQ",
                "!CONVERSION", "!EQUIL", "!KINETIC", "!RATE", "!STATE"
            };

            foreach (string x in toplevels)
            {
                if (Utilities.MatchKeyword(target, x))
                    return KeywordType.TOPLEVEL;
            }

            foreach (string x in generals)
            {
                if (Utilities.MatchKeyword(target, x))
                    return KeywordType.GENERAL;
            }

            foreach (string x in privateBlocks)
            {
                if (Utilities.MatchKeyword(target, x))
                   return KeywordType.GENERAL;
            }

            return KeywordType.NONE;
        }

        /// <summary>
        /// Compares an END statement with the block it closes and only warns on a mismatch. The
        /// begin tokens are placed after the END token so positions line up: for COMP-DEF WATER
        /// closed by END COMP-DEF WATER, both lists read END, COMP-DEF, WATER. The keyword after
        /// END goes through MatchKeyword and later tokens must be exactly equal. An END with fewer
        /// tokens checks only the ones it has, so a bare END always passes.
        /// </summary>
        private static void ValidateEnd(Statement beginStatement, Statement endStatement)
        {
            string beginText = string.Format("'{0}' (line {1})", beginStatement.Text, beginStatement.Line);
            string endText = string.Format("'{0}' (line {1})", endStatement.Text, endStatement.Line);

            List<Token> joinedTokens = new List<Token>();
            joinedTokens.Add(endStatement.Tokens[0]);
            joinedTokens.AddRange(beginStatement.Tokens);

            List<Token> endTokens = new List<Token>(endStatement.Tokens);

            int joinedCount = joinedTokens.Count;
            int endCount = endTokens.Count;

            // END statement with too many tokens
            if (endCount > joinedCount)
            {
                Utilities.PrintLine("*** Warning - END statement {0} does not match {1}", endText, beginText);
                return;
            }

            // END has at least one token	
            if (endCount > 1)
            {
                // first one, usually not present
                if (!Utilities.MatchKeyword(joinedTokens[1].Text, endTokens[1].Text))
                {
                    Utilities.PrintLine("*** Warning - END statement {0} does not match {1}", endText, beginText);
                    return;
                }
            }

            for (int i = 2; i < endCount; i++)
            {
                if (joinedTokens[i].Text != endTokens[i].Text)
                {
                    Utilities.PrintLine("*** Warning - END statement {0} does not match {1}", endText, beginText);
                    return;
                }
            }
        }

        /// <summary>
        /// Searches the whole file. entireFile is set by ParseInputFile, so calling this before
        /// parsing fails with a null reference.
        /// </summary>
        static internal Section FindSection(string keyword)
        {
            return entireFile.FindSection(keyword);
        }

        static internal Statement FindStatement(string keyword)
        {
            return entireFile.FindStatement(keyword);
        }
    }
}
