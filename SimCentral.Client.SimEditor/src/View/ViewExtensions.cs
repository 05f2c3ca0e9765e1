/*
 * Wires view model commands into diagram views by reflection. Attributes on view model properties
 * name an event, an SfDiagram command property, a keyboard gesture or an ApplicationCommands
 * member. The PopulateFrom extensions scan the view model's public instance properties for these
 * attributes and register each property's ICommand with a trigger collection, a diagram binding, a
 * Syncfusion command manager or a canvas command binding. ClearPopulatedFrom undoes only the
 * diagram bindings. CustomNodeSelector changes how pointer clicks select nodes and connectors that
 * sit inside groups.
 */
using SimCentral.Client.View.CopyPaste;
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;
using Syncfusion.UI.Xaml.Diagram;
using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities.ViewModel;
using CommandManager = Syncfusion.UI.Xaml.Diagram.CommandManager;
using EventTrigger = Microsoft.Xaml.Behaviors.EventTrigger;
using TriggerBase = Microsoft.Xaml.Behaviors.TriggerBase;
using TriggerCollection = Microsoft.Xaml.Behaviors.TriggerCollection;

namespace SimCentral.Client.SimEditor.View
{
	/// <summary>
	/// Marks property as delegate invoked by <see cref="EventTrigger"/> for specified event.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
	internal sealed class EventCommandAttribute : Attribute
	{
		/// <summary>
		/// Gets the handled event name.
		/// </summary>
		public string EventName { get; }

		/// <summary>
		/// Initializes a new instance of the <see cref="EventCommandAttribute"/> class.
		/// </summary>
		/// <param name="eventName">The handled event name.</param>
		public EventCommandAttribute(string eventName)
		{
			this.EventName = eventName;
		}
	}

	/// <summary>
	/// Marks property as delegate invoked by <see cref="SfDiagram"/> in the common gesture command chain <see cref="SfDiagram.CommandManager"/> on pointer pressed event.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
	internal sealed class GraphCommandAttribute : Attribute
	{
		/// <summary>
		/// Gets the gesture command property name <see cref="SfDiagram"/> class.
		/// </summary>
		public string CommandName { get; }

		/// <summary>
		/// Initializes a new instance of the <see cref="GraphCommandAttribute"/> class.
		/// </summary>
		/// <param name="commandName">The gesture command property name <see cref="SfDiagram"/> class.</param>
		public GraphCommandAttribute(string commandName)
		{
			// The name is matched against SfDiagram fields by appending "Property", so it must be
			// the command property's name, for example "Foo" for a field FooProperty.
			this.CommandName = commandName;
		}
	}

	/// <summary>
	/// Marks property as delegate invoked by <see cref="SfDiagram"/> in the application command chain <see cref="SfDiagram.CommandBindings"/> on pointer pressed event.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
	internal sealed class ApplicationCommandAttribute : Attribute
	{
		/// <summary>
		/// Gets <see cref="ApplicationCommands"/> class property name.
		/// </summary>
		public string ApplicationCommandName { get; }

		/// <summary>
		/// Initializes a new instance of the <see cref="ApplicationCommandAttribute"/> class.
		/// </summary>
		/// <param name="applicationCommandName"><see cref="ApplicationCommands"/> class property name.</param>
		public ApplicationCommandAttribute(string applicationCommandName)
		{
			// Matched case-sensitively against the public static properties of
			// ApplicationCommands, for example "Copy".
			this.ApplicationCommandName = applicationCommandName;
		}
	}

	internal static class CommandExtensions
	{
		/// <summary>
		/// Removes stale drawing-tool commands, then adds one GestureCommand per
		/// GestureCommandAttribute found. Only when a canvas is supplied does it also add one
		/// CommandBinding per ApplicationCommandAttribute. Apart from the two named tool commands,
		/// nothing is removed first, so a repeated call adds the gesture commands again.
		/// </summary>
		public static void PopulateFrom(this CommandManager commandManager, object viewModel, ISimCanvas simCanvas = null)
		{
			commandManager.ThrowIfNullArgument(nameof(commandManager));
			viewModel.ThrowIfNullArgument(nameof(viewModel));

			// FirstOrDefault removes at most one EllipseTool entry per call; a second entry with
			// that name would remain.
			var existingCommand = commandManager.Commands.FirstOrDefault(e => e.Name == "EllipseTool");

			/*********
			* The existing commands were removed from syncfusion command manager
			* since it was causing NullReferneceException when we rebind the viewmodel to the a new diagram view.
			* i.e. The commands for the old viewmodel would not have been removed when we rebind the viewmodel to a new diagram view.
			**********/
			if (existingCommand != null)
			{
				commandManager.Commands.Remove(existingCommand);
			}

			var existingCommand2 = commandManager.Commands.FirstOrDefault(e => e.Name == "RectangleTool");
			if (existingCommand2 != null)
			{
				commandManager.Commands.Remove(existingCommand2);
			}

			PropertyInfo[] viewModelPropertyInfos = viewModel.GetType()
															 .GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetProperty);

			foreach (PropertyInfo propertyInfo in viewModelPropertyInfos)
			{
				// Each attribute found adds its own gesture entry, all bound to the same command
				// instance.
				object[] gestureCommandAttributes = propertyInfo.GetCustomAttributes(typeof(GestureCommandAttribute), true);

				foreach (object gestureCommandAttribute in gestureCommandAttributes)
				{
					AddGestureCommand(commandManager, viewModel, gestureCommandAttribute, propertyInfo);
				}

				// Without a canvas, ApplicationCommandAttribute is ignored entirely, while gesture
				// commands are still registered.
				if (simCanvas != null)
				{
					object[] applicationCommandAttributes = propertyInfo.GetCustomAttributes(typeof(ApplicationCommandAttribute), true);

					foreach (object applicationCommandAttribute in applicationCommandAttributes)
					{
						AddApplicationCommand(simCanvas, viewModel, applicationCommandAttribute, propertyInfo);
					}
				}
			}
		}

		private static void AddGestureCommand(CommandManager commandManager, object viewModel, object gestureCommandAttribute, PropertyInfo property)
		{
			//Does ViewModel have a member:
			//		public ICommand SomeICommand { get; }
			if (!(property.GetValue(viewModel) is ICommand))
			{
				throw new System.NotSupportedException("Argument type other than ICommand");
			}

			var gestAttribute = (GestureCommandAttribute)gestureCommandAttribute;

			// The modifiers, key state and key come straight from the attribute. The command is
			// read now, so later replacing the property's value does not update this entry.
			commandManager.Commands.Add(new GestureCommand
			{
				Command = (ICommand)property.GetValue(viewModel),
				Gesture = new Gesture
				{
					KeyModifiers = gestAttribute.ModifierKey,
					KeyState = gestAttribute.KeyState,
					Key = gestAttribute.Key
				}
			});
		}

		/// <summary>
		/// Appends one EventTrigger per EventCommandAttribute. Calling this twice for the same view
		/// model leaves two triggers, so each command runs twice per event.
		/// </summary>
		public static void PopulateFrom(this TriggerCollection triggers, object viewModel)
		{
			triggers.ThrowIfNullArgument(nameof(triggers));
			viewModel.ThrowIfNullArgument(nameof(viewModel));

			PropertyInfo[] viewModelPropertyInfos = viewModel.GetType()
															 .GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetProperty);

			foreach (PropertyInfo propertyInfo in viewModelPropertyInfos)
			{
				object[] eventCommandAttributes = propertyInfo.GetCustomAttributes(typeof(EventCommandAttribute), true);

				foreach (object eventCommandAttribute in eventCommandAttributes)
				{
					AddEventCommand(triggers, viewModel, eventCommandAttribute, propertyInfo);
				}
			}
		}

		/// <summary>
		/// Unlike the other overloads, this binds instead of copying. Each attributed property
		/// becomes the source of a binding on the matching SfDiagram dependency property, so the
		/// diagram follows later changes to that property.
		/// </summary>
		public static void PopulateFrom(this SfDiagram diagram, object viewModel)
		{
			diagram.ThrowIfNullArgument(nameof(diagram));
			viewModel.ThrowIfNullArgument(nameof(viewModel));

			PropertyInfo[] viewModelPropertyInfos = viewModel.GetType()
															 .GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetProperty);

			foreach (PropertyInfo propertyInfo in viewModelPropertyInfos)
			{
				object[] graphCommandAttributes = propertyInfo.GetCustomAttributes(typeof(GraphCommandAttribute), true);

				foreach (object graphCommandAttribute in graphCommandAttributes)
				{
					AddGraphCommand(diagram, viewModel, graphCommandAttribute, propertyInfo);
				}
			}
		}

		/// <summary>
		/// Reverses PopulateFrom(SfDiagram) by clearing each attributed dependency property. The
		/// view model only supplies the attribute set, so any instance of the same type clears the
		/// same properties. Triggers and command manager entries are left in place.
		/// </summary>
		public static void ClearPopulatedFrom(this SfDiagram diagram, object viewModel)
		{
			diagram.ThrowIfNullArgument(nameof(diagram));
			viewModel.ThrowIfNullArgument(nameof(viewModel));

			PropertyInfo[] viewModelPropertyInfos = viewModel.GetType()
															 .GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetProperty);

			foreach (PropertyInfo propertyInfo in viewModelPropertyInfos)
			{
				object[] graphCommandAttributes = propertyInfo.GetCustomAttributes(typeof(GraphCommandAttribute), true);

				foreach (object graphCommandAttribute in graphCommandAttributes)
				{
					// No ICommand check is made here, so clearing works even when the property's
					// current value is null.
					ClearGraphCommand(diagram, graphCommandAttribute);
				}
			}
		}

		private static void AddEventCommand(TriggerCollection triggers, object viewModel, object eventCommandAttribute, PropertyInfo property)
		{
			//Does ViewModel have a member:
			//		public ICommand SomeICommand { get; }
			if (!(property.GetValue(viewModel) is ICommand))
			{
				throw new System.NotSupportedException("Argument type other than ICommand");
			}

			var eventCommand = (EventCommandAttribute)eventCommandAttribute;

			triggers.Add(CreateTrigger((ICommand)property.GetValue(viewModel), eventCommand));
		}

		private static TriggerBase CreateTrigger(ICommand command, EventCommandAttribute eventCommand)
		{
			var trigger = new EventTrigger(eventCommand.EventName);
			// PassEventArgsToCommand makes the raised event's args the command parameter.
			trigger.Actions.Add(new GalaSoft.MvvmLight.Extras.EventToCommand
			{
				Command = command,
				PassEventArgsToCommand = true
			});

			return trigger;
		}

		private static void AddGraphCommand(SfDiagram diagram, object viewModel, object eventCommandAttribute, PropertyInfo property)
		{
			//Does ViewModel have a member:
			//		public ICommand SomeICommand { get; }
			if (!(property.GetValue(viewModel) is ICommand))
			{
				throw new System.NotSupportedException("Argument type other than ICommand");
			}

			var graphCommand = (GraphCommandAttribute)eventCommandAttribute;
			// Resolves the dependency property by naming convention: CommandName "Foo" looks up
			// the public static field SfDiagram.FooProperty.
			var diagramDepencencyPropertyInfo = typeof(SfDiagram).GetField(graphCommand.CommandName + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.GetProperty);

			if (diagramDepencencyPropertyInfo == null)
			{
				throw new System.NotSupportedException("Command property doesn't exits");
			}

			// The binding path is the view model property's name with the view model as explicit
			// source, so the diagram's DataContext plays no part.
			diagram.SetBinding((System.Windows.DependencyProperty)diagramDepencencyPropertyInfo.GetValue(null), new System.Windows.Data.Binding(property.Name) { Source = viewModel });
		}

		private static void ClearGraphCommand(SfDiagram diagram, object eventCommandAttribute)
		{
			var graphCommand = (GraphCommandAttribute)eventCommandAttribute;
			var diagramDepencencyPropertyInfo = typeof(SfDiagram).GetField(graphCommand.CommandName + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.GetProperty);

			if (diagramDepencencyPropertyInfo == null)
			{
				throw new System.NotSupportedException("Command property doesn't exits");
			}

			System.Windows.Data.BindingOperations.ClearBinding(diagram, (System.Windows.DependencyProperty)diagramDepencencyPropertyInfo.GetValue(null));
		}

		private static void AddApplicationCommand(ISimCanvas simCanvas, object viewModel, object applicationCommandAttribute, PropertyInfo property)
		{
			// The value is read once and captured by the handlers below, so the binding keeps
			// invoking this instance even if the property later returns another command.
			object vmProperty = property.GetValue(viewModel);

			if (!(vmProperty is ICommand command))
			{
				throw new System.NotSupportedException("Argument type other than ICommand");
			}

			var appCommand = (ApplicationCommandAttribute)applicationCommandAttribute;
			// For example, "Copy" resolves to ApplicationCommands.Copy; an unknown name yields
			// null and throws below.
			var appCommandPropertyInfo = typeof(ApplicationCommands).GetProperty(appCommand.ApplicationCommandName, BindingFlags.Public | BindingFlags.Static | BindingFlags.GetProperty);

			if (appCommandPropertyInfo == null)
			{
				throw new System.NotSupportedException("ApplicationCommands doesn't have a member " + appCommand.ApplicationCommandName);
			}

			// Routed Execute and CanExecute for the application command are forwarded to the view
			// model command with the routed parameter, whenever the routed command reaches the
			// canvas's bindings.
			simCanvas.CommandBindings.Add(new CommandBinding((ICommand)appCommandPropertyInfo.GetValue(null),
															 (_, args) => { command.Execute(args.Parameter); },
															 (_, args) => { args.CanExecute = command.CanExecute(args.Parameter); }));
		}
	}

	/// <summary>
	/// Overrides pointer selection for grouped items. An unselected node or connector in an
	/// unselected group gets the base pointer behaviour. In a selected group it is passed to
	/// Selection only when Ctrl is held. With no group it goes straight to Selection, and a click
	/// on the diagram itself clears the selection.
	/// </summary>
	public class CustomNodeSelector : Selector
	{
		/// <summary>
		/// Raised when a pointer is selected
		/// </summary>
		/// <param name="args">PointerSelectionArgs</param>
		protected override void PointerSelection(PointerSelectionArgs args)
		{
			// Already selected nodes skip this block, and none of the later checks match a node,
			// so clicking one changes nothing here.
			if ((args.Source is INode) && (!(args.Source as INode).IsSelected))
			{
				// The "as Group" cast treats a parent that is not a Group like no parent, sending
				// the node to direct selection.
				Group nodeParentGroup = (args.Source as INode).ParentGroup as Group;

				if (nodeParentGroup != null)
				{
					// With the group selected and Ctrl not held, neither branch runs, so the click
					// leaves the current selection as it is.
					if (!nodeParentGroup.IsSelected)
					{
						base.PointerSelection(args);
					}
					else if (args.PointerMode == PointerMode.CTRL)
					{
						base.Selection(args.Source);
					}
				}
				else
				{
					base.Selection(args.Source);
				}
			}

			// Connectors follow the same rules as nodes.
			if ((args.Source is IConnector) && (!(args.Source as IConnector).IsSelected))
			{
				Group connParentGroup = (args.Source as IConnector).ParentGroup as Group;

				if (connParentGroup != null)
				{
					if (!connParentGroup.IsSelected)
					{
						base.PointerSelection(args);
					}
					else if (args.PointerMode == PointerMode.CTRL)
					{
						base.Selection(args.Source);
					}
				}
				else
				{
					base.Selection(args.Source);
				}
			}

			if (args.Source is SfDiagram)
			{
				// Reached when the click lands on the diagram surface rather than on an item.
				this.ClearSelection(args.Source);
			}
		}
	}
}
