using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using Ixvoto.Utilities;
using Ixvoto.Utilities.IBrowse;
using static Ixvoto.Utilities.Logging.LogUtilities;
using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities.View;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.IUIServices;

namespace SimCentral.Client.Shared.Behaviors
{
	/// <summary>
	/// Infrastructure Service that manages opening (after a delay) and closing (also after a delay) of
	/// a popup that "peeks" at an object to show key attributes.
	/// </summary>
	[Export(typeof(IMiniPropertyInspectorService))]
	[PartCreationPolicy(CreationPolicy.Shared)]
	public sealed class MiniPropertyInspectorService : IMiniPropertyInspectorService, IPopupInspectorService
	{
		/// <summary>
		/// Service for the hover popup. One shared instance serves every target, so only one popup
		/// is open at a time. Targets are held only through weak references, so the service never
		/// keeps a removed element alive.
		/// </summary>
		private readonly IMonitoringService monitoringService;
		private DispatcherTimer openPopupTimer;
		private DispatcherTimer hidePopupTimer;
		private readonly Window rootWindow;
		/// <summary>
		/// Delay in milliseconds used by both the open timer and the hide timer, so the popup
		/// appears 0.9 s after hovering and disappears 0.9 s after leaving.
		/// </summary>
		private const int DefaultShowHideDuration = 900;
		private readonly Lazy<IMiniPropertyInspectorView> miniPropertiesControl;
		/// <summary>
		/// The element the popup is shown for. When it is collected, the getter clears this field
		/// and returns null.
		/// </summary>
		private WeakReference activeTarget;
		/// <summary>
		/// A target that arrived while the popup was open for another element. It waits here until
		/// the popup closes, and ReopenPopup then promotes it to ActiveTarget.
		/// </summary>
		private WeakReference currentTarget;

		[ImportingConstructor]
		public MiniPropertyInspectorService(IMonitoringService monitoringService, Lazy<IMiniPropertyInspectorView> miniPropertiesControl, Window rootWindow)
		{
			monitoringService.ThrowIfNullArgument(nameof(monitoringService));
			miniPropertiesControl.ThrowIfNullArgument(nameof(miniPropertiesControl));
			rootWindow.ThrowIfNullArgument(nameof(rootWindow));

			this.monitoringService = monitoringService;
			this.miniPropertiesControl = miniPropertiesControl;
			this.rootWindow = rootWindow;
		}
		#region Properties

		/// <summary>
		/// An instance of MiniPropertiesControl.
		/// </summary>
		/// <remarks>
		/// Read-only shortcut for this.miniPropertiesControl.Value.
		/// </remarks>
		private IMiniPropertyInspectorView MiniPropertiesControl
		{
			get { return miniPropertiesControl.Value; }
		}

		/// <summary>
		/// A boolean flag that indicates whether the mini-property inspector popup was opened 
		/// with the right-click of the mouse.
		/// </summary>
		public bool IsPopupOpenWithClick { get; set; }

		/// <summary>
		/// The framework element serving as the anchor for the popup.
		/// </summary>
		/// <remarks>
		/// Don't confuse with PlacementTarget which matches in value but has nothing to do with,
		/// the strong reference to the same framework element.
		/// </remarks>
		private FrameworkElement ActiveTarget
		{
			get
			{
				if (activeTarget != null)
				{
					// A collected target reads as null, and the weak reference is dropped so later
					// reads skip the cast.
					var target = (FrameworkElement)activeTarget.Target;
					if (target != null)
					{
						return target;
					}
					else
					{
						activeTarget = null;
					}
				}
				return null;
			}

			set
			{
				if (value == null)
				{
					activeTarget = null;
				}
				else if (activeTarget == null)
				{
					activeTarget = new WeakReference(value);
				}
				else
				{
					// Reuses the existing weak reference and only swaps its Target, rather than
					// allocating a new one.
					activeTarget.Target = value;
				}
			}
		}

		/// <summary>
		/// The framework element current to be the target of the popup.
		/// </summary>
		private FrameworkElement CurrentTarget
		{
			get
			{
				if (currentTarget != null)
				{
					var target = (FrameworkElement)currentTarget.Target;
					if (target != null)
					{
						return target;
					}
					else
					{
						currentTarget = null;
					}
				}
				return null;
			}

			set
			{
				if (value == null)
				{
					currentTarget = null;
				}
				else if (currentTarget == null)
				{
					currentTarget = new WeakReference(value);
				}
				else
				{
					currentTarget.Target = value;
				}
			}
		}

		/// <summary>
		/// Raise when the popup is opened. Ensures the OpenPopupTimer is stopped.
		/// </summary>
		private void OnPopupOpened(object sender, EventArgs e)
		{
			StopOpenPopupTimer();
			// An Opened event can arrive after the anchor has changed or after the main window
			// lost activation. Closing here keeps the popup from showing against a stale anchor or
			// over another application.
			if ((MiniPropertiesControl.IsOpen && !Equals(MiniPropertiesControl.PlacementTarget, ActiveTarget))
				|| !rootWindow.IsActive)
			{
				MiniPropertiesControl.IsOpen = false;
			}
		}

		/// <summary>
		/// Raised when the popup is closed. While there may still be timers associated, these should
		/// be closed. This is a final clean-up of the closing of the popup.
		/// </summary>
		private void OnPopupClosed(object sender, EventArgs e)
		{
			// The monitoring subscription is keyed by ActiveTarget, so this cleanup must run
			// before ActiveTarget is cleared below.
			if (ActiveTarget is not null)
			{
				UnregisterToolTipEvents();
				DeleteSubscription(ActiveTarget);
			}

			// Mirrors the handler added in HidePopup. Removing it here stops mouse moves from
			// starting hide timers for a closed popup.
			rootWindow.PreviewMouseMove -= OnRootWindowMouseMove;
			MiniPropertiesControl.CloseButtonVisibility = Visibility.Collapsed;
			StopHidePopupTimer();
			MiniPropertiesControl.CleanUp();
			ActiveTarget = null;
			// Runs last, after ActiveTarget has been cleared, so that a pending CurrentTarget can
			// take over as the new ActiveTarget.
			ReopenPopup();
		}

		/// <summary>
		/// Reopens the popup if there is a new target icon specification.
		/// </summary>
		private void ReopenPopup()
		{
			var miniPiView = MiniPropertiesControl as DependencyObject;
			AssertUtilities.IsNotNull(miniPiView);
			// Background priority lets the close finish, including the Closed handlers, before the
			// new target's popup is opened.
			miniPiView.Dispatcher.BeginInvoke(new Action(() =>
			{
				if (CurrentTarget is not null)
				{
					ActiveTarget = CurrentTarget;
					CurrentTarget = null;
					// Subscribes before ShowPopup so live values are monitored as soon as the
					// popup appears. DeleteSubscription undoes this when the popup closes.
					RegisterModelForIBrowse(MiniPropertyInspectorManager.GetTarget(ActiveTarget));
					// Show the new popup.
					ShowPopup(ActiveTarget);
				}
			}), DispatcherPriority.Background);
		}

		/// <summary>
		/// Raised when the mouse enters into the popup.
		/// </summary>
		private void OnPopupMouseEnter(object sender, MouseEventArgs e)
		{
			if (hidePopupTimer != null)
			{
				// The popup shouldn't be disappearing. Cancel any timer or action associated with it
				// and leave as is.
				hidePopupTimer.Stop();
				hidePopupTimer = null;

				// HidePopup leaves the popup up when the mouse is over it and instead arms the
				// root-window move watcher that decides later closing.
				HidePopup();
			}
		}

		/// <summary>
		/// Called when the popup if the timer to hide should proceed to closing it.
		/// </summary>
		private void OnPopupMouseLeave()
		{
			// Starts hiding only when the mouse has left both the popup and its anchor and no
			// other target is waiting. A waiting target is handled by its own hide timer in
			// UpdateTarget.
			if (ActiveTarget is not null && !ActiveTarget.IsMouseOver && CurrentTarget is null)
			{
				StartHidePopupTimer();
			}
		}

		private void OnChildToolTipOpening(object sender, ToolTipEventArgs e)
		{
			var child = sender as FrameworkElement;
			AssertUtilities.IsNotNull(child);
			// This handler is attached per tooltip showing and detached in OnChildToolTipClosing,
			// so each opening adds exactly one closing handler.
			child.ToolTipClosing += OnChildToolTipClosing;

			if (openPopupTimer != null)
			{
				//Disable the timer to open popup, since popup wont open until tooltip disappears.
				openPopupTimer.IsEnabled = false;
			}
		}

		private void OnChildToolTipClosing(object sender, ToolTipEventArgs e)
		{
			var child = sender as FrameworkElement;
			AssertUtilities.IsNotNull(child);
			child.ToolTipClosing -= OnChildToolTipClosing;

			if (openPopupTimer != null)
			{
				//Enable the timer to open popup again, as the tooltip has disappeared now.
				openPopupTimer.IsEnabled = true;
			}
		}

		private void OnRootWindowMouseMove(object sender, MouseEventArgs e)
		{
			// The bounds run from the popup's origin to its width and height. A move
			// outside that rectangle counts as leaving the popup.
			if (!IsMouseInBounds(e))
			{
				OnPopupMouseLeave();
			}
		}

		/// <summary>
		/// Registers events on the popup.
		/// </summary>
		private void RegisterPopupEvents()
		{
			MiniPropertiesControl.Opened += OnPopupOpened;
			MiniPropertiesControl.Closed += OnPopupClosed;
			MiniPropertiesControl.MouseEnter += OnPopupMouseEnter;
		}

		/// <summary>
		/// Unregisters events on the popup.
		/// </summary>
		public void UnregisterPopupEvents()
		{
			MiniPropertiesControl.Opened -= OnPopupOpened;
			MiniPropertiesControl.Closed -= OnPopupClosed;
			MiniPropertiesControl.MouseEnter -= OnPopupMouseEnter;
		}

		/// <summary>
		/// Registers events on the children of topic components.
		/// </summary>
		public void RegisterToolTipEvents()
		{
			// ActiveTarget must be non-null here. Every caller sets or checks it first.
			foreach (var control in ActiveTarget.FindVisualChildren<FrameworkElement>())
			{
				control.ToolTipOpening += OnChildToolTipOpening;
			}
		}

		/// <summary>
		/// Unregisters events on the children of topic components.
		/// </summary>
		public void UnregisterToolTipEvents()
		{
			foreach (var control in ActiveTarget.FindVisualChildren<FrameworkElement>())
			{
				control.ToolTipOpening -= OnChildToolTipOpening;
			}
		}

		/// <summary>
		/// Get the Model and Register it in iBrowse and also Register a callback for the mode of popup closed.
		/// If the viewmodel not a IModel, avoid this process.
		/// </summary>
		/// <param name="simObject">Target of ValueSetDisplay</param>
		private void RegisterModelForIBrowse(object simObject)
		{
			IModel model = simObject as IModel;
			SetSubscription(model);
		}

		/// <summary>
		/// Get the attribute to be setup for monitoring
		/// </summary>
		/// <param name="model">viewmodel which is IModel</param>
		public void SetSubscription(IModel model)
		{
			// Resolve is called on the model, which may be null when the object is not an IModel.
			// Only a non-null result is monitored.
			model = model.Resolve();
			if (model != null)
			{
				monitoringService.SetupMonitorForModel(model, IBrowseMonitors.MiniPropertyInspector, true);
				// PopupClosedCount acts as a 0/1 flag and never exceeds 1 here. DeleteSubscription
				// unsubscribes only when it is 1, so a second delete is a no-op.
				if (model.PopupClosedCount == 0)
				{
					model.PopupClosedCount += 1;
				}
			}
		}

        /// <summary>
        /// Delete the iBrowse subscription created in the RegisterModelForIBrowse
        /// </summary>
        /// <param name="target">target FrameworkElement</param>
		public void DeleteSubscription(DependencyObject target)
		{
			IModel model = MiniPropertyInspectorManager.GetTarget(target) as IModel;
			if (model != null)
			{
				model = model.Resolve();
				// Returns early when the count is already zero, which keeps an unsubscribe from
				// running without a matching setup.
				if (model.PopupClosedCount == 0)
				{
					return;
				}
				model.PopupClosedCount -= 1;
				monitoringService.UnsubscribeIBrowse(model, IBrowseMonitors.MiniPropertyInspector);
			}
		}

		/// <summary>
		/// Starts or restarts the timer to hide the popup.
		/// </summary>
		private void StartHidePopupTimer()
		{
			// Does nothing when a hide timer is already running, so repeated leave events do not
			// push the close back.
			if (MiniPropertiesControl.IsOpen && hidePopupTimer == null)
			{
				hidePopupTimer = CreateDispatcherTimer();
				// The tick is not one-shot. ClosePopup stops this timer through StopTimers, so it
				// fires only once as long as a target exists.
				hidePopupTimer.Tick += delegate(object _, EventArgs _) { if (ActiveTarget is not null) { ClosePopup(); } };
				hidePopupTimer.Start();
			}
		}

		/// <summary>
		/// Stops the timer to hide the popup.
		/// </summary>
		private void StopHidePopupTimer()
		{
			if (hidePopupTimer != null)
			{
				hidePopupTimer.Stop();
				hidePopupTimer = null;
			}
		}

		/// <summary>
		/// Starts or restarts the timer to open the popup.
		/// </summary>
		private void StartOpenPopupTimer()
		{
				// Stops any existing open timer before replacing it.
				StopOpenPopupTimer();
				openPopupTimer = CreateDispatcherTimer();
				openPopupTimer.Tick += delegate(object _, EventArgs _)
				{
					if (ActiveTarget is not null)
					{
						// for iBrowse Monitoring
						object model = MiniPropertyInspectorManager.GetTarget(ActiveTarget);
						// The open is skipped when the anchor has no model attached. The timer
						// then keeps ticking until it is stopped elsewhere.
						if (model != null)
						{
							RegisterModelForIBrowse(model);
							ShowPopup(ActiveTarget);
						}
					}
				};
				openPopupTimer.Start();
		}

		/// <summary>
		/// Stops any timer to open the popup.
		/// </summary>
		private void StopOpenPopupTimer()
		{
			if (openPopupTimer != null)
			{
				openPopupTimer.Stop();
				openPopupTimer = null;
			}
		}

		/// <summary>
		/// Stops all running timers.
		/// </summary>
		private void StopTimers()
		{
			StopOpenPopupTimer();
			StopHidePopupTimer();
		}

		/// <summary>
		/// Cancels a pending open when the popup is not shown. It returns true only when a timer
		/// was actually cancelled, and callers use that to undo the tooltip hooks added by
		/// OpenPopup.
		/// </summary>
		private bool ValidateOpenPopupTimer()
		{
			if (!MiniPropertiesControl.IsOpen && openPopupTimer != null)
			{
				openPopupTimer.Stop();
				openPopupTimer = null;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Shows the popup for the active target. 
		/// </summary>
		/// <remarks>
		/// Requires ActiveTarget to exist.
		/// </remarks>
		private void ShowPopup(UIElement target)
		{
			ShowPopup(target, MiniPropertyInspectorManager.GetPlacement(target), MiniPropertyInspectorManager.GetTarget(target));
		}

		/// <summary>
		/// Shows the popup for the specified model object. Includes preloading the data context.
		/// </summary>
		private void ShowPopup(UIElement target, PlacementMode placement, object model)
		{
			DiagClientCmdLogging.LogInfo("DiagClientCmdLogging - Command started");
			// Removes the handlers before deferring, so the re-registration in the deferred step
			// never leaves duplicate handlers when ShowPopup runs twice.
			UnregisterPopupEvents();
			var miniPi = MiniPropertiesControl as UIElement;
			AssertUtilities.IsNotNull(miniPi);
			// Need to execute the initialize against the UI thread.
		    miniPi.Dispatcher.BeginInvoke(
		        new Action<UIElement>(delegate(UIElement _)
		        {
		            ShowPopup(target, placement, model, miniPi);
		        }),
		        DispatcherPriority.Input, target);
		}

		private void ShowPopup(UIElement target, PlacementMode placement, object model, UIElement miniPi)
		{
			if (MiniPropertiesControl.InitializeDataContext(model))
			{
				// Data context initialized, show the control.
				MiniPropertiesControl.PlacementTarget = target;
				MiniPropertiesControl.Placement = placement;
				RegisterPopupEvents();
				// Activates the main window first, because OnPopupOpened closes the popup again
				// when the root window is inactive.
				if (!rootWindow.IsActive)
				{
					rootWindow.Activate();
				}
				MiniPropertiesControl.IsOpen = true;
				FocusManager.SetIsFocusScope(miniPi, true);
				// This line is important to get keyboard interaction into the popup.
				miniPi.Focus();
			}
			else
			{
				// Corner case where there is no longer an object at the hover location (e.g.
				// because it is too close to the back of another object with a higher z-index).
				ValidateOpenPopupTimer();
			}
		}

		/// <summary>
		/// Hides the popup; may abort the closing if the mouse is still inside the popup.
		/// </summary>
		/// <remarks>
		/// Don't rename OnPopupMouseLeave to something that ends on Closed as the .NET framework will
		/// automatically strip off the trailing Closed term.
		/// </remarks>
		private void HidePopup()
		{
			// If the mouse is inside the popup, just leave it up and stop this method. However, also
			// register the preview move event so if the mouse leaves the root window, to close the popup.
			if (MiniPropertiesControl.IsMouseOver && Equals(MiniPropertiesControl.PlacementTarget, ActiveTarget))
			{
				// Removing the handler before adding it keeps exactly one subscription however
				// many times this runs.
				rootWindow.PreviewMouseMove -= OnRootWindowMouseMove;
				rootWindow.PreviewMouseMove += OnRootWindowMouseMove;
			}
			else
			{
				MiniPropertiesControl.IsOpen = false;
				MiniPropertiesControl.PlacementTarget = null;
			}
		}

		private bool IsMouseInBounds(MouseEventArgs e)
		{
			var bounds = new Rect(0, 0, MiniPropertiesControl.ActualWidth, MiniPropertiesControl.ActualHeight);
			// Compares the position relative to the popup against a rectangle of the popup's size.
			return bounds.Contains(e.GetPosition(MiniPropertiesControl as UIElement));
		}

		/// <summary>
		/// This method was introduced to resolve the Fortify issue - Non-Functional Field Initialize.
		/// Creates a Dispatccher Object for the Timer. This code was initially defined in the
		/// StartOpenPopupTimer & StartHidePopupTimer separately.
		/// </summary>
		/// <returns>DispatcherTimer</returns>
		private static DispatcherTimer CreateDispatcherTimer()
		{
			return new DispatcherTimer(DispatcherPriority.Normal)
			{
				Interval = TimeSpan.FromMilliseconds(DefaultShowHideDuration),
			};
		}
		#endregion

		#region IPopupInspectorService

		/// <summary>
		/// See IInspectorService.
		/// </summary>
		private void OpenPopup()
		{
			// A hover while the popup is already open only cancels a pending hide. It does not
			// restart the open delay.
			if (!MiniPropertiesControl.IsOpen)
			{
				RegisterToolTipEvents();
				StartOpenPopupTimer();
			}
			else
			{
				StopHidePopupTimer();
			}
		}

		/// <summary>
		/// See IInspectorService.
		/// </summary>
		public void ClosePopup()
		{
			// Tooltip hooks are removed here only when an open was still pending. Once the popup
			// has opened, OnPopupClosed removes them instead.
			if (ValidateOpenPopupTimer())
			{
				UnregisterToolTipEvents();
			}
			MiniPropertiesControl.IsOpen = false;
			MiniPropertiesControl.PlacementTarget = null;
			StopTimers();
		}

		/// <summary>
		/// See IInspectorService.
		/// </summary>
		public void UpdateTarget(object sender)
		{
			// A sender that is not a FrameworkElement becomes null here, which on the else branch
			// clears ActiveTarget.
			var target = sender as FrameworkElement;

			// Regardless of what the update does, always removes any current target specification.
			CurrentTarget = null;

			// If this target differs than the ActivePopup Target, don't update the popup. Instead,
			// just set the current target.
			if (MiniPropertiesControl.IsOpen && ActiveTarget is not null && !Equals(ActiveTarget, target))
			{
				// Set the new target, which will now become ActiveTarget when the popup is closed.
				CurrentTarget = target;
				// The open popup is hidden so the queued target can be shown through OnPopupClosed
				// and ReopenPopup.
				StartHidePopupTimer();
			}
			else
			{
				// Calling this method will abort the closing if the mouse is still inside the
				// popup.
				ActiveTarget = target;

				// Open the popup.
				OpenPopup();
			}
		}

		/// <summary>
		/// See IInspectorService.
		/// </summary>
		public void ResetTarget()
		{
			// If current target has been specified, then the resulting mini-PI will already be open
			// because this method is called after the mouse has moved away from the on-object
			// symbol.
			if (CurrentTarget is not null)
			{
				CurrentTarget = null;
			}
			else if (ValidateOpenPopupTimer())
			{
				// Unregister the events for the old target.
				UnregisterToolTipEvents();
				// If the mouse moved off the target while the popup timer was waiting, then stop the
				// timer.
				ClosePopup();
			}
			else
			{
				StartHidePopupTimer();
			}
		}

		/// <summary>
		/// See IInspectorService.
		/// </summary>
		public void ValidatePopup()
		{
			// && binds tighter than ||, so this returns when the popup is open or when an open
			// timer exists but is paused by a tooltip.
			if (MiniPropertiesControl.IsOpen || openPopupTimer != null && !openPopupTimer.IsEnabled)
			{
				// This method is started on mouse hover over the entire 3D drag, even when
				// initialization is still occurring. This below outcome is common as the "Setting
				// Properties" popup shows time to time. In this case, don't call for validation as
				// otherwise, will be trucated.
				return;
			}
			else if (ValidateOpenPopupTimer())
			{
				// Corner case where ResetTarget and then RootWindow_OnMouseLeave occur, shutting 
				// down the timer, and then mouse hovers the object again.
				StartOpenPopupTimer();
			}
		}

		/// <summary>
		/// See IInspectorService.
		/// </summary>
		public void ClosePopup(object sender)
		{
			// Equals tolerates a null ActiveTarget or CurrentTarget, which is what a collected
			// weak reference reads as.
			if (Equals(sender, ActiveTarget))
			{
				ClosePopup();
			}
			else if (Equals(sender, CurrentTarget))
			{
				// Corner case where the removed target is still in the stack when the opened popup
				// is closed. In this case, when the ReopenPopup method is called, the now closed
				// target will not be retrieved.
				CurrentTarget = null;
			}
		}

		#endregion
	}
}
