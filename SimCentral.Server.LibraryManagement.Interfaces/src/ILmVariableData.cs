using System.Collections.Generic;
using Ixvoto.Utilities.Errors;
using SimCentral.Server.Shared;
using SimCentral.Server.Solver.Interfaces;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
    /// <summary>
    /// data contained and used by LmVariable
    /// </summary>
    public interface ILmVariableData : IAnalyzeStatus
    {
        /// <summary>
        /// Index of the variable.
        /// </summary>
        int Index { get; set; }
        /// <summary>
        /// True once a value has been set.
        /// </summary>
        bool ValueSet { get; set; }
        ISimObject ParentOwner { get; }
        /// <summary>
        /// Set when the variable is changed while solve sufficiency mode is off.
        /// </summary>
        bool IsModifiedWhenSolveSufficiencyModeOff { get; set; }
        /// <summary>
        /// Mode flags: Process, FluidFlow and Dynamics; Fixed marks a known value.
        /// </summary>
        bool Process { get; set; }
        bool FluidFlow { get; set; }
        bool Dynamics { get; set; }
        bool Fixed { get; set; }
        
        /// <summary>
        /// If true, indicates that after Analysis the variable cannot be 
        /// specified owing to an error in the governing equation and 
        /// is therefore neither fixable or freeable.
        /// </summary>
        bool SpecificationError { get; }

        /// <summary>
        /// If true, indicates that the variable can be fixed so it can be made known.
        /// </summary>
        bool Fixable { get; }

        /// <summary>
        /// If true, indicates that the variable can be freed so it can be calculated.
        /// </summary>
        bool Freeable { get; }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        double Value { get; set; }

        /// <summary>
        /// Gets or sets the simcentral attribute.
        /// </summary>
        /// <value>The simcentral attribute.</value>
        SolverVariableType VarTypeAttribute { get; set; }
        
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        string Name { get; }
        /// <summary>
        /// Flattened name of the variable.
        /// </summary>
        string FlattenName { get; }

        ///<summary>
        /// Has the user set the value as known?
        ///</summary>
        bool IsSetByUser { get; set; }

        ///<summary>
        /// Look at the usage of LmVariable.FixedFreeModeLookup to better 
        /// understand how this is being used.
        ///</summary>
        bool UsingValue { get; set; }

        //These two used only in OriginalVariable
        ///<summary>
        /// For lmvariables that are components in a fluidtype (component attribute in the equation), this is the name of the orignal component in the reference library
        ///</summary>
        string ComponentName { get; set; }
        ///<summary>
        /// For lmvariables that are components in a fluidtype (component attribute in the equation), this is the library name of the component associated in name
        ///</summary>
        string ComponentLibName { get; set; }
        /// <summary>
        /// Fixed or free state for each mode, keyed by name.
        /// </summary>
        Dictionary<string, bool> FixedFreeModeLookup { get; }
        /// <summary>
        /// Backend solver variable set and configured for the modes during analysis.
        /// </summary>
        ISolnVariable SolverVariable { get; set; }

    }
}
