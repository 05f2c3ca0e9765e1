/*
 * Models an equation typed onto a flowsheet canvas, combining its solver role with a drawable
 * shape. All position, size and text data go through a private GraphicalObject. Three flags record
 * whether the equation takes part in process, fluid flow and dynamics modes, and changing a flag
 * or the geometry bumps Revision. In GetAndSetFlowsheetEquationStatus, ResetType clears the status
 * and reapplies the template, and SetType validates indexed references. The current mode's flag
 * then decides whether the equation is registered in or removed from the simulation's equation
 * dictionary, and finally any der() use is flagged as a parser error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Ixvoto.Math;
using Ixvoto.Math.ParseTreeVisitors;
using Ixvoto.RuleEngine;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Errors;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.Shared;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.Solver.Interfaces;
using SolutionEngine;
using static Ixvoto.Utilities.StringUtilities;
using static NextGenServices.Contract.ISimSessionService.Messages.SimulationMode;
using static SimCentral.Server.Solver.Interfaces.ErrorType;

namespace NewCode
{
    /// <summary>
    /// Flowsheet equation
    /// </summary>
    public class FlowsheetEquation : Equation, IFlowsheetEquation, ICanvasGraphicalObject

    {
        /// <summary>
        /// Default flowsheet equation width
        /// </summary>
        public const double DefaultWidth = 140;

        /// <summary>
        /// Default flowsheet equation height
        /// </summary>
        public const double DefaultHeight = 30;

        /// <summary>
        /// Created once in the constructor against the owner and the "ParentCanvas" key. Every
        /// graphical member forwards to it, and SetGraphicalPositionSize casts it back to
        /// GraphicalObject for direct writes.
        /// </summary>
        private readonly ICanvasGraphicalObject graphicalObject;

        private bool isActiveInProcessMode;

        private bool isActiveInDynamicsMode;

        private bool isActiveInFluidFlowMode;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="sim">Simulation</param>
        public FlowsheetEquation(Simulation sim)
            : base(sim)
        {
            // Only the flag of the simulation's current mode starts true; the other two stay
            // false, and a mode outside these three leaves all three false. Each flag set here
            // increments Revision because it changes from false.
            graphicalObject = new GraphicalObject(Owner, "ParentCanvas");
            switch (sim.CurrentSimulationMode)
            {
                case Process:
                    IsActiveInProcessMode = true;
                    break;
                case FluidFlow:
                    IsActiveInFluidFlowMode = true;
                    break;
                case Dynamics:
                    IsActiveInDynamicsMode = true;
                    break;
            }
        }

        /// <summary>
        /// Maps each simulation mode name to the name of its flag property, which is the string
        /// UpdateForActiveSimulationMode expects.
        /// </summary>
        public static readonly IReadOnlyDictionary<string, string> ModeToPropertyMapping =
            new Dictionary<string, string>
            {
                {nameof(Process), nameof(IsActiveInProcessMode)},
                {nameof(FluidFlow), nameof(IsActiveInFluidFlowMode)},
                {nameof(Dynamics), nameof(IsActiveInDynamicsMode)}
            };

        /// <summary>
        /// Active In Process Mode property for a flowsheet equation
        /// </summary>
        public bool IsActiveInProcessMode
        {
            get => this.isActiveInProcessMode;
            set
            {
                // Revision moves only on a real change, so assigning the current value again
                // leaves it untouched; the other two flags follow the same rule.
                if (this.IsActiveInProcessMode != value)
                {
                    this.isActiveInProcessMode = value;
                    this.Revision++;
                }
            }

        }

        /// <summary>
        /// Active in Dynamics mode.
        /// </summary>
        public bool IsActiveInDynamicsMode
        {
            get => this.isActiveInDynamicsMode;
            set
            {
                if (this.isActiveInDynamicsMode != value)
                {
                    this.isActiveInDynamicsMode = value;
                    this.Revision++;
                }
            }
        }

        /// <summary>
        /// Active In Fluid Flow Mode property
        /// </summary>
        public bool IsActiveInFluidFlowMode
        {
            get => this.isActiveInFluidFlowMode;
            set
            {
                if (this.isActiveInFluidFlowMode != value)
                {
                    this.isActiveInFluidFlowMode = value;
                    this.Revision++;
                }
            }
        }

        /// <summary>
        /// Current simulation mode.
        /// </summary>        
        public SimulationMode CurrentSimulationMode => ((ISimulationInternal) ((ModelKernel)Owner).GetSimulation()).CurrentSimulationMode;

        /// <summary>
        /// Takes a flag property name such as "IsActiveInDynamicsMode", not a mode name; any other
        /// string is ignored without error.
        /// </summary>
        public void UpdateForActiveSimulationMode(string mode, bool value)
        {
            switch (mode)
            {
                case (nameof(this.IsActiveInProcessMode)):
                    this.IsActiveInProcessMode = value;
                    break;
                case (nameof(this.IsActiveInDynamicsMode)):
                    this.IsActiveInDynamicsMode = value;
                    break;
                case (nameof(this.IsActiveInFluidFlowMode)):
                    this.IsActiveInFluidFlowMode = value;
                    break;
            }

        }

        /// <summary>
        /// The status is cleared with a null message before the template is reapplied, so errors
        /// from the previous type do not survive; SetType may then raise new ones.
        /// </summary>
        internal void ResetType()
        {
            var model = (ModelKernel)Owner;
            var sim = (Simulation)model.GetSimulation();
            SetSolvedStatus(Clear, null);
            this.SetType(this.GetTemplate(), model, sim);
        }

        /// <summary>
        /// Base setup runs first so type.SolnEquation reflects the new template before indexed
        /// references are checked against it.
        /// </summary>
        public override void SetType(ILmEquation equationType, ModelKernel m, Simulation s)
        {
            base.SetType(equationType, m, s);
            CheckArrayVariablesForIndexedVariables();
        }

        /// <summary>
        /// The flattened name is just Name; elements of this equation append their bracketed index
        /// names to it.
        /// </summary>
        public override string GetFlattenName()
        {
            return Name;
        }

        /// <summary>
        /// Collects every mapped variable name ending in ']' whose indexing cannot be honored and
        /// reports each one through AddMissingVariableAndPropagate. A matching variable is rejected
        /// when it is scalar. An array variable is rejected when the fix entry for this map key has
        /// a negative element index or one past the last valid position: with ArraySize 3, valid
        /// indexes are 0 to 2 and 3 is rejected.
        /// </summary>
        private void CheckArrayVariablesForIndexedVariables()
        {
            if (type.SolnEquation == null)
            {
                return;
            }

            var errorMessages = new List<string>();
            var model = (ModelKernel) Owner;
            foreach (var vMap in type.SolnEquation?.VariableMaps)
            {
                if (StringUtilities.EndsWith(vMap.Value, ']'))
                {
                    var indexNames = SimObjectNameParser.NameSplitterIndex(vMap.Value);
                    var variableXHandles = model.FindVariables(vMap.Value, indexNames);
                    if (variableXHandles.Count > 0)
                    {
                        if (variableXHandles[0].model.Variables[variableXHandles[0].varIndex].IsScalar)
                        {
                            errorMessages.Add(vMap.Value);
                        }
                        else
                        {
                            var predicate = FixVariableIndex.Find(s => s.variableIndex == vMap.Key);
                            // The negative check counts only when the found entry belongs to this
                            // map key, while the upper bound test against ArraySize - 1 applies
                            // either way.
                            if (predicate.variableIndex == vMap.Key && predicate.elementIndex < 0 ||
                                variableXHandles[0].model.Variables[variableXHandles[0].varIndex].ArraySize - 1 <
                                predicate.elementIndex)
                            {
                                errorMessages.Add(vMap.Value);
                            }
                        }
                    }
                    else
                    {
                        // Parameters are searched only when no variable matched. An indexed
                        // reference to a scalar parameter is rejected, while array parameters are
                        // accepted without a range check.
                        var parameterXHandles = model.FindParameters(vMap.Value, indexNames);
                        if (parameterXHandles.Count > 0 && parameterXHandles[0].Param.IsScalar)
                        {
                            errorMessages.Add(vMap.Value);
                        }
                    }
                }
            }

            if (errorMessages.Count > 0)
            {
                errorMessages.ForEach(AddMissingVariableAndPropagate);
            }
        }

        /// <summary>
        /// Set Derivative Error For Flowsheet Equations
        /// </summary>
        public void SetDerOpErrorForFlowsheetEquations()
        {
            // Use of der() is refused for flowsheet equations, giving the solution equation a
            // structural and parser error. Each derivative name x would otherwise stay listed as
            // the missing variable dxdt, so those entries are removed, and a collection left empty
            // is set back to null.
            var solnEquation = type.SolnEquation;
            if (solnEquation?.DerNamesInEquation != null)
            {
                const string errorMessage = "der() operator is not permitted for flowsheet equations.\r\n";
                solnEquation.HasStructuralError = true;
                solnEquation.SetSolvedStatus(Parser, errorMessage);
                foreach (var var in solnEquation.DerNamesInEquation)
                {
                    missingVariables?.Remove($"d{var}dt");
                }

                if (missingVariables != null && !missingVariables.Any())
                {
                    missingVariables = null;
                }
            }
        }
        public void UpdateDoubles(Dictionary<string, double> dictionary)
        {
            graphicalObject.UpdateDoubles(dictionary);
        }

        public void UpdateStrings(Dictionary<string, string> dictionary)
        {
            graphicalObject.UpdateStrings(dictionary);
        }

        /// <summary>
        /// Set position and size
        /// </summary>
        /// <param name="doubles"></param>
        /// <param name="strings"></param>
        public void SetGraphicalPositionSize(Dictionary<string, double> doubles, Dictionary<string, string> strings)
        {
            // Strings are applied before doubles and null dictionaries are skipped. Revision is
            // incremented once per call even when nothing was written.
            if (strings != null)
            {
                foreach (var pair in strings)
                {
                    ((GraphicalObject)graphicalObject).SetSValue(pair.Key, pair.Value);
                }
            }

            if (doubles != null)
            {
                foreach (var pair in doubles)
                {
                    ((GraphicalObject)graphicalObject).SetDValue(pair.Key, pair.Value);
                }
            }

            Revision++;
        }

        /// <summary>
        /// Gets a dictionary of Doubles
        /// </summary>
        public Dictionary<string, double> DoublesDictionary => graphicalObject.DoublesDictionary;

        public Dictionary<string, double> DoublesDictionaryRaw => graphicalObject.DoublesDictionaryRaw;

        /// <summary>
        /// Gets a dictionary of Strings
        /// </summary>
        public Dictionary<string, string> StringsDictionary => graphicalObject.StringsDictionary;
        /// <summary>
        /// Gets values from string
        /// </summary>
        public string GetSValue(string key)
        {
            return graphicalObject.GetSValue(key);
        }

        /// <summary>
        /// Gets values from double
        /// </summary>
        public double GetDValue(string key)
        {
            return graphicalObject.GetDValue(key);
        }

        /// <summary>
        /// Contains Double
        /// </summary>
        public bool ContainsDouble(string key)
        {
            return graphicalObject.ContainsDouble(key);
        }

        /// <summary>
        /// SetDValue
        /// </summary>
        public void SetDValue(string key, double value)
        {
            graphicalObject.SetDValue(key, value);
        }

        /// <summary>
        /// SetSValue
        /// </summary>
        public void SetSValue(string key, string value)
        {
            graphicalObject.SetSValue(key, value);
        }

        /// <summary>
        /// Updates start and end points for a link
        /// </summary>
        /// <param name="myDoubles">Dictionary of doubles</param>
        public void UpdateStartAndEndPoints(IReadOnlyDictionary<string, double> myDoubles)
        {
            graphicalObject.UpdateStartAndEndPoints(myDoubles);
        }

        /// <summary>
        /// Try to get the double value for a connection.
        /// </summary>
        /// <param name="key">key</param>
        /// <param name="value">connection value</param>
        /// <returns>true or false</returns>

        public bool TryGetDoubleValue(string key, out double value)
        {
            return graphicalObject.TryGetDoubleValue(key, out value);
        }

        /// <summary>
        /// Get and set flowsheet equation status for different modes of simulation.
        /// </summary>
        public void GetAndSetFlowsheetEquationStatus()
        {
            // ResetType runs first so type-based errors are recomputed before the mode decides
            // between active and disabled.
            this.ResetType();
            var eqnStatus = false;
            // A mode other than these three keeps eqnStatus false, so the equation is treated as
            // inactive.
            switch (CurrentSimulationMode)
            {
                case Process:
                    eqnStatus = IsActiveInProcessMode;
                    break;
                case FluidFlow:
                    eqnStatus = IsActiveInFluidFlowMode;
                    break;
                case Dynamics:
                    eqnStatus = IsActiveInDynamicsMode;
                    break;
            }

            var sim = (Simulation)((ModelKernel)this.Owner).GetSimulation();
            if (eqnStatus)
            {
                // Indexer assignment adds or replaces, so calling this again for an active
                // equation does not duplicate the entry.
                sim.PrimaryKeyEquationDictionary[ObjectId] = this;
            }
            else
            {
                // Inactive equations drop their missing-variable list, get the Disabled status
                // with a fixed message, and leave the dictionary; Remove does nothing if the id
                // was not present.
                ResetMissingVariables();
                this.SetSolvedStatus(Disabled,
                    "This equation is not active in current simulation mode");
                sim.PrimaryKeyEquationDictionary.Remove(ObjectId);
            }

            // Runs in both branches, after the active or disabled handling.
            SetDerOpErrorForFlowsheetEquations();
        }

        /// <summary>
        /// Point represents start point. Usually left top point of control
        /// </summary>
        public Point StartPoint
        {
            get => graphicalObject.StartPoint;
            set => graphicalObject.StartPoint = value;
        }

        /// <summary>
        /// Point represents start point. Usually left top point of control
        /// </summary>
        public Point EndPoint
        {
            get => graphicalObject.EndPoint;
            set => graphicalObject.EndPoint = value;
        }
    }
}
