/*
 * Exception that carries, alongside its message, the name of the variable whose absence caused it,
 * read back through VariableName.
 */
using System;

namespace Ixvoto.Math.ParseTreeVisitors
{
	public class MissingVariableException : System.Exception
	{
		private readonly string variableName;

		public MissingVariableException(string missingVariableName, string msg) : base(msg)
		{
			this.variableName = missingVariableName;
		}
		public string VariableName
		{
			get { return this.variableName; }
		}
	}
}
