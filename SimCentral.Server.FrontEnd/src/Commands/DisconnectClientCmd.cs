/*
 * Runs when a client disconnects. It closes the session's simulation manager and, only if that
 * reports a close, disconnects the session from the library manager.
 */
using SimCentral.Server.LibraryManagement.Managers;
using SimCentral.Server.Shared;
using Ixvoto.Utilities.DependencyContainer;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.SimulationBuilding.Managers;

namespace SimCentral.Server.FrontEnd.Commands
{
	// DisconnectClientCmd is executed only when client disconnects
	public class DisconnectClientCmd : Command
	{
		public DisconnectClientCmd(SessionDetail sessionDetail) 
			: base(sessionDetail)
		{
		}

		/// <summary>
		/// Skips the base license checkout, so a disconnect never fails with a license error.
		/// </summary>
		protected override void CheckOutBaseLicense()
		{
		}

		protected override void ExecuteTask(out IResponse response)
		{
			// Removes tracking first; monId becomes -1, so later Untrack calls return early.
			Untrack();
			bool simulationClosed = ServiceProvider.GetService<ISimulationManager>(ServiceProvider.Instance).CloseSimulationManager(SessionDetail.SessionId);
			if(simulationClosed)
			{
				LibManager.DisconnectClient(SessionDetail.SessionId);
			}
			// Gives no response; a completed command then formats its Result as empty.
			response = null;
		}
	}
}
