/*
 * Fills query results for library type objects. FillFieldsCollections walks the requested child
 * types and matches each type name without regard to case. It checks that the object really is of
 * that type, and hands the requested fields to one Get*Info method, which copies only the fields
 * it recognizes into its info slot. The fluid-type path does the most work. It builds a dictionary
 * per component from fixed component labels and from every constant-property group, and it can
 * also build column headers. Requested fields that are not top-level names become a set of allowed
 * labels. That set is carried in InternalInfo by ref through AddValueToComponent and IsValidLabel.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.ThermoData;
using SimCentral.Scripting.Interface;
using SimCentral.Server.LibraryManagement.Engineering;
using SimCentral.Server.LibraryManagement.Engineering.Curves;
using SimCentral.Server.LibraryManagement.Engineering.Fluids;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Thermo.External.Interfaces;

namespace SimCentral.Server.FrontEnd.Entities.DataQuery
{
    public static class DataQueryFillerForModelType
    {
        /// <summary>
        /// Prefixes of the component labels. They are already lower case, so the labels compare
        /// equal to lower-cased requested fields.
        /// </summary>
        private const string petroDot = "petro.";
        private const string constantsDot = "constants.";

        private static readonly string labelIncluded = nameof(IFluidComponent.Included).ToLowerInvariant();
        private static readonly string labelCompType = nameof(IFluidComponent.CompType).ToLowerInvariant();
        private static readonly string labelFullName = nameof(IFluidComponent.FullName).ToLowerInvariant();
        private static readonly string labelBank = nameof(IFluidComponent.Bank).ToLowerInvariant();
        /// <summary>
        /// Only the suffix needs lower-casing. Here the label becomes "petro.nbp", and the next two
        /// become "petro.sg60f" and "petro.mw".
        /// </summary>
        private static readonly string labelPetroNBP = petroDot + "NBP".ToLowerInvariant();
        private static readonly string labelPetroSG = petroDot + "SG60F".ToLowerInvariant();
        private static readonly string labelPetroMW = petroDot + "MW".ToLowerInvariant();
        private static readonly string labelComposition = nameof(IFluidComponent.Composition).ToLowerInvariant();
        private static readonly string labelDescription = nameof(IFluidComponent.Description).ToLowerInvariant();
        private static readonly string labelCasNum = nameof(IFluidComponent.CasNum).ToLowerInvariant();
        private static readonly string labelZaldeLinID = nameof(ConstantPropertyType.ZaldeLinID).ToLowerInvariant();
        private static readonly string labelFormula = nameof(IFluidComponent.Formula).ToLowerInvariant();


        /// <summary>
        /// A null simObject gives an empty result with every slot null. A type string outside the
        /// four cases is skipped without a log entry. When two child types name the same type, the
        /// later one overwrites the earlier slot. When the object is of another type, an error is
        /// logged and that slot stays null.
        /// </summary>
        public static ModelTypeEntities FillFieldsCollections(IList<ChildType> childTypes, ISimObject simObject)
        {
            var result = new ModelTypeEntities();

            if (simObject is null)
            {
                return result;
            }

            foreach (var childType in childTypes)
            {
                var fields = childType.fields;

                // Lower-casing lets "ModelType" and "modeltype" pick the same case.
                switch (childType.type.ToLowerInvariant())
                {
                    case "modeltype":
                        if (simObject is ModelType modelType)
                        {
                            fields = fields.FilterFieldsForType(typeof(ModelInfo));
                            result.modeltype = GetModleTypeInfo(modelType, fields);
                        }
                        else
                        {
                            LogUtilities.LogError("Unknown type: {0} for item: {1}", simObject.GetType().FullName, simObject.ItemTypeString);
                        }
                            
                        break;
                    case "porttype":
                        if (simObject is PortType portType)
                        {
                            fields = fields.FilterFieldsForType(typeof(PortTypeInfo));
                            result.porttype = GetPortTypeInfo(portType, fields);
                        }
                        else
                        {
                            LogUtilities.LogError("Unknown type: {0} for item: {1}", simObject.GetType().FullName, simObject.ItemTypeString);
                        }

                        break;
                    case "fluidtype":
                        if (simObject is FluidType fluidType)
                        {
                            fields = fields.FilterFieldsForType(typeof(FluidTypeInfo));
                            result.fluidtype = GetFluidTypeInfo(fluidType, fields);
                        }
                        else
                        {
                            LogUtilities.LogError("Unknown type: {0} for item: {1}", simObject.GetType().FullName, simObject.ItemTypeString);
                        }

                        break;
                    case "curvetype":
                        if (simObject is CurveType curveType)
                        {
                            fields = fields.FilterFieldsForType(typeof(CurveTypeInfo));
                            result.curvetype = GetCurveTypeInfo(curveType, fields);
                        }
                        else
                        {
                            LogUtilities.LogError("Unknown type: {0} for item: {1}", simObject.GetType().FullName, simObject.ItemTypeString);
                        }

                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// The switch compares each lower-cased field with nameof of the info members, which are
        /// themselves lower case. For example, "FullName" matches nameof(info.fullname). Unknown
        /// fields are ignored, and a repeated field just assigns the same value again. A null Owner
        /// leaves ownerfullname null.
        /// </summary>
        private static ModelTypeInfo GetModleTypeInfo(ModelType modelType, IList<string> fields)
        {
            var info = new ModelTypeInfo();

            foreach (var field in fields)
            {
                switch (field.ToLowerInvariant())
                {
                    case nameof(info.name):
                        info.name = modelType.Name;
                        break;
                    case nameof(info.fullname):
                        info.fullname = modelType.OriginalSubmodelFullName;
                        break;
                    case nameof(info.description):
                        info.description = modelType.Description;
                        break;
                    case nameof(info.ownerfullname):
                        info.ownerfullname = modelType.Owner?.OriginalSubmodelFullName;
                        break;
                    case nameof(info.itemtype):
                        info.itemtype = modelType.ItemTypeString;
                        break;
                }
            }

            return info;
        }

        /// <summary>
        /// Uses the same field matching as GetModleTypeInfo, applied to a port type.
        /// </summary>
        private static PortTypeInfo GetPortTypeInfo(PortType portType, IList<string> fields)
        {
            var info = new PortTypeInfo();

            foreach (var field in fields)
            {
                switch (field.ToLowerInvariant())
                {
                    case nameof(info.name):
                        info.name = portType.Name;
                        break;
                    case nameof(info.fullname):
                        info.fullname = portType.OriginalSubmodelFullName;
                        break;
                    case nameof(info.description):
                        info.description = portType.Description;
                        break;
                    case nameof(info.ownerfullname):
                        info.ownerfullname = portType.Owner?.OriginalSubmodelFullName;
                        break;
                    case nameof(info.itemtype):
                        info.itemtype = portType.ItemTypeString;
                        break;
                }
            }

            return info;
        }

        /// <summary>
        /// Holds the set of allowed component labels. A null set means no limit, so every label is
        /// kept.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        private struct InternalInfo
        {
            public HashSet<string> limittedComponentFields;
        }

        /// <summary>
        /// Runs in three passes. The first sorts the requested fields into top-level values and
        /// allowed labels. If componentlist was requested, the second fills each component's fixed
        /// labels. The third adds every constant-property group as "constants." columns, with
        /// headers when columnheaders was requested.
        /// </summary>
        private static FluidTypeInfo GetFluidTypeInfo(FluidType fluidType, IList<string> fields)
        {
            InternalInfo info;

            // The aggregated lookup with ConstantPropertyType.None is indexed in the same order as
            // FluidComponentDictionary, which supplies the ZaldeLinID per component.
            AggregatedThermoData<FixedProperty, SummaryProperty> componentsZaldeLinIdAggregatedData =
                fluidType.GetAggregatedThermoProperty<FixedProperty, SummaryProperty>(ConstantPropertyType.None,
                    "Constants", QueryTypeProperties.None);

            // Assigning the struct's only field here makes the local definitely assigned before it
            // is passed by ref.
            info.limittedComponentFields = null;
            var result = new FluidTypeInfo();
            
            foreach (var field in fields)
            {
                var lfield = field.ToLowerInvariant();

                switch (lfield)
                {
                    case nameof(result.name):
                        result.name = fluidType.Name;
                        break;
                    case nameof(result.fullname):
                        result.fullname = fluidType.OriginalSubmodelFullName;
                        break;
                    case nameof(result.description):
                        result.description = fluidType.Description;
                        break;
                    case nameof(result.ownerfullname):
                        result.ownerfullname = fluidType.Owner?.OriginalSubmodelFullName;
                        break;
                    case nameof(result.itemtype):
                        result.itemtype = fluidType.ItemTypeString;
                        break;
                    case nameof(result.thermotype):
                        result.thermotype = fluidType.ThermoType;
                        break;
                    case nameof(result.componentcount):
                        result.componentcount = fluidType.ComponentNames.Count;
                        break;
                    case nameof(result.sumofstartingcompositions):
                        result.sumofstartingcompositions = fluidType.ComponentSum;
                        break;
                    // Requesting componentlist or columnheaders only creates an empty container
                    // here. These containers act as switches for the later passes, which fill
                    // them.
                    case nameof(result.componentlist):
                        result.componentlist = new Dictionary<string, Dictionary<string, object>>();
                        break;
                    case nameof(result.columnheaders):
                        result.columnheaders = new Dictionary<string, FluidTypeColumn>();
                        break;
                    // Any field that is not a top-level name counts as a component label. For
                    // example, fields "name", "componentlist" and "petro.mw" give the set
                    // {"petro.mw"}, so each component keeps only petro.mw. With no such fields the
                    // set stays null and all labels are kept.
                    default:
                        (info.limittedComponentFields ?? (info.limittedComponentFields = new HashSet<string>())).Add(lfield);
                        break;
                }
            }

            
            // Without componentlist, no component or constant data is read. In that case a
            // requested columnheaders stays an empty dictionary.
            if (result.componentlist == null)
            {
                return result;
            }


            var components = fluidType.FluidComponentDictionary;
            int index = 0;
            foreach (var info1 in components)
            {
                // Components are keyed by Name, or by LibraryName when Name is null. Dictionary
                // lookups throw ArgumentNullException if both are null.
                var component = GetComponent(result, info1.Name ?? info1.LibraryName);
                AddValueToComponent(component, labelIncluded, info1.Included, ref info);
                AddValueToComponent(component, labelCompType, info1.CompType, ref info);
                AddValueToComponent(component, labelFullName, info1.FullName, ref info);
                AddValueToComponent(component, labelBank, info1.Bank, ref info);
                AddValueToComponent(component, labelPetroNBP, info1.PetroNBP, ref info);
                AddValueToComponent(component, labelPetroSG, info1.PetroSG, ref info);
                AddValueToComponent(component, labelPetroMW, info1.PetroMW, ref info);
                AddValueToComponent(component, labelComposition, info1.Composition, ref info);
                AddValueToComponent(component, labelDescription, info1.Description, ref info);
                AddValueToComponent(component, labelCasNum, info1.CasNum, ref info);
                // index moves in step with the component loop to select the matching entry of the
                // aggregated data. If that data or its list is null, the ?. chain gives null, and
                // AddValueToComponent skips null values.
                AddValueToComponent(component, labelZaldeLinID,
                    componentsZaldeLinIdAggregatedData?.ThermoPropertyData?[index].ZaldeLinID, ref info);
                AddValueToComponent(component, labelFormula, info1.Formula, ref info);
                index++;
            }

            // Each member of ConstantPropertyType is queried as its own group. A group whose data
            // or data list is null adds nothing.
            var constantTypes = (ConstantPropertyType[]) Enum.GetValues(typeof(ConstantPropertyType));
            foreach (var constantType in constantTypes)
            {
                // None is not a real constant group; it was used above only for the ZaldeLinID
                // lookup.
                if (constantType == ConstantPropertyType.None)
                {
                    continue;
                }

                var constantPropertyData = fluidType.GetAggregatedThermoProperty<FixedProperty, ConstantProperty>(
                    constantType, "Constants", QueryTypeProperties.None);
                if (constantPropertyData is null || constantPropertyData.ThermoPropertyData is null)
                {
                    continue;
                }

                foreach (var property in constantPropertyData.ThermoPropertyData)
                {
                    // Constant data is matched to components by FullName. If that name was not a
                    // key in the first pass, a new component entry is created.
                    var component = GetComponent(result, property.FullName);

                    int counter = 0;
                    // counter is both the column index passed to ConstantPropertyMapper and the
                    // index into CompDataTableFormat. The key is "constants." plus the lower-cased
                    // mapped name.
                    foreach (double? datum in property.Data)
                    {
                        string key = constantsDot + ConstantPropertyMapper.Map(constantType, counter).ToLowerInvariant();

                        // The header is written once for every component that carries the column.
                        // Each write replaces the last one under the same key, so the dictionary
                        // keeps one header per column.
                        if (result.columnheaders != null && IsValidLabel(key, ref info))
                        {
                            var info1 = constantPropertyData.CompDataTableFormat[counter].ColumnName.SplitColumnInfoOnColonOrBrackets();
                            var col = new FluidTypeColumn
                            {
                                unit = string.IsNullOrEmpty(info1.unit) ? null : info1.unit,
                                displayname = info1.displayname,
                                description = constantPropertyData.CompDataTableFormat[counter].Tooltip
                            };
                            result.columnheaders[key] = col;
                        }
                        // A null datum is not stored, so a component simply lacks that key.
                        AddValueToComponent(component, key, datum, ref info);
                        counter++;
                    }
                }
            }

            return result;

            // Returns the component's dictionary, creating and registering an empty one the first
            // time a name is seen.
            Dictionary<string, object> GetComponent(FluidTypeInfo ft, string name)
            {
                if (!ft.componentlist.TryGetValue(name, out var dict))
                {
                    dict = new Dictionary<string, object>();
                    ft.componentlist.Add(name, dict);
                }

                return dict;
            }
        }

        /// <summary>
        /// Splits a header into a display name and a unit. For example, "Temp (K)" matches with
        /// group 1 "Temp", group 2 "K" and an empty group 3, giving ("Temp", "K"). A name with no "
        /// (...)" part, such as "Name", comes back whole with an empty unit. Group 1 is greedy, so
        /// "A (b) (c)" gives ("A (b)", "c").
        /// </summary>
        internal static (string displayname, string unit) SplitColumnInfoOnColonOrBrackets(this string columName)
        {
            string pattern = @"(.*) \((.*)\)(.*)";
            var result = Regex.Match(columName, pattern);
            if (!result.Success || result.Groups.Count < 4)
            {
                return (displayname: columName, unit: string.Empty);
            }

             var displayname = result.Groups[1].Value;
             // When text follows the brackets, the unit is re-taken as the text after the last
             // space in the whole name, while the display name is still group 1. For example,
             // "Temp (K) x" gives ("Temp", "x").
             if (!string.IsNullOrEmpty(result.Groups[3].Value))
             {
                 pattern = @"(.*) (.*)";
                 result = Regex.Match(columName, pattern);
                 if (!result.Success || result.Groups.Count < 3)
                 {
                     return (displayname, unit: string.Empty);
                 }
                 else
                 {
                     return (displayname, unit: result.Groups[2].Value);
                 }
             }

             return (displayname: displayname, unit: result.Groups[2].Value);
        }

        /// <summary>
        /// Dictionary.Add throws if the component already holds the label, so each label can be
        /// added only once per component.
        /// </summary>
        private static void AddValueToComponent(Dictionary<string, object> comp, string label, object value, ref InternalInfo info)
        {
            if (value != null && IsValidLabel(label, ref info))
            {
                comp.Add(label, value);
            }
        }

        /// <summary>
        /// With no label set every label passes. Otherwise only labels that were requested,
        /// lower-cased, pass.
        /// </summary>
        private static bool IsValidLabel(string label, ref InternalInfo info) => info.limittedComponentFields == null || info.limittedComponentFields.Contains(label);

        /// <summary>
        /// Uses the same field matching as GetModleTypeInfo, applied to a curve type.
        /// </summary>
        private static CurveTypeInfo GetCurveTypeInfo(CurveType curveType, IList<string> fields)
        {
            var info = new CurveTypeInfo();

            foreach (var field in fields)
            {
                switch (field.ToLowerInvariant())
                {
                    case nameof(info.name):
                        info.name = curveType.Name;
                        break;
                    case nameof(info.fullname):
                        info.fullname = curveType.OriginalSubmodelFullName;
                        break;
                    case nameof(info.description):
                        info.description = curveType.Description;
                        break;
                    case nameof(info.ownerfullname):
                        info.ownerfullname = curveType.Owner?.OriginalSubmodelFullName;
                        break;
                    case nameof(info.itemtype):
                        info.itemtype = curveType.ItemTypeString;
                        break;
                }
            }

            return info;
        }
    }
}
