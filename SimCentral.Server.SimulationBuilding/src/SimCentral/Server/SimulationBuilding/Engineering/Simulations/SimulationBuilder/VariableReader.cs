using Ixvoto.Utilities.Logging;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Variables;
using SimCentral.Server.SimulationBuilding.Interfaces;
using System;
using System.Diagnostics;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using VariableSvc = NewCode.VariableSvc;
using VariableWrapper = NewCode.VariableWrapper;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder {
    /// Reader for model variables
    public class VariableReader : IVariableReader {
        private const string NamePath = "./x:Name";
        private const string TypePath = "./x:Type";
        private const string DescriptionPath = "./x:Description";
        private const string SpecifiedPath = "./x:Specified";
        private const string IsSetByUserPath = "./x:IsSetByUser";
        private const string UomPath = "./x:UOM";
        private const string ValuePath = "./x:Value";
        private const string UseTheValuePath = "./x:UseTheValue";
        private const string MaxPath = "./x:Max";
        private const string MinPath = "./x:Min";
        private const string FavoritePath = "./x:Favorite";
        private const string TrackingGlobalOffPath = "./x:IsTrackingGlobalOff";
        private static readonly XmlNamespaceManager Namespaces;

        static VariableReader() {
            var nameTable = new NameTable();
            Namespaces = new XmlNamespaceManager(nameTable);
            VariableReader.Namespaces.AddNamespace("x", "http://ZaldeLin.Com/NextGenSim/Schema2.0.0");
        }

        public VariableReader()
            : this((IVariablePropertySetter)new VariablePropertySetter()) {
        }

        public VariableReader(IVariablePropertySetter variablePropertySetter) {
            this.variablePropertySetter = variablePropertySetter;
        }

        /// <summary>Gets or sets current simulation mode.</summary>
        public SimulationMode CurrentSimulationMode {
            get;
            set;
        }

        public IVariablePropertySetter VariablePropertySetter {
            get { return (this.variablePropertySetter); }
        }

        /// <summary>Creates variable</summary>
        /// <param name="flowsheet"></param>
        /// <param name="variableElement"></param>
        public IVariableInstance CreateVariable(IInternalFlowsheet flowsheet, XElement variableElement) {
            // Value is read without a null check, so a variable element without a Name throws
            // here.
            string variableName = variableElement.XPathSelectElement(NamePath, Namespaces).Value;
            // The type is resolved before creation so the variable is created with its type, which
            // the unit conversions below depend on.
            var varType = GetVariableType(variableElement);
            IVariableInstance newVariable = variablePropertySetter.TryCreateVariable(flowsheet, variableName, varType);
            this.LoadVariableProperties(variableElement, newVariable);

            return (newVariable);
        }

        /// <summary>Loads non array variable properties</summary>
        /// <param name="variableElement"></param>
        /// <param name="variable"></param>
        public void LoadVariableProperties(XElement variableElement, IVariableInstance variable) {
            // Specifications are applied before value and limits, so the fixed flags are already
            // in place when the value is updated.
            this.LoadVariableSpecifications(variableElement, variable);

            // Without a variable type, units cannot be converted, so the raw numbers from the file
            // are stored as they are.
            if (variable.VarType != null)
                this.LoadFromXmlMinMaxValue(variable, variableElement);
            else
                this.LoadFromXmlMinMaxValueWithoutVarType(variable, variableElement);

            ReadDescription(variableElement, variable);
            LoadFavorite(variableElement, variable);
            LoadTrackingGlobalOverridden(variableElement, variable);
            // Runs last so an explicit IsSetByUser element overrides what ReadValue derived.
            ReadIsSetByUser(variableElement, variable);
        }


        /// <summary>Loads array variable properties</summary>
        /// <param name="variableElement"></param>
        /// <param name="variable"></param>
        public void LoadArrayVariableProperties(XElement variableElement, IVariableInstance variable) {
            // For array elements the Name holds the full element name, such as a name with a
            // bracketed index, used to find the matching element data.
            string arrayVariableElementFullName = (string)variableElement.XPathSelectElement(NamePath, Namespaces);
            // A null result means the file holds the array as a whole rather than per element, so
            // the parent branch below is taken.
            IVariableData variableData = GetVariableData(variable, arrayVariableElementFullName);

            if (variableData != null) {
                variablePropertySetter.LoadValuesSpecForArrayVariables(variable, variableData, variableElement);
            } else {
                // If this gets executed, the variable data being read is not stored this way
                // and is trying to load to the parent variable data(of the array variable).
                LoadParentArrayVariableProperties(variableElement, variable);
                LoadTrackingGlobalOverridden(variableElement, variable);
                LoadFavorite(variableElement, variable);
            }
        }

        /// <summary>Loads array parent variable properties</summary>
        /// <param name="variableElement"></param>
        /// <param name="variable"></param>
        private void LoadParentArrayVariableProperties(XElement variableElement, IVariableInstance variable) {
            if (variable.VarType != null)
                this.LoadFromXmlMinMaxValue(variable, variableElement, true);
            else
                this.LoadFromXmlMinMaxValueWithoutVarType(variable, variableElement);
        }

        private static IVariableData GetVariableData(IVariableInstance variable, string arrayVariableElementFullName) {
            // this is because we donot support array overrides yet
            // we should store the SpecificationElements for the variables in the old model call it Overrides[0].SpecificationElements
            // by doing so, loading the variable would be an issue does not depend on any specific order.
            IVariableData variableData;
            // Wrappers resolve the element by the index part of the name; other variables match by
            // a case-insensitive suffix of the data name, and the first match wins.
            if (variable is VariableWrapper) {
                variableData = variable.GetArrayElement(VariableSvc.GetArrayElementIndexNameFromFullName(arrayVariableElementFullName));
            } else {
                variableData = variable.VariableDataList.FirstOrDefault(varData => varData.Name.ToUpperInvariant().EndsWith(arrayVariableElementFullName.ToUpperInvariant(), StringComparison.Ordinal));
            }
            return variableData;
        }

        /// <summary>Loads variable properties from xml element. Varaible type is null.</summary>
        /// <param name="variable"></param>
        /// <param name="variableElement"></param>
        private void LoadFromXmlMinMaxValueWithoutVarType(IVariableInstance variable, XElement variableElement) {
            string xmlDisplayUnit = (string)variableElement.XPathSelectElement(UomPath, Namespaces);
            if (!string.IsNullOrEmpty(xmlDisplayUnit))
                variable.DisplayUnits = xmlDisplayUnit;

            // The nullable cast yields null for a missing element, leaving the current limit
            // unchanged, but throws on text that is not a valid double.
            double? max = (double?)variableElement.XPathSelectElement(MaxPath, Namespaces);
            if (max.HasValue)
                variable.MaxValue = max.Value;

            double? min = (double?)variableElement.XPathSelectElement(MinPath, Namespaces);
            if (min.HasValue)
                variable.MinValue = min.Value;

            double? value = (double?)variableElement.XPathSelectElement(ValuePath, Namespaces);
            // The value is written in the current simulation mode and marked as set by the user.
            if (value.HasValue) variable.UpdateValue(value.Value, true, CurrentSimulationMode, null, false);
        }

        /// <summary>Loads variable properties from xml element. Varaible type is no null.</summary>
        /// <param name="variable"></param>
        /// <param name="variableElement"></param>
        /// <param name="isLoadParameterArrayParent"></param>
        private void LoadFromXmlMinMaxValue(IVariableInstance variable, XElement variableElement, bool isLoadParameterArrayParent = false) {
            string xmlDisplayUnit = (string)variableElement.XPathSelectElement(UomPath, Namespaces);
            // The display unit is applied first, because the conversions for max, min and value
            // below convert from the variable's DisplayUnits.
            this.ReadDisplayUnit(variable, xmlDisplayUnit);
            double? max = (double?)variableElement.XPathSelectElement(MaxPath, Namespaces);
            this.LoadMaxValueFromXml(variable, xmlDisplayUnit, max);
            double? min = (double?)variableElement.XPathSelectElement(MinPath, Namespaces);
            this.LoadMinValueFromXml(variable, xmlDisplayUnit, min);
            // For array parents the value is not read here; the specifications are loaded again
            // instead.
            if (isLoadParameterArrayParent)
                LoadVariableSpecifications(variableElement, variable);
            else this.ReadValue(variable, variableElement, xmlDisplayUnit);
        }

        public void LoadVariableValue(XElement variableElement, IVariableInstance variable) {
            if (variable.VarType != null)
                this.LoadValue(variable, variableElement);
            else
                this.LoadFromXmlValueWithoutVarType(variable, variableElement);
        }

        private void LoadValue(IVariableInstance variable, XElement variableElement) {
            string xmlDisplayUnit = (string)variableElement.XPathSelectElement(UomPath, Namespaces);
            this.ReadDisplayUnit(variable, xmlDisplayUnit);
            this.ReadValue(variable, variableElement, xmlDisplayUnit);
        }

        public void LoadArrayVariableValue(XElement variableElement, IVariableInstance variable, string elementName) {
            // Builds the full element name, for example "T" and "2" give "T[2]"; an element with
            // no matching data is silently skipped.
            var fullVarName = variable.Name + "[" + elementName + "]";
            var variableData = GetVariableData(variable, fullVarName);
            if (variableData != null) {
                this.LoadArrayVariableValue(variable, variableElement, variableData);
            }
        }

        private void LoadArrayVariableValue(IVariableInstance variable, XElement variableElement, IVariableData variableData) {
            // Array element values are loaded only for typed variables; untyped ones are left
            // unchanged.
            if (variable.VarType != null)
                variablePropertySetter.LoadValuesSpecForArrayVariables(variable, variableData, variableElement);
        }

        /// <summary>Loads variable value. Varaible type is null.</summary>
        /// <param name="variable"></param>
        /// <param name="variableElement"></param>
        private void LoadFromXmlValueWithoutVarType(IVariableInstance variable, XElement variableElement) {
            string xmlDisplayUnit = (string)variableElement.XPathSelectElement(UomPath, Namespaces);
            if (!string.IsNullOrEmpty(xmlDisplayUnit)) {
                variable.DisplayUnits = xmlDisplayUnit;
                // ignore all internal units, because we cannot convert without variable type.
                if (variable.UnitsOfMeasure != null && variable.UnitsOfMeasure.UseTheValue)
                    variable.SkipTrackDefault = true;
            }

            double? value = (double?)variableElement.XPathSelectElement(ValuePath, Namespaces);
            if (value.HasValue) {
                // No unit conversion is possible without a type, so the value is stored as written
                // and fixed in the current mode.
                variable.Value = value.Value;
                variable.IsSetByUser = true;

                // save default settings
                this.variablePropertySetter.SetFixed(variable, string.Empty, true);
                variable.SkipTrackDefault = true;
            }
        }

        private void LoadMaxValueFromXml(IVariableInstance variable, string xmlDisplayUnit, double? max) {
            // With no unit in the file the number is taken as already internal; otherwise it is
            // converted using the variable's DisplayUnits, which equals the file unit only if
            // ReadDisplayUnit accepted it.
            if (max.HasValue)
                variable.MaxValue = (string.IsNullOrEmpty(xmlDisplayUnit)) ? max.Value :
                    UomConverter.Convert(this.variablePropertySetter.GetInternalUnit(variable), variable.DisplayUnits, max.Value, variable.VarType);
        }

        private void LoadMinValueFromXml(IVariableInstance variable, string xmlDisplayUnit, double? min) {
            if (min.HasValue)
                variable.MinValue = (string.IsNullOrEmpty(xmlDisplayUnit)) ? min.Value :
                    UomConverter.Convert(this.variablePropertySetter.GetInternalUnit(variable), variable.DisplayUnits, min.Value, variable.VarType);
        }

        private void ReadDisplayUnit(IVariableInstance variable, string xmlDisplayUnit) {
            if (!string.IsNullOrEmpty(xmlDisplayUnit)) {
                // An unknown type or a unit the type does not define is only logged; the display
                // unit then stays unchanged.
                VariableType varType = this.variablePropertySetter.GetVariableType(variable.VarType);

                if (varType == null) {
                    if (LogUtilities.IsWarningEnabled)
                        LogUtilities.LogWarning("Simulation Open: variable {0} has invalid variable type {1}.",
                            variable.Name, variable.VarType);
                } else if (varType.CheckIfUnitExists(xmlDisplayUnit)) {
                    variable.DisplayUnits = xmlDisplayUnit;

                    variable.IsUomSetByUser = true;
                    // Only concrete VariableInstance objects have UseTheValue switched on, so the
                    // loaded unit is kept.
                    if (variable is VariableInstance && variable.UnitsOfMeasure != null && !variable.UnitsOfMeasure.UseTheValue) {
                        variable.UnitsOfMeasure.UseTheValue = true;
                    }
                } else {
                    if (LogUtilities.IsWarningEnabled)
                        LogUtilities.LogWarning("Simulation Import: Variable {0}.{1} has invalid UOM {2} provided for variable Type {3}.",
                            variable.Owner.Name, variable.Name, xmlDisplayUnit, varType.DisplayName);
                }
            }
        }

        private void ReadValue(IVariableInstance variable, XElement variableElement, string xmlDisplayUnit) {
            bool isValueLoaded = false;
            // Remains unused when the file has no Value, since nothing is then updated.
            double dValue = 0;

            double? value = (double?)variableElement.XPathSelectElement(ValuePath, Namespaces);
            if (value.HasValue) {
                dValue = value.Value;
                if (!string.IsNullOrEmpty(xmlDisplayUnit)) {
                    dValue = UomConverter.Convert(this.variablePropertySetter.GetInternalUnit(variable), variable.DisplayUnits, dValue, variable.VarType);
                }
                isValueLoaded = true;
            }

            if (isValueLoaded) {
                bool? isSetByUser = (bool?)variableElement.XPathSelectElement(IsSetByUserPath, Namespaces);
                // A missing IsSetByUser element counts as true, so older files load their values
                // as user-set.
                bool isSetByUserValue = !isSetByUser.HasValue || isSetByUser.Value;
                variable.UpdateValue(dValue, isSetByUserValue, CurrentSimulationMode, null, true);
                variable.IsSetByUser = isSetByUserValue;
            }
        }

        private static void ReadIsSetByUser(XElement variableElement, IVariableInstance variable) {
            var xmlIsSetByuser = variableElement.XPathSelectElement(IsSetByUserPath, Namespaces);

            if (xmlIsSetByuser != null) {
                // The bool cast throws if the element text is not a valid XML boolean.
                variable.IsSetByUser = (bool)xmlIsSetByuser;
            }
        }

        /// <summary>Loads variable properties from xml element</summary>
        /// <param name="variableElement"></param>
        /// <param name="variable"></param>
        public void LoadVariableSpecifications(XElement variableElement, IVariableInstance variable) {
            // A variable may hold several Specified elements, one per mode, each applied in
            // document order.
            var xmlSpecifiedCollection = variableElement.XPathSelectElements(SpecifiedPath, Namespaces);
            foreach (XElement xmlSpecified in xmlSpecifiedCollection) {
                this.ReadSpecified(xmlSpecified, variable);
            }
        }

        private void ReadSpecified(XElement xmlSpecified, IVariableInstance variable) {
            // A missing Mode attribute means the current simulation mode.
            var mode = xmlSpecified.Attribute("Mode");

            // An empty Specified element means fixed; otherwise the text must parse as an XML
            // boolean or the cast throws.
            if (string.IsNullOrEmpty(xmlSpecified.Value)) {
                this.variablePropertySetter.SetFixed(variable, mode?.Value ?? string.Empty, true);
            } else {
                this.variablePropertySetter.SetFixed(variable, mode?.Value ?? string.Empty, (bool)xmlSpecified);
            }

            var specSet = xmlSpecified.Attribute("SpecSet");
            // A missing SpecSet attribute means spec set 0.
            this.variablePropertySetter.SetSpecificationSet(variable, mode?.Value ?? string.Empty, specSet == null ? 0 : (int)specSet);
            LoadSpecificationSet(variable, mode?.Value ?? string.Empty, specSet == null ? 0 : (int)specSet);
        }

        private static void LoadSpecificationSet(IVariableInstance variable, string mode, int value) {
            var simulation = (ISimulation)variable.GetSimulation();

            // The mode is passed on as text; an empty mode becomes the current mode's enum name.
            var simulationMode = string.IsNullOrEmpty(mode) ? simulation.CurrentSimulationMode.ToString() : mode;
            simulation.MainFlowsheet.GetSpecSetManager().LoadSpecificationSet(value, simulationMode, SpecSetStatus.LOADED);
        }

        private static void ReadDescription(XElement variableElement, IVariableInstance variable) {
            string xmlDescription = (string)variableElement.XPathSelectElement(DescriptionPath, Namespaces);
            if (!string.IsNullOrEmpty(xmlDescription))
                variable.Description = xmlDescription;
        }

        /// <summary>Load the Favorite state of the variable being imported.</summary>
        /// <param name="variableElement">Xml node (XContainer) that contains the instance of a variable.</param>
        /// <param name="variableInstance">IVariableInstance object to be updated.</param>
        public static void LoadFavorite(XContainer variableElement, IVariableInstance variableInstance) {
            Debug.Assert(variableElement != null, "variableElement != null");
            Debug.Assert(variableInstance != null, "variableInstance != null");

            var xmlFavoriteElement = variableElement.XPathSelectElement(FavoritePath, Namespaces);

            if (xmlFavoriteElement == null) {
                // For consistency with IsSetByUser behavior, the absence of this element must result in no change
                // in the object (VariableInstance.IsFavorite) being updated.  However, in the future, if this
                // assumption is revoked and the VariableInstance.IsFavorite property gets set to false, the current
                // implementation will still work because UpdateFavoriteVariableToIndex, which gets called from the
                // IsFavorite setter method, will not require any changes due to the absence of an element in the
                // open/imported XML ("file") containing the state of the object when it was saved/exported.

                // This code path runs when opening legacy (pre 8.7) E/Model files.  The old file format did not persist
                // the IsFavorite setting.
                return;
            }

            // Mimic the write statement <FavoriteXmlNode>XmlConvert.ToString(this.IsFavorite)</FavoriteXmlNode>
            // affords by specifically checking for the literal string values "true" and "false".

            var hasNoData = string.IsNullOrEmpty(xmlFavoriteElement.Value);

            if (hasNoData) {
                // This code path runs when opening old (10.1 and earlier) SimSuite Engineering .ssexpress and
                // .ssprogram files.  The old file format used the presence of this XML node (Variable/Favorite)
                // to imply that the variable is a Favorite.  The absence of a value indicates that the variable is
                // not a Favorite.

                // DO NOT restructure this method to eliminate if (hasNoData) / else, and instead, do a comparison for
                // "true" in isFavoriteElementData.  Doing so will have the unintended side effect of marking all
                // variables as NOT being Favorites for all older legacy (pre 11.0) XML model files because the
                // absence of this legacy XML node, when saved by the old software, indicated that the variable was a
                // Favorite.

                variableInstance.IsFavorite = true;
            } else {
                var isFavoriteElementData = xmlFavoriteElement.Value;

                // Text that is neither "true" nor "false" in any case leaves IsFavorite unchanged.
                if (bool.TryParse(isFavoriteElementData, out var isFavoriteState)) {
                    // While technically redundant, by calling the setter method, we:
                    // a) Ensure consistency with how the state is stored.
                    // b) Prepare for the future where the data source is the list containing the Favorite variables.
                    variableInstance.IsFavorite = isFavoriteState;
                }
            }
        }

        public static void LoadTrackingGlobalOverridden(XContainer variableElement, IVariableInstance variableInstance) {
            Debug.Assert(variableElement != null, "variableElement != null");
            Debug.Assert(variableInstance != null, "variableInstance != null");

            XElement trackingGlobalOffProperty = variableElement.XPathSelectElement(TrackingGlobalOffPath, Namespaces);
            // Only the presence of the element counts; its content is ignored and the override is
            // always set to true.
            if (null != trackingGlobalOffProperty) {
                variableInstance.GetSimulation().GlobalsContainer.OverrideIsTrackingGlobalOff(variableInstance, true);
            }
        }

        internal void ReadVariableType(XElement variableElement, IVariableInstance variable) {
            string type = (string)variableElement.XPathSelectElement(TypePath, Namespaces);
            if (type != null) {
                // The display name is tried first, then the internal type name; if neither
                // matches, the variable's type is left as it is.
                VariableType varType = SystemVariableTypes.GetVariableTypeObjectByDisplayName(type);
                if (varType != null) {
                    variablePropertySetter.SetVarType(variable, varType.VarType);
                } else {
                    varType = variablePropertySetter.GetVariableType(type);
                    if (varType != null) {
                        variablePropertySetter.SetVarType(variable, varType.VarType);
                    }
                }
            }
        }

        internal string GetVariableType(XElement variableElement) {
            string type = (string)variableElement.XPathSelectElement(TypePath, Namespaces);
            if (type != null) {
                VariableType varType = SystemVariableTypes.GetVariableTypeObjectByDisplayName(type);
                if (varType != null) {
                    return varType.VarType;
                } else {
                    varType = variablePropertySetter.GetVariableType(type);
                    if (varType != null) {
                        return varType.VarType;
                    }
                }
            }

            // Null means no Type element or an unknown name, and the variable is then created
            // without a type.
            return null;
        }

        private readonly IVariablePropertySetter variablePropertySetter;
    }
}
