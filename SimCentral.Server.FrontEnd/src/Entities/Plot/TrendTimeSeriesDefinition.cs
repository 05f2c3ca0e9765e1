/*
 * Serializes a single trend time series for auto-complete. It merges the series' own display
 * settings with details read from the simulation object it references by its cached reference
 * name. GetJson calls the out-parameter GetTimeSeriesObject, which calls
 * GetTimeSeriesObjectProperties. That method resolves the referenced object through
 * GetTimeSeriesReferenceObject and, for a parameter or variable, reads its internal unit, type,
 * display unit and description. The second GetTimeSeriesObject builds the result, and through
 * GetModelObject it resolves the reference again to find the owning model instance or connector.
 * Resolving the reference also calls CompareAndUpdateRevision on the series, so each serialization
 * has that side effect.
 */
namespace SimCentral.Server.FrontEnd.Entities.Plot
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using SimCentral.Server.FrontEnd.References;
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Engineering;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
    using SimCentral.Server.SimulationBuilding.Engineering.Trends;
    using SimCentral.Server.SimulationBuilding.Interfaces;

    using Ixvoto.Utilities;

    using static SimCentral.Server.FrontEnd.Entities.GraphicalObjectDefinition;

    [Export("Entity", typeof(IEntitySerializer))] // This is used by Auto-Complete to get the json
    [Export(typeof(IEntityDefinition))] // This is used by the Entities Factory and Manager, to collect the definition
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class TrendTimeSeriesDefinition : IEntitySerializer, IEntityDefinition
    {
        /// <inheritdoc />
        public SimObject.ItemTypes RelatedType => SimObject.ItemTypes.TrendTimeSeries;

        /// <inheritdoc />
        public string Name => "TrendTimeSeries";

        /// <inheritdoc />
        public GraphicalObjectDefinition GraphicalObjectDefinition => None;

        /// <inheritdoc />
        object IEntitySerializer.GetJson(ISimObject simObject)
        {
            // Anything that is not a TrendTimeSeries gets a minimal object in which Handle and
            // ObjectId carry the same value. The method is an explicit interface implementation,
            // so it is reachable only through IEntitySerializer.
            if (!(simObject is TrendTimeSeries timeSeries))
            {
                return new
                {
                    Handle = simObject.ObjectId,
                    simObject.ItemTypeString,
                    simObject.ObjectId,
                    simObject.Name
                };
            }

            // The return value is the referenced object's internal unit; all out values stay null
            // when the reference cannot be resolved.
            var internalUnit = GetTimeSeriesObject(timeSeries, out var varType, out var simObjectDisplayUnit,
                out var timeSeriesObject);

            return GetTimeSeriesObject(simObject, timeSeriesObject, timeSeries, internalUnit, varType,
                simObjectDisplayUnit);
        }

        /// <summary>
        /// Unpacks the first three tuple items. When the tuple is null, the returned unit, both out
        /// strings and the tuple itself are all null.
        /// </summary>
        private static string GetTimeSeriesObject(TrendTimeSeries timeSeries, out string varType,
            out string simObjectDisplayUnit, out Tuple<string, string, string, string, long> timeSeriesObject)
        {
            string internalUnit = null;
            varType = null;
            simObjectDisplayUnit = null;
            timeSeriesObject = GetTimeSeriesObjectProperties(timeSeries);

            if (timeSeriesObject != null)
            {
                internalUnit = timeSeriesObject.Item1;
                varType = timeSeriesObject.Item2;
                simObjectDisplayUnit = timeSeriesObject.Item3;
            }

            return internalUnit;
        }

        /// <summary>
        /// This gets a plot time series as a generic object.
        /// </summary>
        /// <param name="simObject">The simulation object.</param>
        /// <param name="timeSeriesObject">A tuple containing the object properties from the referenced object.</param>
        /// <param name="timeSeries">The time series.</param>
        /// <param name="internalUnit">The internal unit.</param>
        /// <param name="varType">The variable type of the referenced object.</param>
        /// <param name="simObjectDisplayUnit">The display unit of the referenced object.</param>
        private static object GetTimeSeriesObject(ISimObject simObject,
            Tuple<string, string, string, string, long> timeSeriesObject, TrendTimeSeries timeSeries,
            string internalUnit, string varType, string simObjectDisplayUnit)
        {
            // The series' TopObject must be an ISimulation, and the key below further casts it to
            // ISimulationInternal to reach MainIFlowsheet.
            var simulation = (ISimulation)timeSeries.TopObject;

            // ReferenceKey falls back to 0 when nothing was resolved. Description prefers the
            // referenced object's text over the series' own. VariablePrimaryKey joins the
            // simulation name, the main flowsheet name and the reference name with dots; for
            // example Sim1, Main and P1.T give Sim1.Main.P1.T.
            return new
            {
                ReferenceKey = timeSeriesObject?.Item5 ?? 0,
                ItemType = timeSeries.ItemTypeString,
                ObjectKey = timeSeries.HandleKey().Handle,
                VariablePrimaryKey = simulation.Name + "." + ((ISimulationInternal)simulation).MainIFlowsheet.Name + "." + timeSeries.CachedReferenceName,
                timeSeries.SequenceId,
                timeSeries.DisplayUnit,
                timeSeries.IsUnitsSetByUser,
                timeSeries.Min,
                timeSeries.Max,
                timeSeries.Auto,
                timeSeries.Axis,
                timeSeries.IsFirst,
                timeSeries.SeriesColor,
                Description = timeSeriesObject != null ? timeSeriesObject.Item4 : timeSeries.Description,
                InternalUnit = internalUnit,
                VarType = varType,
                ReferencesType = SimObject.ItemTypeName(timeSeries.ReferencesType),
                SimObjectDisplayUnit = simObjectDisplayUnit,
                ModelObjectKey = GetModelObject(simulation, timeSeries)
            };
        }

        /// <summary>
        /// Returns null only when the reference cannot be resolved. A resolved object that is
        /// neither a Parameter nor a Variable still yields a tuple, with null strings but its real
        /// ObjectId.
        /// </summary>
        private static Tuple<string, string, string, string, long> GetTimeSeriesObjectProperties(
            TrendTimeSeries timeSeries)
        {
            var referenceObject = GetTimeSeriesReferenceObject(timeSeries);
            string internalUnit = null;
            string varType = null;
            string defaultDisplayUnit = null;
            string description = null;

            if (referenceObject != null)
            {
                var objectId = referenceObject.ObjectId;

                if (referenceObject.ItemType == SimObject.ItemTypes.Parameter)
                {
                    // Parameters and variables expose their type under different members,
                    // ParameterType and VarType, which both end up in the tuple's second item.
                    var parameterInstance = (IParameterInstance)referenceObject;
                    internalUnit = parameterInstance.InternalUnit;
                    varType = parameterInstance.ParameterType;
                    defaultDisplayUnit = parameterInstance.DisplayUnits;
                    description = ((ISimObject)parameterInstance).Description;
                }
                else if (referenceObject.ItemType == SimObject.ItemTypes.Variable)
                {
                    var variableInstance = (IVariableInstance)referenceObject;
                    internalUnit = variableInstance.InternalUnit;
                    varType = variableInstance.VarType;
                    defaultDisplayUnit = variableInstance.DisplayUnits;
                    description = ((ISimObject)variableInstance).Description;
                }

                return GetTimeSeriesObjectProperties(timeSeries, referenceObject, internalUnit, varType,
                    defaultDisplayUnit, description, objectId);
            }

            return null;
        }

        private static Tuple<string, string, string, string, long> GetTimeSeriesObjectProperties(
            TrendTimeSeries timeSeries, ISimObject referenceObject, string internalUnit, string varType,
            string defaultDisplayUnit, string description, long objectId)
        {
            // The revision comparison runs every time the properties are gathered, which means on
            // every GetJson call for a resolvable series.
            timeSeries.CompareAndUpdateRevision(referenceObject);

            return new Tuple<string, string, string, string, long>(internalUnit, varType, defaultDisplayUnit,
                description, objectId);
        }

        private static ISimObject GetTimeSeriesReferenceObject(TrendTimeSeries timeSeries)
        {
            // The object two levels up the series' owner chain must be a NewCode.Flowsheet, or the
            // cast throws. The reference is then looked up by name in that flowsheet's simulation.
            var simulation = ((NewCode.Flowsheet)timeSeries.Owner.Owner).Simulation;

            return ReferenceObject.GetReferenceObject(timeSeries, timeSeries.CachedReferenceName, (ISimulationInternal)simulation);
        }

        /// <inheritdoc />
        public IReadOnlyCollection<string> GetStringAndEnumProperties()
        {
            // These names match members of the anonymous object. ReferenceKey is listed separately
            // as a long, and Min and Max as doubles.
            return new List<string>
            {
                "DisplayUnit",
                "Axis",
                "Description",
                "SeriesColor",
                "VarType",
                "SimObjectDisplayUnit",
                "InternalUnit",
                "ReferencesType",
                "VariablePrimaryKey"
            };
        }

        /// <inheritdoc />
        public IReadOnlyCollection<string> GetIntProperties()
        {
            return null;
        }

        /// <inheritdoc />
        public IReadOnlyCollection<string> GetBoolProperties()
        {
            return new List<string>
            {
                "IsUnitsSetByUser",
                "Auto",
                "IsFirst"
            };
        }

        /// <inheritdoc />
        public IReadOnlyCollection<string> GetArrayObjectProperties()
        {
            return null;
        }

        /// <inheritdoc />
        public IReadOnlyCollection<string> GetObjectProperties()
        {
            return null;
        }

        /// <inheritdoc />
        public IReadOnlyCollection<string> GetDoubleProperties()
        {
            return new List<string>
            {
                "Min",
                "Max"
            };
        }

        /// <inheritdoc />
        public IReadOnlyCollection<string> GetLongProperties()
        {
            return new List<string>
            {
                "ReferenceKey"
            };
        }

        /// <inheritdoc />
        public IReadOnlyCollection<string> GetDictionaryProperties()
        {
            return null;
        }

        /// <summary>
        /// Returns 0 when the reference cannot be resolved. Otherwise the text before the first dot
        /// of the reference name is looked up first as a model instance and then as a connector.
        /// For Pump1.Speed the lookup uses Pump1.
        /// </summary>
        private static long GetModelObject(ISimulation simulation, TrendTimeSeries timeSeries)
        {
            if (GetTimeSeriesReferenceObject(timeSeries) != null)
            {
                var cachedReferenceName = timeSeries.CachedReferenceName;

                var indexOf = cachedReferenceName.IndexOf('.');

                // A name with no dot gives -1 and selects the main flowsheet's own Model. A name
                // starting with a dot gives 0, skips both branches and returns 0, as does a prefix
                // that matches neither a model instance nor a connector.
                if (indexOf > 0)
                {
                    var modelObjectName = cachedReferenceName.Substring(0, indexOf);

                    var modelInstance = ((NewCode.Flowsheet)simulation.MainFlowsheet).FindModelInstance(modelObjectName);

                    if (modelInstance != null)
                    {
                        return modelInstance.ObjectId;
                    }

                    var connector = ((NewCode.Flowsheet)simulation.MainFlowsheet).FindConnectorByName(modelObjectName);

                    if (connector != null)
                    {
                        return connector.ObjectId;
                    }
                }
                else
                {
                    return ((NewCode.Flowsheet)simulation.MainFlowsheet).Model.ObjectId;
                }
            }

            return 0;
        }
    }
}
