/*
 * Sets the application's mouse override cursor from client state. UpdateCursor chooses busy or
 * free from the message queue length, the simulation mode, the dynamics mode and a keepBusy flag.
 * SetMouseCursor applies the cursor on the dispatcher thread and raises OnMouseCursorChanged.
 * Views can force the busy cursor with the three-argument SetMouseCursor, and
 * ClearBusyCursorForContentPane releases it at background priority.
 */
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using System.Windows.Threading;
using Ixvoto.Utilities.Logging;
using Infragistics.Windows.DockManager;

namespace SimCentral.Client.Shared.Helpers
{
	[Export]
	[PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.Shared)]
	public class CursorHelper
	{
		private readonly IClientDataModel clientDataModel;

		public event EventHandler OnMouseCursorChanged;

		[ImportingConstructor]
		public CursorHelper(IClientDataModel clientDataModel)
		{
			this.clientDataModel = clientDataModel;
		}
		/// <summary>
		/// This is the last requested cursor, recorded before the dispatcher applies it;
		/// SetMouseCursor ignores any request equal to it.
		/// </summary>
		public Cursor CurrentCursor { get; private set; }

		/// <summary>
		/// Holds the busy cursor even when the queue is empty, until ClearBusyCursorForContentPane
		/// runs or a three-argument SetMouseCursor call passes false.
		/// </summary>
		private bool keepBusy;

		protected virtual int MsgQueueLen => clientDataModel.ClientDataAccess.MsgQueueLen;
		protected virtual CommonConstants.SimulationMode SimulationMode => clientDataModel.SimulationMode;

	    /// <summary>
	    /// Busy when keepBusy is set, or when messages are queued and either the mode is not
	    /// dynamic or an active simulation is not shut down. For example, a queue length of 3 in
	    /// dynamic mode with dynamics shut down gives the free cursor unless keepBusy is set.
	    /// </summary>
	    protected bool IsBusyCursorRequired =>
	        (MsgQueueLen > 0) &&
	        (
	            (SimulationMode != CommonConstants.SimulationMode.Dynamic)
	            || ((clientDataModel.ActiveSimulation != null) &&
	                (clientDataModel.ActiveSimulation.CurrentDynamicsMode != DynamicsMode.Shutdown))
	        ) || keepBusy;

	    public void UpdateCursor(Dispatcher dispatcher)
		{
			SetMouseOverrideCursor(dispatcher);
		}

		private void SetMouseOverrideCursor(Dispatcher dispatcher)
		{
			// AppStarting serves as the busy cursor; null removes the override.
			Cursor cursor = IsBusyCursorRequired ? Cursors.AppStarting : null;
			SetMouseOverrideCursor(dispatcher, cursor);
		}

		protected virtual void SetMouseOverrideCursor(Dispatcher dispatcher, Cursor newCursor)
		{
			SetMouseCursor(dispatcher, newCursor);
		}

		public void ClearBusyCursorForContentPane(Dispatcher dispatcher, ContentPane pane)
		{
			// Background priority lets pending work finish before the cursor is freed;
			// CurrentCursor is reset as well, so a later busy request is applied again.
			dispatcher.BeginInvoke((Action)(() => 
			{
				Mouse.OverrideCursor = null;
				CurrentCursor = null;
				if (pane != null)
				{
					pane.Visibility = System.Windows.Visibility.Visible;
					pane.Activate();
				}
				OnMouseCursorChanged?.Invoke(this, null);
				keepBusy = false;
			}), DispatcherPriority.Background);
		}

	    /// <summary>
	    /// SetMouseCursor
	    /// </summary>
		/// <remarks>For external View components to set cursor to busy or to ensure it remains busy</remarks>
		public void SetMouseCursor(Dispatcher dispatcher, Cursor newCursor, bool isBusy)
		{
			keepBusy = isBusy;
			SetMouseCursor(dispatcher, newCursor);
		}

		public void SetMouseCursor(Dispatcher dispatcher, Cursor newCursor)
		{
			if (CurrentCursor == newCursor)
			{
				return; // nothing to do here.
			}

			// The log labels AppStarting as Busy and every other value, including null, as Free.
			LogUtilities.LogDebug("currentCursor {0}, newCursor {1}", CurrentCursor != null ? CurrentCursor == Cursors.AppStarting ? "Busy" : "Free" : "Free", newCursor != null ? newCursor == Cursors.AppStarting ? "Busy" : "Free": "Free");
			CurrentCursor = newCursor;
			// On the UI thread the cursor is set at once and only the event is queued; from any
			// other thread both steps run through the dispatcher at Send priority.
			if (dispatcher.CheckAccess())
			{
				Mouse.OverrideCursor = newCursor;
				dispatcher.BeginInvoke((Action)(() =>
				{
					OnMouseCursorChanged?.Invoke(this, null);
				}), DispatcherPriority.Send);
			}
			else
			{
				dispatcher.BeginInvoke((Action)(() =>
				{
					Mouse.OverrideCursor = newCursor;
					OnMouseCursorChanged?.Invoke(this, null);
				}), DispatcherPriority.Send);
			}
		}
	}
}
