/*
 * Event data for an error about an external equation set type: the sim object name, its Severity
 * and the message, all fixed at construction.
 */
namespace SimCentral.Server.LibraryManagement.Interfaces
{
	using System;

	using SimSci.SimCentral.Interfaces;

	public class ExternalEquationSetTypeErrorArgs : EventArgs
	{
		public ExternalEquationSetTypeErrorArgs(string simObjName, Severity severity, string message)
		{
			this.SimObjName = simObjName;
			this.Severity = severity;
			this.Message = message;
		}

		public string SimObjName { get; }

		public Severity Severity { get; }

		public string Message { get; }
	}
}
