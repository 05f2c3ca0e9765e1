/*
 * Represents a span of statements by inclusive start and end indices into the shared
 * InputFile.Content list, without copying them. FindSection, FindStatement and FindStatements
 * search only that span by keyword. FindSection uses the matching statement's EndIndex to build a
 * nested span. The type also enumerates InputFile.Content with its own cursor, which starts at
 * first.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace PPDXImport
{
    internal class Section : IEnumerator<Statement>
    {
        private int first;
        private int last;
        private int iterator;

        internal Section(int first, int last)
        {
            this.first = first;
            this.last = last;
            this.iterator = first;
        }

        /// <summary>
        /// Returns null when nothing in the span matches or when the match has a negative EndIndex,
        /// meaning it opens no nested section.
        /// </summary>
        internal Section FindSection(string keyword)
        {
            int firstToken = -1;
            int lastToken = -1;

            int iToken;
            for (iToken = this.first; iToken <= this.last; ++iToken)
            {
                if (Utilities.MatchKeyword(InputFile.Content[iToken].Keyword, keyword))
                {
                    firstToken = iToken;
                    break;
                }
            }

            if (firstToken < 0)
            {
                return null;
            }

            // After the break, iToken still holds the index of the match.
            lastToken = InputFile.Content[iToken].EndIndex;
            if (lastToken < 0)
            {
                return null;
            }

            return new Section(firstToken, lastToken);
        }

        internal Statement FirstStatement()
        {
            return InputFile.Content[this.first];
        }

        /// <summary>
        /// Returns only the first match, so repeated keywords need FindStatements.
        /// </summary>
        internal Statement FindStatement(string keyword) 
        {
            for (int i = first; i <= last; i++)
            {
                if (Utilities.MatchKeyword(InputFile.Content[i].Keyword, keyword))
                {
                    return InputFile.Content[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null instead of an empty list when nothing matches, so callers must check for
        /// null.
        /// </summary>
        internal List<Statement> FindStatements (string keyword)
        {
            var duplicateStatements = new List<Statement>();

            for (int i = first; i <= this.last; i ++)
            {
                if (Utilities.MatchKeyword(InputFile.Content[i].Keyword, keyword))
                { 
                    duplicateStatements.Add(InputFile.Content[i]);
                }
            }
            if (duplicateStatements.Count > 0)
            {
                return duplicateStatements;
            }
            return null;
        }


        #region IEnumerator<Statement> interface
        public IEnumerator<Statement> GetEnumerator()
        {
            return this;
        }

        public void Reset()
        {
            this.iterator = this.first;
        }

        public bool MoveNext()
        {
            return ++this.iterator < this.last;
        }

        public Statement Current { get { return InputFile.Content[this.iterator]; } }
        #endregion

        #region IEnumerator.Current
        object IEnumerator.Current { get { return InputFile.Content[this.iterator]; } }
        #endregion

        #region IDisposable
        public void Dispose()
        {
        }
        #endregion
    }
}
