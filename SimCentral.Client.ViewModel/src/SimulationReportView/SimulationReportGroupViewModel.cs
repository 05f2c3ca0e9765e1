/*
 * Holds the options for a simulation spec report and a command that sends them. The constructor
 * wires GenerateSpecReportCommand to GenerateSpecReport through the dispatcher. The command is
 * enabled only while the data model has an active simulation. When it runs, the nine boolean
 * options, as they stand at that moment, are packed into a dictionary and sent with the active
 * simulation as an extension unit of work.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities.ViewModel.Async;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Utilities;

namespace SimCentral.Client.ViewModel.SimulationReportView
{
   /// <summary>
   /// Exported as a shared part, so every importer in the container gets one instance with one set
   /// of option values.
   /// </summary>
   [Export]
   [PartCreationPolicy(CreationPolicy.Shared)]
   public class SimulationReportGroupViewModel : NotificationObject
   {
      [ImportingConstructor]
      public SimulationReportGroupViewModel(IClientDataModel clientDataModel,
         IDispatcherInvoke dispatcher)
      {
         clientDataModel.ThrowIfNullArgument(nameof(clientDataModel));
         dispatcher.ThrowIfNullArgument(nameof(dispatcher));

         ClientDataModel = clientDataModel;
         // The can-execute check wraps the active-simulation test in an already completed task, so
         // the command is disabled whenever no simulation is active.
         GenerateSpecReportCommand = new AsyncRelayCommand(dispatcher,
            GenerateSpecReport,
            () => Task.FromResult(ClientDataModel.ActiveSimulation != null));
      }

      public IClientDataModel ClientDataModel { get; }
      public IAsyncCommand GenerateSpecReportCommand { get; }

      public async Task GenerateSpecReport()
      {
         // The typed null casts pick which SendExtensionUoW overload is called. Only the boolean
         // dictionary carries data, and its keys match the property names.
         await ExtensibilityHelper.SendExtensionUoW(ClientDataModel.ClientDataAccess,
                        "Simulation.GenerateSpecReport",
                        ClientDataModel.ActiveSimulation,
                        (Dictionary<string, string>)null,
                        (Dictionary<string, double>)null,
                        (Dictionary<string, int>)null,
                        new Dictionary<string, bool>
                        {
                           { "ErrorSummary", ErrorSummary },
                           { "ErrorTooltip", ErrorTooltip },
                           { "EquationTooltip", EquationTooltip },
                           { "Values", Values },
                           { "VariableMinMax", VariableMinMax },
                           { "ConnectionsInstances", ConnectionsInstances },
                           { "Verbose", Verbose },
                           { "Recipe", Recipe },
                           { "FlattenedLayout", FlattenedLayout }
                        });
      }

      /// <summary>
      /// These flags are plain auto-properties that are read only when GenerateSpecReport builds
      /// its dictionary.
      /// </summary>
      public bool ErrorSummary { get; set; }
      public bool ErrorTooltip { get; set; }
      public bool EquationTooltip { get; set; }
      public bool Values { get; set; }
      public bool VariableMinMax { get; set; }
      public bool ConnectionsInstances { get; set; }
      public bool Verbose { get; set; }
      public bool Recipe { get; set; }
      public bool FlattenedLayout { get; set; }
   }
}
