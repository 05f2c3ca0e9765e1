/*
 * Keeps a system variable equal to the sum of one variable type over all model instances that
 * carry it. RecordTotalizedVar finds those instances through the simulation's primary keys and
 * builds a formula of the form S = sum(...). It hands that formula to the owning flowsheet, then
 * invalidates the elements built from the old formula.
 */
using Ixvoto.Utilities;
using SimCentral.Server.Shared;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using SimCentral.Server.SimulationBuilding.Interfaces;
using static Ixvoto.Utilities.StringUtilities;

namespace NewCode
{
    /// <summary>
    /// System equation
    /// </summary>
    internal class SystemEquation : FlowsheetEquation, ISystemEquation
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="sim">Simulation</param>
        public SystemEquation(Simulation sim)
            : base(sim)
        {
            // System equations are active in every mode, overriding the base constructor, which
            // sets only the current mode's flag; Revision grows once for each flag that changes.
            IsActiveInProcessMode = true;
            IsActiveInFluidFlowMode = true;
            IsActiveInDynamicsMode = true;
        }

        /// <summary>
        /// System Variable Name
        /// </summary>
        public string SystemVariableName { get; internal set; }

        /// <summary>
        /// Totalized Variable type
        /// </summary>
        public IVariable TotalizedVarType { get; internal set; }

        /// <summary>
        /// Count of components.
        /// </summary>
        public int Counter { get; private set; }

        /// <summary>
        /// Formula
        /// </summary>
        public override string Formula
        {
            // Reading the formula returns the type's formula with the quotes around the model name
            // removed.
            get => GetEquationFormulaWithoutQuotesAroundTheModelName(type.Formula);
            set => throw new NotImplementedException();
        }

        public void Collect(IVariableInstance variableInstance, bool add)
        {
            throw new NotImplementedException();
        }

        public bool Recorded(IVariableInstance variableInstance)
        {
            throw new NotImplementedException();
        }

        public bool RecordTotalizedVar(IVariable variableType, ISimulationInternal sim, IModelBase parentModelOfVarToBeRemoved = null)
        {
            // Ids of all instances of the model that owns the variable type. When a model is being
            // removed, its id is dropped so the sum is rebuilt without it.
            var objectIds = ((ILmModelBase)variableType.Owner).GetModelInstancesId(sim.ObjectId);

            if (parentModelOfVarToBeRemoved != null)
                objectIds.Remove(parentModelOfVarToBeRemoved.ObjectId);

            var models = new List<string>();
            foreach (var modelId in objectIds)
            {
                if (sim.PrimaryKeyDictionary.TryGetValueFromHandle(modelId, out var primaryKeyDictionaryValue))
                {
                    ModelKernel[] modelKernels = null;
                    // Only submodel and port handles contribute, each expanding to its array of
                    // model kernels; other handle kinds are skipped.
                    if (primaryKeyDictionaryValue is Submodel subModel)
                    {
                        modelKernels = subModel.Arr.Element;
                    }
                    else if (primaryKeyDictionaryValue is Port port)
                    {
                        modelKernels = port.Arr.Element;
                    }

                    if (modelKernels != null)
                    {
                        foreach (var modelKernel in modelKernels)
                        {
                            if (modelKernel.DoesVariableExist(variableType))
                            {
                                var modelName = modelKernel.GetSubmodelFullName();
                                // For full submodel name M and variable V this gives the term
                                // "M".V, with M wrapped in double quotes.
                                var model = $"{EncloseStringWithDoubleQuotes(modelName)}.{variableType.Name}";
                                models.Add(model);
                            }
                        }
                    }
                }
            }

            // With no instance holding the variable, the method returns false and the formula is
            // left as it was.
            if (!models.Any())
                return false;

            // Example: system variable S with terms "A".V and "B".V gives S = sum("A".V,"B".V).
            var modelEquationName = models.Count > 0
                ? $"{SystemVariableName} = sum({string.Join(",", models)})"
                : string.Empty;

            // The owning model's container is the flowsheet that rewrites this equation's formula.
            var flowsheet = (Flowsheet)((ModelKernel)Owner).container;
            flowsheet.ChangeFlowsheetEquation(this, modelEquationName);

            // Element invalidation follows the formula change so elements do not keep what was
            // built from the previous text.
            this.InvalidateSolnEquationElements();

            return true;
        }

        public void Totalize()
        {
            throw new System.NotImplementedException();
        }
    }
}
