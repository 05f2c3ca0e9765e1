using System;

namespace SimCentral.Server.ApplicationServices.UoWProcessor
{
    /// <summary>
    /// Used by the PFD to create a flowsheet variable.
    /// </summary>
    public class AddFlowsheetVariableData : BaseSimulationData
    {
        #region --- Properties ---

        /// <summary>
        /// Type of flowsheet variable, e.g. graph.FlowSheetVariable.Time
        /// </summary>
        public string VarType { get; set; }

        /// <summary>
        /// Whether the variable is part of a flowsheet graph and the context for the variable.
        /// </summary>
        public AddVariableReferenceData VariableReferenceData { get; set; }

        /// <summary>
        /// Extra message sent when the last variable reference is removed, and need to change the graph origin.
        /// </summary>
        internal LayoutChangeGraphicalAttributeData VariableReferenceNameChangeData { get; set; }

        #endregion
    }
}
