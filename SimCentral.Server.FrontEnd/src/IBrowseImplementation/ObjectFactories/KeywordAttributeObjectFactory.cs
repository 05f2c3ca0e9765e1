using System;
using System.Collections.Generic;
using System.Linq;
using Ixvoto.Utilities;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts;
using SimCentral.Server.Shared;
using static SimCentral.Server.Shared.SimObject;
using static SimCentral.Server.FrontEnd.IBrowseImplementation.ObjectFactories.HierarchyGraphicalAttributesObjectFactory;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.Solver.Interfaces;
using ValueCollection = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts.ValueCollection;

namespace SimCentral.Server.FrontEnd.IBrowseImplementation.ObjectFactories
{
    /// <summary>
    /// This class is responsible for generating IBrowse attribute like :
    /// Name, Id, ItemType, FlattenName,...,etc.
    /// In extension, this class is also responsible for generating IBrowse Hierarchial Elements i.e SubModels 
    /// attribute of a given AB element (Ex: Port on a pipe model)
    /// </summary>
    internal class KeywordAttributeObjectFactory : AttributesObjectFactoryBase
    {


        /// <summary>
        /// IBrowse special element
        /// </summary>
        private readonly string elementName;

        /// <summary>
        /// elementName names one vector element to pack on its own; null means no single element
        /// was requested and the variable is packed without one.
        /// </summary>
        public KeywordAttributeObjectFactory(string elementName)
        {
            this.elementName = elementName;
        }

        /// <summary>
        /// Gets the attributes.
        /// </summary>
        /// <param name="simObject">The sim object.</param>
        /// <param name="simulation">The simulation.</param>
        /// <param name="optionalOwner">Owner under which this simObject or Element is being packed.
        /// By passing this owner, we can packed data like datatype or diemension for this attribute.
        /// This is important, for example, when packing a variable on stream, this parameter will be null, but
        /// when packing hierarchy of stream we will get pass Port Connection model as owner. When this data is
        /// parsed on client side, JScript will further parse this data to fill DataTypes & Dimension from the owner, if any.
        /// </param>
        /// <returns></returns>
        public override ValueCollection GetAttributes(SimCentral.Server.Shared.ISimObject simObject, ISimulation simulation, ISimObject optionalOwner = null)
        {
            // Exactly one Json value is always added, so callers can read the first item whether
            // or not the object is a variable.
            var attributes = new ValueCollection();
            string variableSpecificAttribute = string.Empty;

            if (simObject.ItemType == ItemTypes.VariableInstance)
            {
                // Only variable instances get a payload; every other item type yields an empty
                // string as the Json item.
                variableSpecificAttribute = jsonUtil.GetJsonString(this.GetAttributesForVariable(simObject, optionalOwner));
            }

            attributes.Add(new Value() { DataType = ValueDataType.TypeString, Item = variableSpecificAttribute });

            return attributes;
        }

        /// <summary>
        /// This function provides information whether a model variable is compositional
        /// </summary>
        /// <param name="dimension">variable specific dimension</param>
        /// <returns></returns>
        private static bool IsVariableCompositional(string dimension)
        {
            // The index must be greater than zero, so a dimension that starts with ".CompList"
            // does not count as compositional; only a suffix after some prefix matches, compared
            // without regard to case.
            return (dimension != null) && dimension.IndexOf(".CompList", StringComparison.OrdinalIgnoreCase) > 0;
        }

        /// <summary>
        /// This function packs the attributes used by the V&amp;V Table.
        /// </summary>
        /// <param name="simObject">The simulation object</param>
        /// <param name="optionalOwner">The optional owner. </param>
        /// <returns></returns>
        private object GetAttributesForVariable(ISimObject simObject, ISimObject optionalOwner = null)
        {
            var variable = simObject as IVariableInstance;
            // An object tagged as a variable instance that does not implement IVariableInstance
            // still gets its item type, id and name, so the client receives a minimal record
            // instead of an empty one.
            if (variable == null)
            {
                return new
                {
                    ItemType = simObject.ItemTypeString,
                    Id = simObject.ObjectId,
                    Name = simObject.Name
                };
            }
            // Both the owner chain and the selected vector element are gathered before packing,
            // because the packed object embeds them as Models and Value.
            var models = GetSubModelHierarchy(variable);
            var variableData = this.GetHierarchialAttributesForVectorElement(variable);

            return GetAttributesForVariable(simObject, optionalOwner, variable, variableData, models);
        }


        /// <summary>
        /// This function packs the attributes used by the V&amp;V Table.
        /// </summary>
        /// <param name="simObject">The simulation object</param>
        /// <param name="optionalOwner">The optional owner. </param>
        /// <param name="variable">The variable.</param>
        /// <returns></returns>
        private object GetAttributesForVariable(ISimObject simObject, ISimObject optionalOwner, IVariableInstance variable, object variableData, List<object> models)
        {
            // The variable's owner is cast straight to ModelKernel; an owner of any other type
            // throws InvalidCastException here rather than producing partial output.
            var simulation = ((NewCode.ModelKernel)((ISimObject)variable).Owner).GetSimulation();
            // The current mode drives the fixed, overridden and specification fields below, so
            // they all describe the same simulation mode.
            var mode = ((ISimulationInternal)simulation).CurrentSimulationMode;

            var arraySize = variable.ArraySize;
            // Owner reports the port connector's name when packing under a port connection,
            // otherwise the variable's own owner, matching IsOwnedByPortConnection.
            return new
            {
                ItemType = simObject.ItemTypeString,
                Id = simObject.ObjectId,
                Name = simObject.Name,
                SequenceId = simObject.SequenceId,
                DescriptionString = ((ISimObject)variable).Description,
                Units = ((IValueContainerInstance)variable).DisplayUnits,
                IsScalar = ((ITrackable)variable).IsScalar,
                IsCompositional = IsVariableCompositional(variable.Dimension),

                IsSpecifiedSimMode = variable.IsSpecified,
                IsFixable = variable.Fixable,
                IsFreeable = variable.Freeable,
                IsFixedIndeterministic = variable.GetIsFixedIndeterministic(mode),
                VariableStateToolTip = variable.ToolTip,
                IsOwnedByPortConnection = optionalOwner is PortConnector,
                VarType = variable.VarType,
                Owner = optionalOwner is PortConnector ? optionalOwner.OriginalFullName : ((ISimObject)variable).Owner.OriginalFullName,

                VectorSubscript = variable.Dimension,
                FluidLink = variable.FluidTypeLinkVariable,
                DisplayPrecision = variable.Precision,

                ToolTip = variable.ToolTip,
                UnitsToolTip = ((IValueContainerInstance)variable).DisplayUnits,
                NumericalOutputOutOfRangeToolTip = variable.TooltipValueOutOfRange,
                Value = variableData == null ? null : jsonUtil.GetJsonString(variableData),

                InternalUnit = ((IValueContainerInstance)variable).InternalUnit,
                StatusToolTip = variable.VarTypeStatusToolTip,
                InvalidMinMaxToolTip = variable.InvalidMinMaxTooltip,
                VariableType = variable.VarTypeAttribute == SolverVariableType.V ? string.Empty : variable.VarTypeAttribute.ToString(),
                Group = ((IGroupable)variable).Group,
                IsFavorite = variable.IsFavorite,
                IsSetByUser = ((ITrackable)variable).IsSetByUser,
                IsChangeRequired = variable.IsChangeRequired,
                IsMinMaxInvalid = variable.IsMinMaxInvalid,
                MinUseTheValue = variable.VariableState.MinUseTheValue,
                MaxUseTheValue = variable.VariableState.MaxUseTheValue,
                UsingValue = variable.UsingValue,
                Elements = HierarchialAttributesObjectFactory.GetVariableElements(variable),
                IsFavoriteOverridden = variable.IsFavoriteOverridden,
                Models = models,
                MaxValue = variable.MaxValue,
                MinValue = variable.MinValue,
                IsSpecOverridden = ((ISpecSet)variable).IsSpecifiedOverridden,
                IsOverridden = variable.IsSpecifiedOverriddenForScalarAndArray(mode),
                SpecLockInfo = variable.GetSpecificationLockInCurrentMode(((ISimulationInternal)simulation).CurrentSimulationMode).ToString(),
                SpecTypeInfo = variable.GetSpecificationFromTypeInCurrentMode(((ISimulationInternal)simulation).CurrentSimulationMode),
 				IsTrackingDefault = variable.IsTrackingDefault,
                HasInputOutOfRangeError = ((IErrorReport)variable).ErrorState.HasInputOutOfRangeError,
                DefaultValue = variable.DefaultValue,
                DefaultUnit = ((IValueContainerInstance)variable).DefaultUnit,
                IsUomSetByUser = variable.IsUomSetByUser,
                VectorArraySize = arraySize > 0 ? arraySize : 0
            };
        }


        /// <summary>
        /// This function retrieves the vector element.
        /// This is only applicable when User has selected a Vector element of a variable, like at blue page, when user
        /// clicks on arrow button of a vector variable, sub elements are displayed. IBrowse client request only
        /// the selected element and not other elements. The function packs the necessary attributes of the element.
        /// </summary>
        /// <param name="variable">The variable.</param>
        /// <returns>
        /// returns the element attribute 
        /// </returns>
        private object GetHierarchialAttributesForVectorElement(IVariableInstance variable)
        {
            // Scalars have no elements, and without a requested element name there is nothing to
            // select, so Value ends up null in both cases.
            if (elementName == null || variable.IsScalar)
            {
                return null;
            }

            // The first element whose component name matches, ignoring case, is taken; duplicate
            // names beyond the first are never reached.
            var variableData = variable.VariableDataList.FirstOrDefault(v => v.ComponentName.Equals(this.elementName, StringComparison.OrdinalIgnoreCase));
            // A requested name that matches no element is treated the same as no request, giving a
            // null Value.
            if (variableData == null)
            {
                return null;
            }

            return new
            {
                ComponentName = variableData.ComponentName,
                ItemType = ((ISimObject)variableData.Owner).ItemTypeString,
                Id = variableData.Owner.ObjectId,
                FlattenName = variableData.FlattenName,
                IsSpecificationWrong = variableData.IsSpecificationWrong,
                IsSpecified = variableData.IsSpecified,
                Fixable = variableData.Fixable,
                Freeable = variableData.Freeable,
                Index = variableData.Index,
                UsingValue = variableData.UsingValue,
                Value = variableData.Value,
                IsSetByUser = variableData.IsSetByUser,
                IsDisplayValueReady = variableData.IsSpecifiedOverridden,
                IsTrackingDefault = variableData.IsTrackingDefault,
                HasInputOutOfRangeError = variableData.ErrorState.HasInputOutOfRangeError
            };
        }

        #region static utility method to get every model (i.e submodel) associated with given variable


        /// <summary>
        /// This function is used to get Submodel hierarchy of given variable.
        /// It walks up the owners of the variable and collects the attributes of each
        /// model/submodel until an owner yields no model attributes.
        /// </summary>
        /// <param name="variable">The variable.</param>
        /// <returns></returns>
        public static List<object> GetSubModelHierarchy(ISimObject variable)
        {
            // The list runs from the nearest owner outward, so index 0 is the direct owner of the
            // variable.
            var models = new List<object>();

            var currentModel = variable.Owner;

            while (currentModel != null)
            {
                // Owners that are not ModelBase are passed as null; the walk stops as soon as
                // GetSubModelAttributes returns null, so models above that point are never
                // collected.
                var subModelAttributes = GetSubModelAttributes(currentModel as ModelBase);

                if (subModelAttributes == null)
                {
                    break;
                }

                models.Add(subModelAttributes);

                currentModel = currentModel.Owner;
            }
            return models;
        }
        #endregion
    }
}
