using System;
using System.Diagnostics;

namespace TDMBelbeno
{
	/// <summary>Entries for the system event log, under the source given.</summary>
	public static class SysEventLog
	{
		/// <summary>Writes message as an entry of the given type ("error", "warning", else information).</summary>
		public static void WriteEntry(string message, string source, int eventId, string type)
		{
			EventLogEntryType entryType = type.Equals("error", StringComparison.OrdinalIgnoreCase) ? EventLogEntryType.Error
				: type.Equals("warning", StringComparison.OrdinalIgnoreCase) ? EventLogEntryType.Warning : EventLogEntryType.Information;
			EventLog.WriteEntry(source, message, entryType, eventId);
		}
	}
}
