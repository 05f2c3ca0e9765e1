using System;
using System.Collections.Generic;

namespace Melnovo.Connect.Sdk.Authentication.Legacy.Events
{
	/// <summary>
	/// EventArgs used for GetUserSettings event
	/// </summary>
	public class GetSettingsEventArgs : EventArgs
	{
		public GetSettingsEventArgs(Dictionary<string, string> settings)
		{
			// The dictionary is stored as given, not copied, so later changes by the caller show
			// through.
			Settings = settings;
		}

		/// <summary>
		/// List of setting values
		/// </summary>
		public Dictionary<string, string> Settings { get; private set; }
	}
}
