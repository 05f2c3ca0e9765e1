/*
 * Sets environment variables and confirms a named instance is running, returning an event name and
 * a process.
 */
using System;

namespace RtsTaskCommon
{
	public interface ISimCentralSupport
	{
		void SetEnvironmentVariable(string variable, string value, EnvironmentVariableTarget target);
		(string eventName, IOsProcess process) ConfirmApsIsRunning(string apsInstanceName);
	}
}
