/*
 * Holds a simulation's history configurations together with its snapshot-variables option. The
 * option is stored locally with change notification. Updating it on the server goes through the
 * simulation, which sends the enum as an int under the property's name.
 */
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.NotificationObjects;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.Interfaces;
using System;
using System.Threading.Tasks;

namespace SimCentral.Client.DataServices.DataModel
{
   public class HistoryConfigurations : NotificationObjectMapper, IHistoryConfigurations
   {
      public SimObjectCollection<HistoryConfiguration> Configurations { get; } = new SimObjectCollection<HistoryConfiguration>();
      private readonly ISimulation simulation;
      
      public HistoryConfigurations(ISimObject owner)
      {
         // The owner is cast to ISimulation, so any other owner type throws during construction.
         this.simulation = (ISimulation) owner;
      }

      private HistorySnapshotVariablesOption historySnapshotVariablesOption;
      public HistorySnapshotVariablesOption HistorySnapshotVariablesOption
      {
         get => historySnapshotVariablesOption;
         set => SetProperty(ref historySnapshotVariablesOption, value);
      }

      public async Task<bool> UpdateHistorySnapshotVariablesOption(HistorySnapshotVariablesOption value)
      {
         // Does not change the local property; the task returns the server call's boolean result.
         return await simulation.UpdateValueOnServer(nameof(HistorySnapshotVariablesOption),(int)value).ConfigureAwait(false);
      }
   }
}
