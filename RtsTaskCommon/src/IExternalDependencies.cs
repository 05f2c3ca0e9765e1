/*
 * Declares the outside operations the task code relies on: creating and killing OS processes,
 * opening channels and building service clients on them, formatting the current time, and waiting
 * between loop iterations.
 */
using Microsoft.Win32;
using static Simcentralrts.RtsScriptHostSvc;
using static Simcentralrts.RtsServerSvc;
using static Simcentralrts.RtsWebUISvc;
using SimCentral.Rts.Shared.Settings;
using System;
using System.Diagnostics;
using System.Threading;

namespace RtsTaskCommon
{
	public interface IExternalDependencies
	{
		IOsProcess CreateProcess(string fullPath, string arguments, ProcessWindowStyle windowStyle, Action<int> onExit);
		bool KillProcessById(int processId);
		IOsChannel CreateChannel(string target);
		/// <summary>
		/// Each client factory takes a context and a channel, such as one from CreateChannel.
		/// </summary>
		RtsScriptHostSvcClient CreateRtsScriptHostSvcClient(CommonContext ctx, IOsChannel channel);
		RtsServerSvcClient CreateRtsServerSvcClient(CommonContext ctx, IOsChannel channel);
		RtsWebUISvcClient CreateRtsWebUISvcClient(CommonContext ctx, IOsChannel channel);
		string CreateDateTimeNowString();
		void NextIteration(InternalSettingsService internalSettingsService, CancellationToken cancellationToken);
	}
}
