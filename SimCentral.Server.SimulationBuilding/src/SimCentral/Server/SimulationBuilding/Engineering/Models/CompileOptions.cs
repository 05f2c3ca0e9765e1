namespace SimCentral.Server.SimulationBuilding.Engineering.Models
{
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using System;

    /// <summary>
    /// Class to pass compile options 
    /// </summary>
    [Obsolete("This class should not be used in performance code branch as it is deprecated because we no longer need to compile the code.")]
    public class CompileOptions : ICompileOptions
    {
        /// <summary>
        /// Gets if library name changes
        /// </summary>
        public bool IsLibNameChange { get; }

        /// <summary>
        /// Does the user library change path
        /// </summary>
        public bool ThpServerUserLibChanged { get; }

        /// <summary>
        /// Gets or sets the totalized flag.
        /// </summary>
        /// <value>The totalized flag.</value>
        public bool? TotalizedFlag { get; set; }

        /// <summary>
        /// Gets the ModelBeingReplaced (which will be the target of a compile)
        /// </summary>
        public IModelBase ModelBeingReplaced { get; }

        /// <summary>
        /// Gets or sets a value indicating whether [do not update internal port connectors].
        /// </summary>
        /// <value>
        /// <c>true</c> if [do not update internal port connectors]; otherwise, <c>false</c>.
        /// </value>
        public bool DoNotUpdateInternalPortConnectors { get; set; }

        /// <summary>
        /// Initializes a new instance of the CompileOptions class.
        /// </summary>
        /// <param name="isLibNameChange">specifies if entity library name changes</param>
        public CompileOptions(bool isLibNameChange)
        {
            this.IsLibNameChange = isLibNameChange;
            // The single-flag constructor always leaves the user library flag false.
            this.ThpServerUserLibChanged = false;
        }

        /// <summary>
        /// Initializes a new instance of the CompileOptions class
        /// </summary>
        /// <param name="isLibNameChange">specifies if entity library name changes</param>
        /// <param name="thpServerUserLibChanged">specifies if the server user library path changes </param>
        public CompileOptions(bool isLibNameChange, bool thpServerUserLibChanged)
        {
            this.IsLibNameChange = isLibNameChange;
            this.ThpServerUserLibChanged = thpServerUserLibChanged;
        }

        /// <summary>
        /// Initializes a new instance of the CompileOptions class
        /// </summary>
        /// <param name="modelBeingReplaced">The Model that is being replaced</param>
        public CompileOptions(IModelBase modelBeingReplaced)
        {
            // The replacement constructor leaves both flags false. Only this constructor sets
            // ModelBeingReplaced, and it is null in the others.
            this.ModelBeingReplaced = modelBeingReplaced;
        }

        /// <summary>
        /// CompileOptions being auto used by CompileItem and Replace to compile model
        /// </summary>
        public static CompileOptions Default { get; } = new CompileOptions(false);

        /// <summary>
        /// CompileOptions from simulation load
        /// </summary>
        public static CompileOptions DefaultForSimLoad { get; } = new CompileOptions(false) { DoNotUpdateInternalPortConnectors = true };
    }
}
