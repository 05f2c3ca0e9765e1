/*
 * Holds a thermo diagram's per-component composition and curve results, and recalculates them only
 * when the fluid or the generated specification changes. Calculate is the central path: it
 * refreshes connections, rebuilds the composition table when the fluid's revision or identity
 * changed, builds the subclass's XML specification, and hands it with the fluid to
 * ThermoDiagram.Calculate, which fills the shared curveResults list. The cached specification,
 * fluid revision and fluid id decide whether a call recomputes anything. Reading Results triggers
 * Calculate. Property setters bump Revision.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ixvoto.RuleEngine;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Resources;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.Shared.Plot2D;
using static SimCentral.Server.Shared.SimObject;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SolutionEngine.SolutionEngine;

namespace SimCentral.Server.SimulationBuilding.Engineering.ThermoDiagrams
{
    public abstract class InternalThermoDiagramBase : GraphicalObject, IInternalThermoDiagramBase
    {
        /// <summary>
        /// Sixteen legend positions offered through LegendList, in this order; the constructor
        /// picks the outer upper centre entry as the default.
        /// </summary>
        private static readonly IReadOnlyCollection<string> LegendDockingOptions = new[]
        {
            StringResources.LegendNone,
            StringResources.LegendCenter,
            StringResources.LegendLowerLeft,
            StringResources.LegendLowerRight,
            StringResources.LegendLowerCenter,
            StringResources.LegendUpperLeft,
            StringResources.LegendUpperRight,
            StringResources.LegendUpperCenter,
            StringResources.LegendOuterLowerLeft,
            StringResources.LegendOuterLowerRight,
            StringResources.LegendOuterLowerCenter,
            StringResources.LegendOuterCenterLeft,
            StringResources.LegendOuterCenterRight,
            StringResources.LegendOuterUpperLeft,
            StringResources.LegendOuterUpperRight,
            StringResources.LegendOuterUpperCenter,
        };
        
        public const string GroupAttribute = "Group";
        public const string NoGroup = "$NoGroup";
        public const string VarType = "VarType";
        /// <summary>
        /// Prefix for single-point names; its twelve characters are what ExtractNameOfSinglePoint
        /// strips.
        /// </summary>
        public const string SinglePoint = "SinglePoint.";

        /// <summary>
        /// Compared with FluidType.Revision in IsFluidUpdated. Calculate overwrites it after
        /// building a specification and sets it to 0 when the diagram or fluid is missing.
        /// </summary>
        private int cachedRevisionOfFluidType = -99;

        public int cachedRevisionOfConnection;
        /// <summary>
        /// Set outside this class to force a composition rebuild on the next Calculate;
        /// UpdateComponentsForFluidChanges clears it.
        /// </summary>
        public bool connectionCompositionUpdate;
        
        public abstract IFluidType FluidType { get; }
        
        public abstract IReadOnlyDictionary<string, (double Value, bool FixedValue)>
            FluidComponentDictionary { get; }

        private readonly List<ICurveResult> curveResults = new List<ICurveResult>();
        private string title;

        /// <summary>
        /// Per-component value and flag. An entry whose flag is true is copied unchanged when the
        /// fluid changes instead of being recomputed.
        /// </summary>
        protected Dictionary<string, (double composition, bool MolarFracBasis)> fluidComposition
            = new Dictionary<string, (double, bool)>();
        protected SolutionEngine.SolutionEngine.Basis compositionBasis;
        protected string legend;
        protected abstract double[] GetPureComponentProperties();
        
        public abstract IThermoDiagram ThermoDiagram { get; }

        protected InternalThermoDiagramBase(ISimObject owner, string name, ItemTypes type) : base(owner, name, type)
        {
            title = Name;
            legend = StringResources.LegendOuterUpperCenter;
        }

        public bool Calculate()
        {
            // The cast throws if the owner's owner is not an ISimulation.
            var simulation = (ISimulation) Owner.Owner;
            UpdateConnections();

            // With no diagram or fluid, stale curves are dropped and the revision marker is reset,
            // so the next call with a fluid counts as a fluid update.
            if (ThermoDiagram == null || FluidType == null)
            {
                curveResults?.Clear();
                cachedRevisionOfFluidType = 0;
                return false;
            }
            // Evaluated before the cache fields are overwritten below, so it reflects the state
            // left by the previous call.
            var fluidUpdate = IsFluidUpdated();
            if (fluidUpdate || connectionCompositionUpdate)
            {
                UpdateComponentsForFluidChanges();
            }

            var specificationInXml = GenerateSpecificationInXml();
            // An empty specification still syncs the cache and clears curves. updated stays false,
            // so the call returns false.
            if (string.IsNullOrEmpty(specificationInXml))
            {
                CachedSpecificationInXml = specificationInXml;
                cachedRevisionOfFluidType = FluidType.Revision;
                CachedFluidId = FluidType.ObjectId;
                curveResults.Clear();
            }

            var updated = false;
            // Recomputes only on a non-empty specification that differs ordinally from the cached
            // one, or on a fluid revision or id change.
            if (!string.IsNullOrEmpty(specificationInXml) && (!specificationInXml.Equals(CachedSpecificationInXml, StringComparison.Ordinal) || fluidUpdate))
            {
                CachedSpecificationInXml = specificationInXml;
                cachedRevisionOfFluidType = FluidType.Revision;
                CachedFluidId = FluidType.ObjectId;
                curveResults.Clear();
                
                ((ISimulation) TopObject).GetLogManager().SetLog("Thermo Diagrams", string.Empty);

                // The cache is already updated here, so a later call with the same specification
                // and an unchanged fluid skips the calculation.
                if (!IsFluidValid)
                    return false;

                updated = ThermoDiagram.Calculate(FluidType, specificationInXml, curveResults);
                if (updated)
                {
                    ErrorMessage = GetErrorMessageAfterUpdatingCurveResults();
                }
                else
                {
                    ErrorMessage = $"Failed to calculate ThermoDiagram {Name}, review your fluid definition.";
                }
                // A non-empty message is written to both the error log and the simulation's
                // "Thermo Diagrams" log; the log was cleared above, so an old message does not
                // linger.
                if (ErrorMessage != string.Empty)
                {
                    LogUtilities.LogError(ErrorMessage);
                    ((ISimulation) TopObject).GetLogManager().SetLog("Thermo Diagrams", ErrorMessage);
                }
            }
            return updated;
        }

        public virtual void UpdateConnections()
        { }

        public virtual void UpdateComponentsForFluidChanges()
        {
            if (FluidType != null)
            {
                AddOrUpdateFluidComponentsFromFluidType();
                DeleteFluidComponentsWhichDoNotExistInFluidType();
            }
            else
                fluidComposition.Clear();

            // Clearing the flag stops the next Calculate from rebuilding again when nothing else
            // changed.
            connectionCompositionUpdate = false;
            Revision++;
        }

        private void AddOrUpdateFluidComponentsFromFluidType()
        {
            var swBase = GetPureComponentProperties();
            var temp = new Dictionary<string, (double, bool)>();
            var counter = 0;
            // counter indexes connectionCompositions and Mw by position in SequenceId order, so
            // both lists must follow that order and hold at least one entry per component.
            // Example: on a mass basis, a composition of 0.2 with Mw 44 is stored as 8.8.
            foreach (var fluidComponent in FluidType.FluidComponentDictionary.OrderBy(a => a.SequenceId))
            {
                var composition = fluidComponent.Composition;
                if (connectionCompositions != null && configurationBasis == ConfigurationBasis.Connection)
                {
                    composition = connectionCompositions[counter];
                }
                temp.Add(fluidComponent.Name,
                    compositionBasis == Basis.Mass && Mw != null
                        ? (composition * Mw[counter], false)
                        : (composition, false));

                // Overwrites the value just computed with the old entry if that entry's flag is
                // true.
                if (fluidComposition.ContainsKey(fluidComponent.Name) && fluidComposition[fluidComponent.Name].MolarFracBasis)
                {
                    temp[fluidComponent.Name] = fluidComposition[fluidComponent.Name];
                }
                counter++;
            }

            // Replacing the dictionary drops any key that is not in the fluid type.
            fluidComposition = temp;
        }

        private void DeleteFluidComponentsWhichDoNotExistInFluidType()
        {
            // ToList copies the keys first, so entries can be removed without changing the
            // collection being enumerated.
            foreach (var name in fluidComposition.Keys.Where(e => !FluidType.FluidComponentDictionary.Contains(e))
                .ToList())
            {
                fluidComposition.Remove(name);
            }
        }

        /// <summary>
        /// Unlike the update path, this discards flagged entries and ignores connection
        /// compositions, using only the fluid type's own compositions.
        /// </summary>
        protected virtual void ResetFluidComponentsFromFluidType()
        {
            fluidComposition.Clear();
            if (FluidType == null)
                return;
            if (Mw != null && compositionBasis == SolutionEngine.SolutionEngine.Basis.Mass)
            {
                var counter = 0;
                foreach (var fluidComponent in FluidType.FluidComponentDictionary.OrderBy(a => a.SequenceId))
                {
                    fluidComposition.Add(fluidComponent.Name,
                        (fluidComponent.Composition * Mw[counter], false));
                    counter++;
                }
            }
            else
            {
                foreach (var fluidComponent in FluidType.FluidComponentDictionary.OrderBy(a => a.SequenceId))
                {
                    fluidComposition.Add(fluidComponent.Name,
                        (fluidComponent.Composition, false));
                }
            }
        }

        public string Title
        {
            get => title;
            // Each assignment bumps Revision, even when the value is unchanged.
            set
            {
                title = value;
                Revision++;
            }
        }

        public virtual string ExcelTitle => title;

        public string Legend
        {
            get => legend;
            set
            {
                legend = value;
                Revision++;
            }
        }

        public IReadOnlyCollection<string> LegendList => LegendDockingOptions;

        public IReadOnlyList<ICurveResult> Results
        {
            // Each read runs Calculate. It recomputes only when the specification or fluid
            // changed, otherwise it returns the cached list.
            get
            {
                Calculate();
                return curveResults;
            }
        }

        public string CachedSpecificationInXml { get; private set; }

        public long CachedFluidId { get; private set; }

        public string ErrorMessage { get; private set; }

        private bool IsFluidUpdated()
        {
            // A change is detected when the revision differs or a different fluid object (by
            // ObjectId) is assigned.
            return cachedRevisionOfFluidType != FluidType.Revision || CachedFluidId != FluidType.ObjectId;
        }

        public Stream GenerateExcelFile()
        {
            // The generator is disposed once GenerateDiagram returns.
            using (var generator = new ThermoDiagramExcelGenerator(this))
            {
                return generator.GenerateDiagram();
            }
        }

        public string GetDisplayUnits(string varType)
        {
            return SimObjectExtension.GetDisplayUnits(this, varType);
        }

        public string GetInternalUnits(string varType)
        {
            return SystemVariableTypes.GetInternalUnits(varType);
        }

        public Dictionary<string, double> GetGraphicalDoubles()
        {
            if (this == null)
            {
                return null;
            }
            return DoublesDictionary;
        }

        public void SetGraphicalDoubles(Dictionary<string, double> graphicalDoubles)
        {
            // An empty dictionary leaves Revision untouched; a null argument throws when Count is
            // read.
            if (graphicalDoubles.Count > 0)
            {
                UpdateDoubles(graphicalDoubles);
                Revision++;
            }
        }

        public Dictionary<string, string> GetGraphicalStrings()
        {
            if (this == null)
            {
                return null;
            }
            return StringsDictionary;
        }

        public void SetGraphicalStrings(Dictionary<string, string> graphicalStrings)
        {
            // Same rule as SetGraphicalDoubles: only a non-empty dictionary is applied and bumps
            // Revision.
            if (graphicalStrings.Count > 0)
            {
                UpdateStrings(graphicalStrings);
                Revision++;
            }
        }

        /// <summary>
        /// Per-component values read by position in SequenceId order; null disables the mass-basis
        /// scaling.
        /// </summary>
        protected IReadOnlyList<double> Mw { get; set; }

        public ConfigurationBasis configurationBasis { get; set; }

        /// <summary>
        /// Used in place of the fluid's own compositions only when configurationBasis is
        /// Connection.
        /// </summary>
        protected IReadOnlyList<double> connectionCompositions { get; set; }

        protected IReadOnlyList<ICurveResult> CurveResults => curveResults;

        public static string ExtractNameOfSinglePoint(string singlePoint)
        {
            // Drops the first twelve characters, the length of SinglePoint. An input shorter than
            // that makes Substring throw.
            return singlePoint.Substring(12);
        }

        /// <summary>
        /// An empty or null return makes Calculate clear curves without calling the diagram.
        /// </summary>
        protected abstract string GenerateSpecificationInXml();
        protected abstract string GetErrorMessageAfterUpdatingCurveResults();

        /// <summary>
        /// Checked in Calculate after a change is detected; false returns before
        /// ThermoDiagram.Calculate runs.
        /// </summary>
        public virtual bool IsFluidValid => true;
        public abstract IEnumerable<SinglePointDefinition> SinglePointsDefinitions { get; }
        public abstract Basis CompositionBasis { get; set; }
    }
}
