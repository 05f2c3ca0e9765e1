/*
 * Request data grouping model-level and layout-level graphical attribute changes for one
 * simulation, each kind in its own list.
 */
using System.Collections.Generic;

namespace SimCentral.Server.ApplicationServices.UoWProcessor
{
    class LayoutChangeGraphicalAttributeData : BaseSimulationData
    {
        public List<ChangeModelGraphicalAttributeData> ModelGraphicalData { get { return modelGraphicalData; } }
        public List<ChangeGraphicalAttributeData> LayoutChangeGraphicalData { get { return layoutChangeGraphicalData; } }

        /// <summary>
        /// Both lists are created once and exposed only by getters, so callers add entries rather
        /// than replace the lists.
        /// </summary>
        private readonly List<ChangeModelGraphicalAttributeData> modelGraphicalData = new List<ChangeModelGraphicalAttributeData>();
        private readonly List<ChangeGraphicalAttributeData> layoutChangeGraphicalData = new List<ChangeGraphicalAttributeData>();

        public LayoutChangeGraphicalAttributeData(string simulationName)
        {
            SimulationName = simulationName;
        }
    }
}
