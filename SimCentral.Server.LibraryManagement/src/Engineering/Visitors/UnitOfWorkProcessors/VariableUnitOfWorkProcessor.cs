/*
 * Moves a variable's state between ItemMsg messages and the library model. LoadFrom applies an
 * incoming message's booleans, strings and doubles through VariableLoadMethods and mirrors
 * IsSetByUser onto the first data element for scalar or static variables. When anything was
 * loaded, or a condition name arrived during an update, LoadFrom then re-runs type propagation on
 * the owning model. AssembleItemMsg goes the other way, filling the message's string, double and
 * bool maps with the variable's display and solver state. Its Template* flags come from a
 * connected-variable check, the model type's same-named variable, or the variable itself.
 */
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Engineering.Variables;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Solver.Interfaces;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace SimCentral.Server.LibraryManagement.Engineering.Visitors.UnitOfWorkProcessors
{
    using Shared = SimCentral.Server.Shared;

    public static class VariableUnitOfWorkProcessor
    {
        /// <summary>
        /// Returns the total count reported by the three loaders. updateCount only decides whether
        /// a ConditionName string on its own triggers propagation.
        /// </summary>
        public static int LoadFrom(IVariable variable, ItemMsg message, int updateCount)
        {
            var r = 0;
            r += VariableLoadMethods.LoadBooleans(variable, message.Bools);
            r += VariableLoadMethods.LoadStrings(variable, message.Strings);
            r += VariableLoadMethods.LoadDoubles(variable, message.Doubles);

            if ((variable.IsScalar || variable.Implementation == VariableImplementationType.Static) &&
                message.Bools != null && (message.Bools.TryGetValue(nameof(variable.IsSetByUser), out var isSet)))
            {
                // Only element 0 is touched, and UsingValue follows IsSetByUser, so clearing it
                // also drops element 0 back to its default value.
                variable[0].IsSetByUser = isSet;
                variable[0].UsingValue = isSet;
            }

            // A direct cast: a non-null owner that is not an ILmModelBase throws, while a null
            // owner skips propagation.
            var model = (ILmModelBase) variable.Owner;
            // && binds tighter than ||. For example, r=0 with updateCount=1 and a ConditionName
            // string propagates, but r=0 with updateCount=0 does not.
            if (model != null && model.NeedPropagation && (r > 0 || updateCount > 0 && message.Strings != null && message.Strings.ContainsKey(nameof(variable.ConditionName))))
            {
                // Old references are reserved before compiling and updating, and
                // PropagationComplete runs last.
                variable.ReservedOldReferencedBy();
                model.CompileAndValidateForTypePropagation();
                model.UpdateReference(SimulationReferenceSupport.PropagationReason.Initialization, SimulationReferenceSupport.PropagationTarget.Variable, variable.ObjectId);
                variable.PropagationComplete();
            }

            return r;
        }

        /// <summary>
        /// Uses Add throughout, so a message that already holds any of these keys makes this throw
        /// ArgumentException. The maps are created only when null.
        /// </summary>
        public static void AssembleItemMsg(IVariable variable, ItemMsg item)
        {
            item.Strings ??= new Dictionary<string, string>();

            item.Strings.Add(nameof(variable.Dimension), ((ILmArraySupport) variable).Dimension);
            item.Strings.Add(nameof(variable.DimensionChoices), variable.ValidateAndGetDimensionChoices());
            item.Strings.Add(nameof(variable.FluidTypeLinkVariable), variable.FluidTypeLinkVariable);
            item.Strings.Add(nameof(variable.FluidTypeLinkVariableMin), variable.FluidTypeLinkVariableMin);
            item.Strings.Add(nameof(variable.FluidTypeLinkVariableMax), variable.FluidTypeLinkVariableMax);
            item.Strings.Add(nameof(variable.Precision), variable.Precision);
            item.Strings.Add(nameof(variable.ToolTip), variable.ToolTip);
            item.Strings.Add("ServerVarType", variable.VarType);
            item.Strings.Add("ServerDisplayUnits", variable.DisplayUnits);
            item.Strings.Add("ServerVarTooltip", variable.VarTooltip);
            item.Strings.Add(nameof(variable.InternalUnit), variable.InternalUnit);
            item.Strings.Add(nameof(variable.VarTypeStatusToolTip), variable.VarTypeStatusToolTip);
            item.Strings.Add("InvalidMinMaxTooltip", variable.InvalidMinMaxTooltip);

            // A type of None is sent as an empty string rather than as its enum name.
            item.Strings.Add(nameof(variable.VarTypeAttribute), variable.VarTypeAttribute == SolverVariableType.None ? string.Empty : variable.VarTypeAttribute.ToString());
            // The key entry is left out entirely when there is no actual variable key.
            if (variable.ActualVariableKey != null)
            {
                item.Strings.Add(nameof(variable.ActualVariableKey), variable.ActualVariableKey.FullName);
            }
            item.Strings.Add("ServerSolvedStatus", variable.SolvedStatus.ToString());
            item.Strings.Add(nameof(variable.ProcessSpecificationLocked), variable.ProcessSpecificationLocked.ToString());
            item.Strings.Add(nameof(variable.FluidFlowSpecificationLocked), variable.FluidFlowSpecificationLocked.ToString());
            item.Strings.Add(nameof(variable.DynamicsSpecificationLocked), variable.DynamicsSpecificationLocked.ToString());

            item.Doubles ??= new Dictionary<string, double>();

            item.Doubles.Add(nameof(variable.DefaultValue), variable.DefaultValue);
            item.Doubles.Add(nameof(variable.Value), variable.Value);
            item.Doubles.Add(nameof(variable.MinValue), variable.MinValue);
            item.Doubles.Add(nameof(variable.MaxValue), variable.MaxValue);

            // Ints is created so the map exists, but nothing is added to it.
            item.Ints ??= new Dictionary<string, int>();
            item.Bools ??= new Dictionary<string, bool>();

            item.Bools.Add(nameof(variable.IsScalar), variable.IsScalar);
            item.Bools.Add("ServerProcess", variable.Process);
            item.Bools.Add("ServerFluidFlow", variable.FluidFlow);
            item.Bools.Add("ServerDynamics", variable.Dynamics);
            item.Bools.Add(nameof(variable.IsFavorite), variable.IsFavorite);
            item.Bools.Add(nameof(variable.IsGlobal), variable.IsGlobal);
            item.Bools.Add(nameof(variable.IsInvariant), variable.IsInvariant);
            item.Bools.Add("ConnectToTopLevel", variable.ConnectToTopLevel);
            item.Bools.Add(nameof(variable.TotalizedVariable), variable.TotalizedVariable);

            // Adds TemplateProcess, TemplateFluidFlow and TemplateDynamics in most cases, but see
            // SetTemplateSpecifiedNoVariableConnection for when they are absent.
            AssembleTemplateSpecifiedBools(variable, item);

            item.Bools.Add(nameof(variable.IsSetByUser), variable.IsSetByUser);
            item.Bools.Add(nameof(variable.IsChangeRequired), variable.IsChangeRequired);
            item.Bools.Add(nameof(variable.VarTypeError), variable.VarTypeError);
            item.Bools.Add("IsMinMaxInvalid", variable.IsMinMaxInvalid);
            // The min and max flags come from each bound's UseTheValue.
            item.Bools.Add(nameof(variable.UsingMinValue), variable.MinimumValue.UseTheValue);
            item.Bools.Add(nameof(variable.UsingMaxValue), variable.MaximumValue.UseTheValue);
            item.Bools.Add(nameof(variable.UsingValue), variable.UsingValue);

            item.AddString("CompList", string.Empty);
            item.AddString("Group", variable.Group);
        }

        /// <summary>
        /// The model-type lookup is used only when the owner is an LmModelBase with a model type
        /// key. Otherwise the variable's own flags are sent.
        /// </summary>
        private static void AssembleTemplateSpecifiedBools(IVariable variable, ItemMsg item)
        {
            if (variable.Owner is LmModelBase ownerModel)
            {
                var modelKey = ownerModel.ModelTypePrimaryKey;
                if (modelKey != null)
                {
                    SetTemplateSpecified(variable, item, ownerModel, modelKey);
                }
                else
                {
                    SetTemplateSpecifiedBools(variable, item);
                }
            }
            else
            {
                SetTemplateSpecifiedBools(variable, item);
            }
        }

        /// <summary>
        /// Adds the template flags from the model type's child of the same name. When there is no
        /// model type or no such child variable, no Template* keys are added at all.
        /// </summary>
        private static void SetTemplateSpecifiedNoVariableConnection(IVariable variable, ItemMsg item, LmModelBase ownerModel, Shared.NameKey modelKey)
        {
            var modelType = ModelCompileMethods.GetModelTypeSource(ownerModel,  modelKey) as LmModelBase;
            if (modelType != null && modelType.HaveSimObject(variable.Name))
            {
                if (!(modelType.GetChildByName(variable.Name) is IVariable secondary))
                {
                    return;
                }

                item.Bools.Add("TemplateProcess", secondary.Process);
                item.Bools.Add("TemplateFluidFlow", secondary.FluidFlow);
                item.Bools.Add("TemplateDynamics", secondary.Dynamics);
            }
        }

        /// <summary>
        /// A non-empty connected-variable list forces all three template flags to false. Otherwise
        /// the flags come from the model type.
        /// </summary>
        private static void SetTemplateSpecified(IVariable variable, ItemMsg item, LmModelBase ownerModel, Shared.NameKey modelKey)
        {
            var list = variable.ConnectedVariablesList();
            // Of the form: System.Collections.Generic.IReadOnlyList<IVariable>
            if (list is { Count: > 0 } && (list as IList<IVariable> ?? list.ToList()).Count > 0)
            {
                item.Bools.Add("TemplateProcess", false);
                item.Bools.Add("TemplateFluidFlow", false);
                item.Bools.Add("TemplateDynamics", false);
            }
            else
            {
                SetTemplateSpecifiedNoVariableConnection(variable, item, ownerModel, modelKey);
            }
        }

        /// <summary>
        /// Copies the variable's own three mode flags as the template values.
        /// </summary>
        private static void SetTemplateSpecifiedBools(IVariable variable, ItemMsg item)
        {
            item.Bools.Add("TemplateProcess", variable.Process);
            item.Bools.Add("TemplateFluidFlow", variable.FluidFlow);
            item.Bools.Add("TemplateDynamics", variable.Dynamics);
        }
    }
}
