/*
 * Builds per-item-type lists of string, int, bool, object, object-array, double, long and
 * dictionary properties for the base comparer to check. It then turns one item's current JSON and
 * its reference JSON into a change record. Each map starts with built-in entries for types such as
 * Model, Connector, Variable and Parameter, and every MEF-imported entity definition may then
 * supply its own list under its name. CreateDiffObjects runs the comparisons and can hand canvas
 * graphics to a lazily created graphical comparer. Only when some difference was recorded does it
 * attach identifying fields from the current object; otherwise it returns null. Graphical
 * comparison can be turned on only through the protected constructor.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Newtonsoft.Json.Linq;
using SimCentral.Server.FrontEnd.Entities;

namespace SimCentral.Server.FrontEnd.IBrowseImplementation.ObjectFactories
{
    /// <summary>
    /// Exported under its concrete type with the NonShared policy, so each import gets its own
    /// instance, with its own maps and its own lazily built graphical comparer.
    /// </summary>
    [Export(typeof(HierarchialAttributesComparer))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class HierarchialAttributesComparer : AttributesComparer
    {
        /// <summary>
        /// Fixed at construction. It decides whether model, connector and variable-reference
        /// graphics are put in the dictionary map and whether CreateDiffObjects calls the graphical
        /// comparer.
        /// </summary>
        private readonly bool canCompareGraphicalAttributes;
        /// <summary>
        /// Read only while the constructor builds the maps and the graphical type lists.
        /// </summary>
        private readonly IList<IEntityDefinition> registeredEntities;
        /// <summary>
        /// Created on first use in AddGraphicalAttributesUpdatedIfAny and then reused for every
        /// later item on this instance; it stays null while graphics are not compared.
        /// </summary>
        private AttributesComparer graphicalAttributesComparer;

        /// <summary>
        /// The public import path always passes false, so graphics are compared as dictionary text.
        /// </summary>
        [ImportingConstructor]
        public HierarchialAttributesComparer([ImportMany] IEntityDefinition[] registeredEntities)
            : this(registeredEntities, false)
        {
        }

        /// <summary>
        /// A derived type passes true here to compare canvas graphics through the graphical
        /// comparer instead of the dictionary map.
        /// </summary>
        protected HierarchialAttributesComparer(IEntityDefinition[] registeredEntities, bool canCompareGraphicalAttributes)
        {
            // Must be assigned before the map builders run, because AddDictionaryPropertyMap reads
            // it.
            this.canCompareGraphicalAttributes = canCompareGraphicalAttributes;
            this.registeredEntities = registeredEntities;
            
            // Each builder first adds its built-in entries and then lets registered entities
            // replace entries by name, so built-ins must be in place before the entity loop runs.
            this.AddStringPropertyMap();
            this.AddIntPropertyMap();
            this.AddBoolPropertyMap();
            this.AddArrayObjectPropertyMap();
            this.AddObjectPropertyMap();
            this.AddDoublePropertyMap();
            this.AddLongPropertyMap();
            this.AddDictionaryPropertyMap();

            // Runs last. The lists it fills are read only later, when the graphical comparer is
            // first created.
            this.AddGraphicalContainerAndObjectMap();
        }

        /// <summary>
        /// Model, Connector and Flowsheet are containers, and VariableReference and Equation are
        /// graphical objects. A registered entity joins one list according to its
        /// GraphicalObjectDefinition, and one with any other value joins neither. The lists later
        /// decide under which key graphical differences are stored.
        /// </summary>
        private void AddGraphicalContainerAndObjectMap()
        {
            graphicalContainerList.Add("Model");
            graphicalContainerList.Add("Connector");
            graphicalContainerList.Add("Flowsheet");

            graphicalObjectList.Add("VariableReference");
            graphicalObjectList.Add("Equation");

            foreach (IEntityDefinition entity in this.registeredEntities)
            {
                // The switch has no default, so an entity whose definition matches neither case is
                // left out of both lists.
                switch (entity.GraphicalObjectDefinition)
                {
                    case GraphicalObjectDefinition.GraphicalObject:
                        graphicalObjectList.Add(entity.Name);
                        break;
                    case GraphicalObjectDefinition.GraphicalContainer:
                        graphicalContainerList.Add(entity.Name);
                        break;
                }
            }
        }

        private void AddLongPropertyMap()
        {
            itemLongPropertiesMap.Add("Model", new List<string> { "ConnectorId" });
            itemLongPropertiesMap.Add("Connector", new List<string> { "FromPortId", "ToPortId" });
            // Registered entities may add or replace long properties for their own type.
            foreach (IEntityDefinition entity in this.registeredEntities)
            {
                IReadOnlyCollection<string> list = entity.GetLongProperties();
                if (list != null)
                {
                    // Assigned by key rather than with Add, so an entity named like a built-in
                    // type (for example "Model") replaces the built-in list whole instead of
                    // merging with it. A null list leaves any built-in entry as it is.
                    itemLongPropertiesMap[entity.Name] = list;
                }
            }
        }

        private void AddDoublePropertyMap()
        {
            itemDoublePropertiesMap.Add("Variable", new List<string> { "MinValue", "MaxValue", "DefaultValue" });
            itemDoublePropertiesMap.Add("History", new List<string> { "Frequency", "FromDuration", "ToDuration" });
            // Same replace-by-name rule as the long map.
            foreach (IEntityDefinition entity in this.registeredEntities)
            {
                IReadOnlyCollection<string> list = entity.GetDoubleProperties();
                if (list != null)
                {
                    itemDoublePropertiesMap[entity.Name] = list;
                }
            }
        }

        private void AddObjectPropertyMap()
        {
            itemObjectPropertiesMap.Add("Parameter", new List<string> { "DefaultValue", "DefaultMinValue", "DefaultMaxValue" });
            // Same replace-by-name rule as the long map.
            foreach (IEntityDefinition entity in this.registeredEntities)
            {
                IReadOnlyCollection<string> list = entity.GetObjectProperties();
                if (list != null)
                {
                    itemObjectPropertiesMap[entity.Name] = list;
                }
            }
        }

        private void AddArrayObjectPropertyMap()
        {
            // The VariableList item type lists a property with its own name.
            itemObjectArrayPropertiesMap.Add(
                "VariableList",
                new List<string>
                    {
                        "VariableList"
                    });
            // Same replace-by-name rule as the long map.
            foreach (IEntityDefinition entity in this.registeredEntities)
            {
                IReadOnlyCollection<string> list = entity.GetArrayObjectProperties();
                if (list != null)
                {
                    itemObjectArrayPropertiesMap[entity.Name] = list;
                }
            }
        }

        /// <summary>
        /// Where graphical attributes are not compared, a model's and a connector's canvas graphics
        /// (GraphicObjects) and a variable reference's graphic (GraphicObject) are compared by their
        /// text; otherwise only registered entities contribute entries.
        /// </summary>
        private void AddDictionaryPropertyMap()
        {
            if (!this.canCompareGraphicalAttributes)
            {
                itemDictionaryPropertiesMap.Add("Model", new List<string> { "GraphicObjects" });
                itemDictionaryPropertiesMap.Add("Connector", new List<string> { "GraphicObjects" });
                itemDictionaryPropertiesMap.Add("VariableReference", new List<string> { "GraphicObject" });
            }

            // Registered entities are added in both modes. An entity named Model, Connector or
            // VariableReference replaces the graphics entry added above.
            foreach (IEntityDefinition entity in this.registeredEntities)
            {
                IReadOnlyCollection<string> list = entity.GetDictionaryProperties();
                if (list != null)
                {
                    itemDictionaryPropertiesMap[entity.Name] = list;
                }
            }
        }

        private void AddBoolPropertyMap()
        {
            // Flags that a Variable carries and that are compared as booleans.
            itemBoolPropertiesMap.Add(
                "Variable",
                new List<string>
                    {
                        "IsSetByUser",
                        "IsFavorite",
                        "IsScalar",
                        "Fixable",
                        "Freeable",
                        "IsConnectorVariable",
                        "IsFixedInDeterministic",
                        "IsRequiredParameter",
                        "IsChangeRequired",
                        "ServerProcess",
                        "Fixed",
                        "ServerFluidFlow",
                        "ServerDynamics",
                        "VarTypeError",
                        "UsingValue",
                        "SpecificationError",
                        "IsFavoriteOverridden",
                        "IsSpecified",
                        "IsSpecifiedOverridden",
                        "IsSpecifiedOverriddenDirectly",
                        "SpecificationFromTypeInCurrentMode",
                        "IsTrackingDefault",
                        "IsValueOutOfRange",
                        "IsValueConfirmationRequired",
                        "IsUomSetByUser",
                        "IsInvariant",
                        "IsTrackingGlobal",
                        "IsTrackingGlobalOff"
                    });
            itemBoolPropertiesMap.Add(
                "Equation",
                new List<string>
                    {
                        "IsActiveInProcessMode",
                        "IsActiveInDynamicsMode",
                        "IsActiveInFluidFlowMode"
                    });
            itemBoolPropertiesMap.Add(
                "Model",
                new List<string>
                    {
                        "IsPortInstance",
                        "HasFluidInTemplate",
                        "IsMultiple",
                        "IsPortElement",
                        "HasCurveInTemplate"
                    });
            itemBoolPropertiesMap.Add("Connector", new List<string> { "HasMultiplePortSwitch" });
            itemBoolPropertiesMap.Add("ElevatedReference", new List<string> { "GroupIsExpandedByDefault", "Fixed" });

            itemBoolPropertiesMap.Add(
                "Parameter",
                new List<string>
                    {
                        "IsChangeRequired",
                        "IsSetByUser",
                        "AllowUomEdit",
                        "IsParameterEnumerationType",
                        "IsFavorite",
                        "IsFavoriteOverridden",
                        "IsUomSetByUser",
                        "IsScalar",
                        "IsParameterReadOnly",
                        "IsTrackingGlobal",
                        "IsTrackingGlobalOff"
                    });
            itemBoolPropertiesMap.Add(
                "VariableItem",
                new List<string>
                    {
                        "IsValidSimObject"
                    });
            // The empty list still gives Flowsheet an entry with no bool properties, and a
            // registered entity named Flowsheet can replace it.
            itemBoolPropertiesMap.Add(
                "Flowsheet",
                new List<string>
                    {
                    });
            // Same replace-by-name rule as the long map.
            foreach (IEntityDefinition entity in this.registeredEntities)
            {
                IReadOnlyCollection<string> list = entity.GetBoolProperties();
                if (list != null)
                {
                    itemBoolPropertiesMap[entity.Name] = list;
                }
            }
        }

        private void AddIntPropertyMap()
        {
            itemIntPropertiesMap.Add(
                "Simulation",
                new List<string> { "HistorySnapshotVariablesOption" });
            itemIntPropertiesMap.Add(
                "History",
                new List<string> { "Multiple", "NumberOfPoints" });
            itemIntPropertiesMap.Add(
                "Parameter",
                new List<string> { "SequenceId" });
            itemIntPropertiesMap.Add(
                "Variable",
                new List<string>
                    {
                        "SequenceId",
                        "ArraySize",
                        "SpecSet"
                    });
            itemIntPropertiesMap.Add(
                "Equation",
                new List<string>
                    {
                        "SequenceId"
                    });
            itemIntPropertiesMap.Add(
                "Model",
                new List<string>
                    {
                        "SequenceId",
                        "ConnectionCount"
                    });
            itemIntPropertiesMap.Add(
                "Connector",
                new List<string>
                    {
                        "SequenceId"
                    });
            itemIntPropertiesMap.Add(
                "ElevatedReference",
                new List<string>
                    {
                        "SequenceId",
                        "ModelGroupSequenceId"
                    });
            // Same replace-by-name rule as the long map.
            foreach (IEntityDefinition entity in this.registeredEntities)
            {
                IReadOnlyCollection<string> list = entity.GetIntProperties();
                if (list != null)
                {
                    itemIntPropertiesMap[entity.Name] = list;
                }
            }
        }

        private void AddStringPropertyMap()
        {
            // This map also takes each entity's enum properties, which registered entities supply
            // together with their strings through GetStringAndEnumProperties.
            itemStringPropertiesMap.Add(
                "Model",
                new List<string>
                    {
                        "Name",
                        "Description",
                        "ModelType",
                        "Icon",
                        "ExtensionSubmodelNames",
                        "Direction",
                        "Orientation"
                    });
            itemStringPropertiesMap.Add(
                "Flowsheet",
                new List<string>
                    {
                        "Description",
                        "Name"
                    });
            itemStringPropertiesMap.Add(
                "Connector",
                new List<string>
                    {
                        "Name",
                        "Description",
                        "From",
                        "To"
                    });
            itemStringPropertiesMap.Add(
                "Slate",
                new List<string>
                    {
                        "PBasisDisplayUnit"
                    });
            itemStringPropertiesMap.Add(
                "Variable",
                new List<string>
                    {
                        "Name",
                        "Description",
                        "Units",
                        "Tooltip",
                        "ServerVarType",
                        "InternalUnit",
                        "ServerDisplayUnits",
                        "VariableData",
                        "DefaultUnit",
                        "SpecificationLockInCurrentMode",
                        "Group",
                        "ServerVarTooltip"
                    });
            itemStringPropertiesMap.Add(
                "Parameter",
                new List<string>
                    {
                        "Name",
                        "Description",
                        "Units",
                        "ServerParameterType",
                        "InternalUnit",
                        "ServerParameterType",
                        "ServerParameterEnumValues",
                        "ServerParameterDataTypes",
                        "ServerDisplayUnits",
                        "DefaultUnit",
                        "Dimension",
                        "Group",
                        "InvariantType"
                    });
            itemStringPropertiesMap.Add(
                "Equation",
                new List<string>
                    {
                        "Name",
                        "Formula"
                    });
            itemStringPropertiesMap.Add(
                "VariableItem",
                new List<string>
                    {
                        "Description",
                        "ErrorMessage",
                        "VariablePrimaryKey"
                    });
            itemStringPropertiesMap.Add(
                "VariableReference",
                new List<string>
                    {
                        "VarRefDisplayUnit"
                    });
            itemStringPropertiesMap.Add(
                "ElevatedReference",
                new List<string>
                    {
                        "ReferencedObjectPrimaryKey",
                        "Group",
                        "ModelGroupDescription",
                        "ArraySubmodelGroupName"
                    });
            // Same replace-by-name rule as the long map.
            foreach (IEntityDefinition entity in this.registeredEntities)
            {
                IReadOnlyCollection<string> list = entity.GetStringAndEnumProperties();
                if (list != null)
                {
                    itemStringPropertiesMap[entity.Name] = list;
                }
            }
        }

        /// <summary>
        /// Compares current against reference for itemType and returns a dictionary of differences
        /// plus identity fields, or null when nothing was recorded. For example, a Model whose
        /// Description changed yields its differing fields from the base comparison, then Name,
        /// ObjectKey, ItemType and any other identity fields present on the current object.
        /// </summary>
        public override object CreateDiffObjects(string itemType, JObject current, JObject reference)
        {
            // A fresh dictionary per call, so records from different items never share state.
            Dictionary<string, object> diffObjectDictionary = new Dictionary<string, object>();
            // The base comparison walks the maps for itemType and writes each differing property
            // into the dictionary.
            AddAttributesUpdatedIfAny(itemType, current, reference, diffObjectDictionary);

            // A changed reference target or type alone still makes a record.
            CompareAndAddObjectArrayProperty("ReferenceObject", current, reference, diffObjectDictionary);
            CompareAndAddStringProperty("ReferenceType", current, reference, diffObjectDictionary);

            // Special case for Compositions
            AddForcedEquationData(itemType, current, diffObjectDictionary);

            // This runs before the count check, so a change in graphics alone still produces a
            // record.
            if (this.canCompareGraphicalAttributes)
            {
                AddGraphicalAttributesUpdatedIfAny(itemType, current, reference, diffObjectDictionary);
            }

            // An empty dictionary means no difference was found, and the method returns null
            // instead of a record.
            if (diffObjectDictionary.Count > 0)
            {
                JToken value;
                // Identity fields are added only after a change was found, so they never create a
                // record on their own. Values are read from the current object, not the reference.
                if (current.TryGetValue("Name", out value))
                {
                    diffObjectDictionary["Name"] = value.Value<string>();
                }

                if (current.TryGetValue("ObjectKey", out value))
                {
                    diffObjectDictionary["ObjectKey"] = value.Value<long>();
                }

                if (current.TryGetValue("ItemType", out value))
                {
                    diffObjectDictionary["ItemType"] = value.Value<string>();
                }

                // The same two fields under the names the simulation object records give them.
                foreach (var identity in new[] { "SimObjectKey", "ItemTypeString" })
                {
                    // These two are stored as the raw JToken, without the conversions used for the
                    // other identity fields.
                    if (current.TryGetValue(identity, out value))
                    {
                        diffObjectDictionary[identity] = value;
                    }
                }

                if (current.TryGetValue("Model", out value))
                {
                    diffObjectDictionary["Model"] = value.Value<string>();
                }

                if (current.TryGetValue("OwnerObjectKey", out value))
                {
                    diffObjectDictionary["OwnerObjectKey"] = value.Value<long>();
                }

                // ReferenceObject and ReferenceType are copied whenever present once a change is found.
                AddVariableReferenceInstanceData(current, diffObjectDictionary);

                // Trend items get their own key fields added here.
                CreateTrendPrimaryKey(itemType, current, diffObjectDictionary);

                // Where TagMapping is included, include TagName so that it can be compared
                TagMappingStatus(itemType, current, diffObjectDictionary);

                return diffObjectDictionary;
            }

            return null;
        }

        /// <summary>
        /// Passes the whole item to the graphical comparer and stores any result under a key chosen
        /// by the item's kind. In graphical mode the dictionary map has no graphics entries for
        /// Model, Connector or VariableReference, so these keys come only from here for those
        /// types.
        /// </summary>
        protected void AddGraphicalAttributesUpdatedIfAny(
            string itemType,
            JObject current,
            JObject reference,
            IDictionary<string, object> diffObjectDictionary)
        {
            // Built from the lists filled in the constructor, which are complete by the time
            // CreateDiffObjects can be called.
            if (this.graphicalAttributesComparer == null)
            {
                this.graphicalAttributesComparer = new GraphicalAttributesComparerCDM(
                    this.graphicalContainerList,
                    this.graphicalObjectList);
            }

            object graphicalObjectDiffObjects = this.graphicalAttributesComparer.CreateDiffObjects(
                itemType,
                current,
                reference);
            // A null result means no graphical difference, and nothing is added.
            if (graphicalObjectDiffObjects != null)
            {
                // Containers are checked first, so a type name present in both lists is stored
                // under GraphicObjects. A result for a type in neither list is dropped.
                if (this.graphicalContainerList.Contains(itemType))
                {
                    diffObjectDictionary.Add("GraphicObjects", graphicalObjectDiffObjects);
                }
                else if (this.graphicalObjectList.Contains(itemType))
                {
                    diffObjectDictionary.Add("GraphicObject", graphicalObjectDiffObjects);
                }
            }
        }

        /// <summary>
        /// For an Equation, IsCompositionList is copied from the current object whether or not it
        /// changed. Because this happens before the count check, an Equation that carries the field
        /// always yields a record.
        /// </summary>
        private static void AddForcedEquationData(
            string itemType,
            JObject current,
            IDictionary<string, object> diffObjectDictionary)
        {
            JToken value;
            if (itemType == "Equation")
            {
                if (current.TryGetValue("IsCompositionList", out value))
                {
                    diffObjectDictionary["IsCompositionList"] = value.Value<bool>();
                }
            }
        }

        /// <summary>
        /// Called only once a change is known. It copies the current reference target and type
        /// whenever they are present, even if they did not differ.
        /// </summary>
        private static void AddVariableReferenceInstanceData(
            JObject current,
            IDictionary<string, object> diffObjectDictionary)
        {
            JToken value;
            if (current.TryGetValue("ReferenceObject", out value))
            {
                diffObjectDictionary["ReferenceObject"] = value.Value<object>();
            }

            if (current.TryGetValue("ReferenceType", out value))
            {
                diffObjectDictionary["ReferenceType"] = value.Value<string>();
            }
        }

        /// <summary>
        /// Adds a field that identifies the trend entry: AxisName for TrendAxis and
        /// VariablePrimaryKey for TrendTimeSeries, both read from the current object.
        /// </summary>
        private static void CreateTrendPrimaryKey(
            string itemType,
            JObject current,
            IDictionary<string, object> diffObject)
        {
            JToken value;
            if (itemType == "TrendAxis")
            {
                if (current.TryGetValue("AxisName", out value))
                {
                    diffObject["AxisName"] = value.Value<string>();
                }
            }

            if (itemType == "TrendTimeSeries")
            {
                if (current.TryGetValue("VariablePrimaryKey", out value))
                {
                    diffObject["VariablePrimaryKey"] = value.Value<string>();
                }
            }
        }

        /// <summary>
        /// Only for TagMapping items. If the base comparison already recorded TagName, Status and
        /// ErrorMessage are added. TagName is then set to its current value whenever present. For
        /// example, if only TagName changed, the record gets Status, ErrorMessage and TagName; if
        /// only another property changed, just TagName is added.
        /// </summary>
        private static void TagMappingStatus(string itemType, JObject current, Dictionary<string, object> diffObjectDictionary)
        {
            if (itemType.Equals("TagMapping", System.StringComparison.Ordinal))
            {
                JToken value;
                // This check must come before TagName is copied below, or it would be true for
                // every TagMapping that has a name.
                if (diffObjectDictionary.ContainsKey("TagName"))
                {
                    if (current.TryGetValue("Status", out value))
                    {
                        diffObjectDictionary["Status"] = value.Value<int>();
                    }

                    if (current.TryGetValue("ErrorMessage", out value))
                    {
                        diffObjectDictionary["ErrorMessage"] = value.Value<string>();
                    }
                }

                if (current.TryGetValue("TagName", out value))
                {
                    diffObjectDictionary["TagName"] = value.Value<string>();
                }
            }
        }
    }
}
