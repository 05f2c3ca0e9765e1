/*
 * Defines an equation that also carries a canvas graphic and records in which simulation modes
 * (Process, FluidFlow, Dynamics) it takes part. All position, size and key/value graphic members
 * forward to an injected graphical object. Each mode flag changes only on a real change; when it
 * does, it asks the top object to re-analyze and re-solve and increments Revision. The constructor
 * turns on the flag for the simulation's current mode, and CanEquationBePartOfSolution reads the
 * flag for that mode. VariableArrayInfo and VariableInfo are plain property holders for variable
 * arrays and single variable data.
 */
using System;
using System.Collections.Generic;
using Ixvoto.Math;
using MoreLinq;
using Newtonsoft.Json;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Repository.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Interfaces;
using NextGenServices.Contract.ISimSessionService.Messages;
using Ixvoto.WWTG.Objects;

namespace SimCentral.Server.SimulationBuilding.Engineering.Equations
{
    /// <summary>
    /// This is the equation graphic object, it handles graphical placement.
    /// </summary>
    // ReSharper disable once InconsistentNaming
    [Obsolete("Equation is deprecated in perf, replace with usage of NewCode.Equation")]
    public class FlowsheetEquation : EquationInstance, IFlowsheetEquation
    {
        /// <summary>
        /// Maps mode names to property names. The values match the switch cases in
        /// UpdateForActiveSimulationMode, so a looked-up value can be passed straight to that
        /// method.
        /// </summary>
        public static readonly IReadOnlyDictionary<string, string> ModeToPropertyMapping = new Dictionary<string, string>
        {
            {"Process", nameof(IsActiveInProcessMode)},
            {"FluidFlow", nameof(IsActiveInFluidFlowMode)},
            {"Dynamics", nameof(IsActiveInDynamicsMode)},
        };

        /// <summary>
        /// Target of every graphical member; the instance is fixed at construction.
        /// </summary>
        private readonly ICanvasGraphicalObject graphicalObject;

        public const double DefaultWidth = 140.0;
        public const double DefaultHeight = 30.0;
        /// <summary>
        /// These flags start false until the constructor enables the one for the current mode.
        /// </summary>
        private bool isActiveInProcessMode;
        private bool isActiveInDynamicsMode;
        private bool isActiveInFluidFlowMode;

        /// <summary>
        /// Builds a default graphical object on the same owner with the "ParentCanvas" string.
        /// </summary>
        public FlowsheetEquation(ISimObject owner, string name, string formula)
            : this(owner, name, formula, new Graphical.GraphicalObject(owner, "ParentCanvas"))
        {
        }

        public FlowsheetEquation(ISimObject owner, string name, string formula, ICanvasGraphicalObject graphicalObject)
            : base(owner, name, formula)
        {
            // Assigned before mode activation, so the object is fully set before any setter runs.
            // Activation goes through the property setter and so requests a solve and increments
            // Revision during construction.
            this.graphicalObject = graphicalObject;
            MakeEquationActiveInCurrentSimulationMode();
        }

        public bool IsActiveInProcessMode
        {
            get { return isActiveInProcessMode; }
            set
            {
                // Setting the same value again does nothing: no solve request and no revision
                // change.
                if (IsActiveInProcessMode != value)
                {
                    isActiveInProcessMode = value;
                    RequestAnalyzeAndSolve();
                    Revision++;
                }
            }
        }

        public bool IsActiveInDynamicsMode
        {
            get { return isActiveInDynamicsMode; }
            set
            {
                if (isActiveInDynamicsMode != value)
                {
                    isActiveInDynamicsMode = value;
                    RequestAnalyzeAndSolve();
                    Revision++;
                }
            }
        }

        public bool IsActiveInFluidFlowMode
        {
            get { return isActiveInFluidFlowMode; }
            set
            {
                if (isActiveInFluidFlowMode != value)
                {
                    isActiveInFluidFlowMode = value;
                    RequestAnalyzeAndSolve();
                    Revision++;
                }
            }
        }

        /// <summary>
        /// An equation is offered to the solver only while it is active in the current mode.
        /// </summary>
        public override bool CanEquationBePartOfSolution => IsActiveInCurrentSimulationMode();

        public static implicit operator Graphical.GraphicalObject(FlowsheetEquation fsEqn)
        {
            // Uses an explicit cast, so it throws InvalidCastException if the injected object is
            // not a Graphical.GraphicalObject.
            return (Graphical.GraphicalObject) fsEqn.graphicalObject;
        }

        public override bool IsActiveInCurrentSimulationMode()
        {
            var mode = ((ISimulationInternal) (Simulations.ISimulation) TopObject).CurrentSimulationMode;
            // Only the flag matching the current mode counts. Example: mode FluidFlow with only
            // the Process flag set returns false, and any other mode value also returns false.
            return (mode == SimulationMode.Process && IsActiveInProcessMode) ||
                   (mode == SimulationMode.FluidFlow && IsActiveInFluidFlowMode) ||
                   (mode == SimulationMode.Dynamics && IsActiveInDynamicsMode);
        }

        /// <summary>
        /// Expects a property name such as "IsActiveInProcessMode", not a mode name like "Process";
        /// unknown names are ignored without error.
        /// </summary>
        public void UpdateForActiveSimulationMode(string mode, bool value)
        {
            switch (mode)
            {
                case "IsActiveInProcessMode":
                    IsActiveInProcessMode = value;
                    break;
                case "IsActiveInDynamicsMode":
                    IsActiveInDynamicsMode = value;
                    break;
                case "IsActiveInFluidFlowMode":
                    IsActiveInFluidFlowMode = value;
                    break;
            }
        }

        private void RequestAnalyzeAndSolve()
        {
            SetNeedsSolveAnalyzeForTopObject(true, true, true);
        }

        private void MakeEquationActiveInCurrentSimulationMode()
        {
            // Reads the mode through Owner.TopObject, so the owner's top object must be a
            // simulation implementing ISimulationInternal or the cast throws. A mode outside the
            // three cases leaves all flags false.
            switch (((ISimulationInternal) (Simulations.ISimulation) Owner.TopObject).CurrentSimulationMode)
            {
                case SimulationMode.Process:
                    IsActiveInProcessMode = true;
                    break;
                case SimulationMode.FluidFlow:
                    IsActiveInFluidFlowMode = true;
                    break;
                case SimulationMode.Dynamics:
                    IsActiveInDynamicsMode = true;
                    break;
            }
        }

        public void UpdateDoubles(Dictionary<string, double> dictionary) => graphicalObject.UpdateDoubles(dictionary);

        public void UpdateStrings(Dictionary<string, string> dictionary) => graphicalObject.UpdateStrings(dictionary);

        /// <summary>
        /// Strings are applied before doubles, and a null dictionary is skipped. Revision is
        /// incremented once per call, even when both dictionaries are null.
        /// </summary>
        public void SetGraphicalPositionSize(Dictionary<string, double> doubles, Dictionary<string, string> strings)
        {
            if (strings != null)
            {
                foreach (var item in strings)
                {
                    ((Graphical.GraphicalObject) graphicalObject).SetSValue(item.Key, item.Value);
                }
            }
            if (doubles != null)
            {
                foreach (var item in doubles)
                {
                    ((Graphical.GraphicalObject) graphicalObject).SetDValue(item.Key, item.Value);
                }
            }

            Revision++;
        }

        public Dictionary<string, double> DoublesDictionary => graphicalObject.DoublesDictionary;

        public Dictionary<string, double> DoublesDictionaryRaw => graphicalObject.DoublesDictionaryRaw;

        public Dictionary<string, string> StringsDictionary => graphicalObject.StringsDictionary;

        public string GetSValue(string key) => graphicalObject.GetSValue(key);

        public double GetDValue(string key) => graphicalObject.GetDValue(key);

        public bool ContainsDouble(string key) => graphicalObject.ContainsDouble(key);

        public void SetDValue(string key, double value) => graphicalObject.SetDValue(key, value);

        public void SetSValue(string key, string value) => graphicalObject.SetSValue(key, value);

        public void UpdateStartAndEndPoints(IReadOnlyDictionary<string, double> myDoubles)
            => graphicalObject.UpdateStartAndEndPoints(myDoubles);

        public bool TryGetDoubleValue(string key, out double value) => graphicalObject.TryGetDoubleValue(key, out value);

        public Point StartPoint
        {
            get { return graphicalObject.StartPoint; }
            set { graphicalObject.StartPoint = value; }
        }

        public Point EndPoint
        {
            get { return graphicalObject.EndPoint; }
            set { graphicalObject.EndPoint = value; }
        }

        /// <summary>
        /// Reads the mode live from the top object each time rather than caching it.
        /// </summary>
        public SimulationMode CurrentSimulationMode => ((ISimulationInternal) (Simulations.ISimulation) TopObject).CurrentSimulationMode;

        public void GetAndSetFlowsheetEquationStatus()
        {
            throw new NotImplementedException("This class is not supposed to be used in New perf code base");
        }
    }

    /// <summary>
    /// Holds component, stream and integer variable arrays with index names and fluid properties;
    /// every property stays null until assigned.
    /// </summary>
    public class VariableArrayInfo
    {
        public List<IVariableInstance> ComponentArray { get; set; }
        public List<IVariableInstance> StreamArray { get; set; }
        public List<IVariableInstance> IntegerArray { get; set; }
        public Dictionary<string, List<string>> ContainerElementsIndexNames { get; set; }
        public Dictionary<string, Dictionary<string, double>> FluidProperty { get; set; }
    }

    /// <summary>
    /// Describes one variable: its vector type, index names, values, owning port or submodel name
    /// and dimension; unset lists are null.
    /// </summary>
    public class VariableInfo : IVariableInfo
    {
        public VariableVectorType VarType { get; set; }
        public List<string> VariableIndices { get; set; }
        public List<double> VariableValues { get; set; }
        public string PortOrSubModelName { get; set; }
        public string Dimension { get; set; }
    }
}
