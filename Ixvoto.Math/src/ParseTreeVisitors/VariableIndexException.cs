/*
 * Exception pairing a message with the name of the variable it concerns, read back through
 * VariableName, in the same shape as MissingVariableException.
 */
using System;

namespace Ixvoto.Math.ParseTreeVisitors
{
    public class VariableIndexException : Exception
    {
        private readonly string variableName;
        public VariableIndexException(string missingVariableName, string msg) : base(msg)
        {
            variableName = missingVariableName;
        }

        public string VariableName
        {
            get { return this.variableName; }
        }
    }
}
