using Ixvoto.Utilities;
using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities.View;
using System;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using static Ixvoto.Utilities.Logging.LogUtilities;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.IUIServices;

namespace SimCentral.Client.Shared.Behaviors
{
	/// <summary>
	/// Infrastructure Service that manages opening (after a delay) and closing (also after a delay) of
	/// a popup to show Object Properties.
	/// </summary>
	[ExcludeFromCodeCoverage]
	[Export(typeof(IObjectPropertiesService))]
	[PartCreationPolicy(CreationPolicy.Shared)]
	public class ObjectPropertiesService : IObjectPropertiesService, IPopupInspectorService
	{
		#region ImportingConstructor

		/// <summary>
		/// Service for the properties popup. It works like the hover inspector but has no live
		/// monitoring, and it can also open at the mouse point on demand.
		/// </summary>
		[ImportingConstructor]
		public ObjectPropertiesService(Lazy<IObjectPropertiesView> variablePropertiesControl, Window rootWindow)
		{
			variablePropertiesControl.ThrowIfNullArgument(nameof(variablePropertiesControl));
			rootWindow.ThrowIfNullArgument(nameof(rootWindow));

			this.variablePropertiesControl = variablePropertiesControl;
			this.rootWindow = rootWindow;
		}

		#endregion

		#region Variables

		private DispatcherTimer openPopupTimer;
		private DispatcherTimer hidePopupTimer;
		private readonly Window rootWindow;
		/// <summary>
		/// Delay in milliseconds for both timers, so the popup appears 0.9 s after hovering and
		/// disappears 0.9 s after leaving.
		/// </summary>
		private const int DefaultShowHideDuration = 900;
		private readonly Lazy<IObjectPropertiesView> variablePropertiesControl;
		private WeakReference activeTarget;
		private WeakReference currentTarget;

		#endregion

		#region Properties

		/// <summary>
		/// An instance of ObjectPropertiesControl.
		/// </summary>
		/// <remarks>
		/// Read-only shortcut for this.variablePropertiesControl.Value.
		/// </remarks>
		private IObjectPropertiesView VariablePropertiesControl
		{
			get { return variablePropertiesControl.Value; }
		}

		public bool IsPopupOpenWithClick { get; set; }

		public bool IsForceShowPopUp { get; set; }

		public void OpenPopupByVariableReference(IVariableReference variableReference)
		{
			// Only the variable or parameter with the exact ordinal name in the main flowsheet is
			// looked up. When none matches, null is passed to OpenPopupOnClick.
			if (variableReference?.ReferenceObject != null)
			{
				ISimObject variable;
				// Any ReferencesType other than "Variable" searches Parameters.
				if (variableReference.ReferencesType == "Variable")
					variable = variableReference.Sim.MainFlowsheet.Variables.FirstOrDefault(b => b.Name.Equals(variableReference.ReferenceObject.Name, StringComparison.Ordinal));
				else
					variable = variableReference.Sim.MainFlowsheet.Parameters.FirstOrDefault(b => b.Name.Equals(variableReference.ReferenceObject.Name, StringComparison.Ordinal));

				OpenPopupOnClick(variable);
			}
		}

		/// <summary>
		/// Gets/sets the ActiveTarget value.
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
					// A collected target reads as null, and the weak reference is dropped.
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
					activeTarget.Target = value;
				}
			}
		}

		/// <summary>
		/// Gets/sets the CurrentTarget value.
		/// The framework element current to be the target of the popup.
		/// </summary>
		private FrameworkElement CurrentTarget
		{
			get
			{
				if (currentTarget != null)
				{
					// A collected target reads as null, and the weak reference is dropped.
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

		#endregion

		#region Popup Events

		/// <summary>
		/// Raise when the popup is opened. Ensures the OpenPopupTimer is stopped.
		/// </summary>
		private void OnPopupOpened(object sender, EventArgs e)
		{
			StopOpenPopupTimer();
			// Closes a popup that opened against a stale anchor or while the main window is
			// inactive.
			if ((VariablePropertiesControl.IsOpen && !Equals(VariablePropertiesControl.PlacementTarget, ActiveTarget))
				|| !rootWindow.IsActive)
			{
				VariablePropertiesControl.IsOpen = false;
			}
		}

		/// <summary>
		/// Raised when the popup is closed. While there may still be timers associated, these should
		/// be closed. This is a final clean-up of the closing of the popup.
		/// </summary>
		private void OnPopupClosed(object sender, EventArgs e)
		{
			if (ActiveTarget is not null)
			{
				UnregisterToolTipEvents();
			}

			// Clears the click mode so the next hover opens without a close button and hides on
			// timers.
			rootWindow.PreviewMouseMove -= OnRootWindowMouseMove;
			this.IsPopupOpenWithClick = false;
			VariablePropertiesControl.CloseButtonVisibility = Visibility.Collapsed;
			StopHidePopupTimer();
			VariablePropertiesControl.CleanUp();
			ActiveTarget = null;
			ReopenPopup();
		}

		/// <summary>
		/// Reopens the popup if there is a new target icon specification.
		/// </summary>
		private void ReopenPopup()
		{
			// Background priority lets the close finish before the waiting target's popup is
			// opened.
			var ObjectPropertiesView = VariablePropertiesControl as DependencyObject;
			AssertUtilities.IsNotNull(ObjectPropertiesView);
			ObjectPropertiesView.Dispatcher.BeginInvoke(new Action(() =>
			{
				if (CurrentTarget is not null)
				{
					ActiveTarget = CurrentTarget;
					CurrentTarget = null;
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

				HidePopup();
			}
		}

		/// <summary>
		/// Called when the popup if the timer to hide should proceed to closing it.
		/// </summary>
		private void OnPopupMouseLeave()
		{
			// Starts hiding only when the mouse has left both the popup and its anchor and no
			// other target is waiting.
			if (ActiveTarget is not null && !ActiveTarget.IsMouseOver && CurrentTarget is null)
			{
				StartHidePopupTimer();
			}
		}

		private void OnChildToolTipOpening(object sender, ToolTipEventArgs e)
		{
			var child = sender as FrameworkElement;
			AssertUtilities.IsNotNull(child);
			// This handler is attached per tooltip showing and detached again when the tooltip
			// closes.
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
			VariablePropertiesControl.Opened += OnPopupOpened;
			VariablePropertiesControl.Closed += OnPopupClosed;
			VariablePropertiesControl.MouseEnter += OnPopupMouseEnter;
		}

		/// <summary>
		/// Unregisters events on the popup.
		/// </summary>
		public void UnregisterPopupEvents()
		{
			VariablePropertiesControl.Opened -= OnPopupOpened;
			VariablePropertiesControl.Closed -= OnPopupClosed;
			VariablePropertiesControl.MouseEnter -= OnPopupMouseEnter;
		}

		/// <summary>
		/// Registers events on the children of topic components.
		/// </summary>
		public void RegisterToolTipEvents()
		{
			// ActiveTarget must be non-null here.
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

		#endregion

		#region Popup

		/// <summary>
		/// Starts or restarts the timer to hide the popup.
		/// </summary>
		private void StartHidePopupTimer()
		{
			// Does nothing when a hide timer is already running, so repeated leave events do not
			// postpone the close.
			if (VariablePropertiesControl.IsOpen && hidePopupTimer == null)
			{
				hidePopupTimer = CrateDispatcherTimer();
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
				openPopupTimer = CrateDispatcherTimer();
				openPopupTimer.Tick += delegate(object _, EventArgs _)
				{
					if (ActiveTarget is not null && MiniPropertyInspectorManager.GetTarget(ActiveTarget) is not null)
					{
						ShowPopup(ActiveTarget);
					}
				};
				openPopupTimer.Start();
		}

		public void OpenPopupOnClick(object sender)
		{
			CurrentTarget = null;
			// A click anchors to the root window rather than to a hovered element, and it skips
			// the open delay. The popup is placed at the mouse point with a close button shown.
			ActiveTarget = rootWindow;
			if (ActiveTarget is not null)
			{
				IsPopupOpenWithClick = true;
				VariablePropertiesControl.CloseButtonVisibility = Visibility.Visible;
				ShowPopup(ActiveTarget, System.Windows.Controls.Primitives.PlacementMode.MousePoint, sender);
			}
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

		private bool ValidateOpenPopupTimer()
		{
			if (!VariablePropertiesControl.IsOpen && openPopupTimer != null)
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
			// Removes the handlers before deferring so that registration never adds duplicates.
			UnregisterPopupEvents();
			var objectProperties = VariablePropertiesControl as UIElement;
			AssertUtilities.IsNotNull(objectProperties);
			// Need to execute the initialize against the UI thread.
			objectProperties.Dispatcher.BeginInvoke(
				new Action<UIElement>(delegate(UIElement _)
				{
					ShowPopup(target, placement, model, objectProperties);
				}),
				DispatcherPriority.Input, target);
		}

		private void ShowPopup(UIElement target, PlacementMode placement, object model, UIElement objectProperties)
		{
			if (VariablePropertiesControl.InitializeDataContext(model))
			{
				// Data context initialized, show the control.
				VariablePropertiesControl.PlacementTarget = target;
				VariablePropertiesControl.Placement = placement;
				RegisterPopupEvents();
				// Activates the main window first, because OnPopupOpened closes the popup when the
				// window is inactive.
				if (!rootWindow.IsActive)
				{
					rootWindow.Activate();
				}
				VariablePropertiesControl.IsOpen = true;
				FocusManager.SetIsFocusScope(objectProperties, true);
				// This line is important to get keyboard interaction into the popup.
				objectProperties.Focus();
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
			if (VariablePropertiesControl.IsMouseOver && Equals(VariablePropertiesControl.PlacementTarget, ActiveTarget))
			{
				// Removing the handler before adding it keeps exactly one subscription.
				rootWindow.PreviewMouseMove -= OnRootWindowMouseMove;
				rootWindow.PreviewMouseMove += OnRootWindowMouseMove;
			}
			else
			{
				VariablePropertiesControl.IsOpen = false;
				VariablePropertiesControl.PlacementTarget = null;
			}
		}

		private bool IsMouseInBounds(MouseEventArgs e)
		{
			var bounds = new Rect(0, 0, VariablePropertiesControl.ActualWidth, VariablePropertiesControl.ActualHeight);
			// The popup's size is compared against the position relative to the popup itself.
			return bounds.Contains(e.GetPosition(VariablePropertiesControl as UIElement));
		}

		/// <summary>
		/// This method was introduced to resolve the Fortify issue - Non-Functional Field Initialize.
		/// Creates a Dispatccher Object for the Timer. This code was initially defined in the
		/// StartOpenPopupTimer & StartHidePopupTimer separately.
		/// </summary>
		private static DispatcherTimer CrateDispatcherTimer()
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
			if (!VariablePropertiesControl.IsOpen)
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
			// Tooltip hooks are removed here only when an open was still pending. Otherwise
			// OnPopupClosed removes them.
			if (ValidateOpenPopupTimer())
			{
				UnregisterToolTipEvents();
			}
			VariablePropertiesControl.IsOpen = false;
			VariablePropertiesControl.PlacementTarget = null;
			StopTimers();
		}

		/// <summary>
		/// See IInspectorService.
		/// </summary>
		public void UpdateTarget(object sender)
		{
			var target = sender as FrameworkElement;

			// Regardless of what the update does, always removes any current target specification.
			CurrentTarget = null;

			// If this target differs than the ActivePopup Target, don't update the popup. Instead,
			// just set the current target.
			if (VariablePropertiesControl.IsOpen && ActiveTarget is not null && !Equals(ActiveTarget, target))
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
			// timer is paused by a tooltip.
			if (VariablePropertiesControl.IsOpen || openPopupTimer != null && !openPopupTimer.IsEnabled)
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
			// Equals tolerates targets that have been collected and read as null.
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
