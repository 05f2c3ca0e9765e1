namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    /// <summary>
    /// Position, size and display settings of one diagram object. The flags are kept as the raw
    /// strings from the canvas strings dictionary.
    /// </summary>
    public class GraphicalProperties
    {
        /// <summary>
        /// X, Y and Z stay 0 when the canvas doubles have no matching key.
        /// </summary>
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        /// <summary>
        /// In Degrees
        /// </summary>
        public double Rotation { get; set; }

        public double Height { get; set; }

        public double Width { get; set; }

        public double InitialHeight { get; set; }

        public double InitialWidth { get; set; }

        public string Text { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The Name stored in the IVariableRef
        /// </summary>
        public string VariableRefName { get; set; }

        /// <summary>
        /// The Display Unit stored in the IVariableRef
        /// </summary>
        public string VarRefDisplayUnit { get; set; }
        /// <summary>
        /// The base unit of the IVariableRef
        /// </summary>
        public string VarRefUnit { get; set; }

        /// <summary>
        /// IsObstacle, FlipX and FlipY are filled by GetGraphicalProperties. The other flags here
        /// are left null by it.
        /// </summary>
        public string IsUserOverrides { get; set; }
        public string IsObstacle { get; set; }
        public string IsNameHidden { get; set; }
        public string IsUnitsHidden { get; set; }
        public string ShowSpecification { get; set; }
        public string ShowDescription { get; set; }

        public string FlipX { get; set; }
        public string FlipY { get; set; }

        /// <summary>
        /// Filled from the "OwnerFlowsheetId" canvas string when that key is present.
        /// </summary>
        public string OwnerFlowsheetId { get; set; }

        /// <summary>
        /// Only used by BoundaryVariables and ConceptualVariables. Temporary data structure used to construct IVariableRef that will be used to override the value of the provided IVariableRef
        /// </summary>
        public string UniqueId { get; set; }
    }
}
