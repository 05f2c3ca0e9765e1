/*
 * Adds keyboard shortcuts for view-model commands to an Infragistics XamDataGrid, using
 * reflection. InitializeFrom builds one XamRecordsParser over the grid and hands it to each
 * plugin. It then passes that plugin to PopulateFrom, which turns every GestureCommandAttribute on
 * the plugin's public instance properties into a KeyBinding in the grid's InputBindings.
 * AddGestureCommand does this work for each attribute and rejects any property whose value is not
 * an ICommand.
 */
using Infragistics.Windows.DataPresenter;
using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.View.CopyPaste;
using SimCentral.Client.ViewModel.Grid;
using System;
using System.Windows.Input;

namespace SimCentral.Client.View.Extensions
{
   public static class XamGridCommandExtensions
   {
      public static void PopulateFrom(this XamDataGrid grid, object viewModel)
      {
         Ixvoto.Utilities.Utilities.Extensions.ThrowIfNullArgument(grid, nameof(grid), String.Empty);
         Ixvoto.Utilities.Utilities.Extensions.ThrowIfNullArgument(viewModel, nameof(viewModel), String.Empty);

         var properties = viewModel.GetType()
                                   .GetProperties(System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
         foreach (var property in properties)
         {
            // Inherited attributes count too, because inherit is true. A property with several
            // attributes gets one binding per attribute, so one command can have several
            // shortcuts.
            var customAttributes = property.GetCustomAttributes(typeof(GestureCommandAttribute), true);
            foreach (object customAttribute in customAttributes)
            {
               AddGestureCommand(grid, viewModel, customAttribute, property);
            }
         }
      }

      private static void AddGestureCommand(XamDataGrid grid, object viewModel, object gestureCommandAttribute, System.Reflection.PropertyInfo property)
      {
         // A null property value also fails this test. The exception stops PopulateFrom partway,
         // and any bindings already added to the grid stay in place.
         if (!(property.GetValue(viewModel) is ICommand))
         {
            throw new NotSupportedException("Argument type other than ICommand");
         }

         var mvvmCommand = (GestureCommandAttribute)gestureCommandAttribute;

         grid.InputBindings.Add(new KeyBinding { Command = (ICommand)property.GetValue(viewModel), Key = mvvmCommand.Key, Modifiers = mvvmCommand.ModifierKey });
      }

      public static void InitializeFrom(this XamDataGrid grid, System.Collections.Generic.List<ISimRecordManagerPlugin> plugins)
      {
         Ixvoto.Utilities.Utilities.Extensions.ThrowIfNullArgument(grid, nameof(grid), string.Empty);
         Ixvoto.Utilities.Utilities.Extensions.ThrowIfNullArgument(plugins, nameof(plugins), string.Empty);

         var creator = new XamRecordsParser(grid);

         foreach (var e in plugins)
         {
            // Each plugin is initialized against the shared parser before its command properties
            // are read and bound.
            e.Initialize(creator);
            grid.PopulateFrom(e);
         }
      }
   }
}
