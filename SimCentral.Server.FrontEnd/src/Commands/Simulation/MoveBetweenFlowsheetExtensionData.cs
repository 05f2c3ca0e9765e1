#region Using directives

using System.Collections.Generic;
using SimCentral.Server.ApplicationServices.UoWProcessor;

#endregion // Using directives

namespace SimCentral.Server.FrontEnd.Commands.Simulation
{
    /// <summary>
    /// Data contract class which holds the data needed to execute a
    /// move between flowhseet command.
    /// </summary>
    public class MoveBetweenFlowsheetExtensionData : BaseSimulationData
    {
        /// <summary>
        /// Represents the SimObject Id of the Flowsheet from which SimObjects are moved
        /// </summary>
        public string FromFlowsheetId { get; set; }

        /// <summary>
        /// Represents the SimObject Id of the Flowsheet to which a SimObject needs to be moved
        /// </summary>
        public string OwnerFlowsheetId { get; set; }

        /// <summary>
        /// Represents the collection of SimObject selected for moving
        /// </summary>
        public HashSet<string> SelectedItems { get; set; }

        /// <summary>
        /// Represents the collection of Ids of SimObject selected for moving
        /// </summary>
        public HashSet<string> SelectedItemIds { get; set; }
    }
}
