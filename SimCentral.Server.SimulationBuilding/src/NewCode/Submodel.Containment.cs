/*
 * Updates a model kernel when library types change. A parameter whose type was deleted is removed,
 * and a parameter whose concrete class no longer matches its data type is replaced by a freshly
 * instantiated one. Equations that use an affected variable or parameter are re-instantiated from
 * their templates or have their dimensions updated. UpdateParameterThroughTypePropagation calls
 * UpdateParameterAsDataTypeChange first and fixes old references only when the parameter was
 * replaced. The file also holds the connection handlers shared by all kernels and records
 * connectors with undo/redo when a port's connector is touched.
 */
using System;
using System.Linq;
using NewCode.Parameters;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace NewCode
{
    public partial class ModelKernel : IIntModelBase
    {
        
        /// <summary>
        /// One static set of handler instances, shared by every kernel.
        /// </summary>
        public static readonly IConnectionEventHandler[] ConnectionHandlers =
        {
            new OutOfRangeConnectionEventHandler(),
            new InputRequiredConnectionEventHandler(),
            new GlobalVariableConnectionHandler()
        };

        /// <summary>
        /// Connectors that are not IPortConnector are ignored. FromPort is checked first, so when
        /// both ends match the port's flattened name, only FromPort is tracked. Nothing is tracked
        /// when SimulationUndoRedo is null.
        /// </summary>
        internal static void TrackConnectorForPort(Simulation sim, Port portObj, ISimObject connector)
        {
            IPortConnector portConnector = connector as IPortConnector;
            if (portConnector == null)
            {
                return;
            }
            if (portConnector.FromPort != null && Equals(portConnector.FromPort.RelativePath, portObj.FlattenName()))
            {
                sim.SimulationUndoRedo?.TrackConnector(portConnector, nameof (IPortConnector.FromPort));
            }
            else
            {
                if (portConnector.ToPort == null || !object.Equals(portConnector.ToPort.RelativePath, portObj.FlattenName()))
                {
                    return;
                }
                sim.SimulationUndoRedo?.TrackConnector(portConnector, nameof (IPortConnector.ToPort));
            }
        }

        public Tuple<long, int> DeleteParameterThroughTypePropagation(long parameterTypeObjectId, Simulation simulation)
        {
            // Matches the first parameter whose library parameter type has this ObjectId; the cast
            // assumes that parameter is an AbstractParameter.
            AbstractParameter parameterLeaf = (AbstractParameter) Parameters.FirstOrDefault(p => p.LmParameterType.ObjectId == parameterTypeObjectId);
            var removed = parameterLeaf != null;
            var deletedParameterId = 0L;
            // When no parameter matches, the result is (0, -1), and Revision is unchanged.
            var deletedParameterIndex = -1;
            if (removed)
            {
                deletedParameterId = parameterLeaf.ObjectId;
                // The index is read before deletion, while the parameter is still in the list.
                deletedParameterIndex = Parameters.IndexOf(parameterLeaf);
                // References are updated while the parameter is still attached to this kernel,
                // before DeleteParameter detaches it.
                parameterLeaf.UpdateOldReferencesForTypePropagation(this, simulation);
                DeleteParameter(parameterLeaf, simulation);

                Revision++;
            }
            return Tuple.Create(deletedParameterId,deletedParameterIndex);
        }

        public AbstractParameter UpdateParameterAsDataTypeChange(long parameterTypeObjectId, Simulation simulation, out bool dataTypeChanged)
        {
            var targetParameter = Parameters.FirstOrDefault(p => p.LmParameterType.ObjectId == parameterTypeObjectId);
            var found = targetParameter != null;
            dataTypeChanged = false;
            if (found)
            {
                // A replacement happens only when the data type names one of these seven kinds and
                // the object is not the matching class. For example, data type Integer held by a
                // RealParameter is replaced. A data type outside this list never causes a
                // replacement.
                if (
                    (targetParameter.LmParameterDataType == LmParameterDataType.Real &&
                     !(targetParameter is RealParameter))
                    || (targetParameter.LmParameterDataType == LmParameterDataType.String &&
                        !(targetParameter is StringParameter))
                    || (targetParameter.LmParameterDataType == LmParameterDataType.Enumeration &&
                        !(targetParameter is EnumParameter))
                    || (targetParameter.LmParameterDataType == LmParameterDataType.Integer &&
                        !(targetParameter is IntegerParameter))
                    || (targetParameter.LmParameterDataType == LmParameterDataType.CurveType &&
                        !(targetParameter is CurveTypeParameter))
                    || (targetParameter.LmParameterDataType == LmParameterDataType.ModelType &&
                        !(targetParameter is ModelTypeParameter))
                    || (targetParameter.LmParameterDataType == LmParameterDataType.FluidType &&
                        !(targetParameter is FluidTypeParameter))
                    )
                {
                    // should be schema change. we replace with new type not update it to reuse
                    this.DeleteParameter(targetParameter, simulation);
                    // The new parameter is built from the LmParameterType of the deleted object,
                    // which is still held in this local.
                    targetParameter = this.InstantiateParameterFromType(simulation, targetParameter.LmParameterType);
                    ((AbstractParameter)targetParameter).SetType(simulation, this);
                    // Related equations are refreshed by container kind: a submodel receives this
                    // kernel, a flowsheet receives the parameter name, and any other container
                    // gets no equation update.
                    if (this.container is Submodel submodel)
                    {
                        submodel.UpdateRelatedEquation(simulation, this);
                    }
                    else if (this.container is Flowsheet flowsheet)
                    {
                        flowsheet.UpdateRelatedEquation(simulation, targetParameter.Name);
                    }
                    dataTypeChanged = true;
                    Revision++;
                }
            }
            // Returns null when no parameter matches, the original object when its class already
            // fits, and the new object after a replacement.
            return (AbstractParameter)targetParameter;
        }

        public AbstractParameter UpdateParameterThroughTypePropagation(long parameterTypeObjectId, Simulation simulation)
        {
            var targetParameter = this.UpdateParameterAsDataTypeChange(parameterTypeObjectId, simulation, out var dataTypeChanged);
            if (targetParameter != null)
            {
                // Old references are updated only after a replacement, and they are reached
                // through the new parameter's Owner cast to ModelKernel.
                if (dataTypeChanged)
                {
                    // need to update related scenario and other object dependency
                    targetParameter.UpdateOldReferencesForTypePropagation((ModelKernel)targetParameter.Owner, simulation);
                }
                // ReplaceType runs for every matched parameter, whether or not it was replaced.
                targetParameter.ReplaceType(simulation,true, this);
            }
            return targetParameter;
        }

        public void ReInstantiateEquationsThatUseVariableOrParameterType(Simulation simulation, string variableOrParameterName)
        {
            if (this.Equations == null)
            {
                return;
            }
            // An equation is re-instantiated when any variable or parameter name in its template
            // matches, ignoring case; for example, "Flow" matches "flow". Each re-instantiated
            // equation has its Revision raised.
            foreach (Equation myEquation in this.Equations)
            {
                var template = myEquation.GetTemplate();
                var templateEquation = (ILmEquation) template;
                if (!templateEquation.GetAllVariableAndParameterNameUsedInEquation().Any(n => n.Equals(variableOrParameterName, StringComparison.OrdinalIgnoreCase)))
                {
                    continue;
                }
                myEquation.SetType(template, this, simulation);

                myEquation.Revision++;
            }
        }
        public void ReInstantiateEquationsThatUseParameterType(Simulation simulation, string parameterName)
        {
            if (this.Equations == null)
            {
                return;
            }
            foreach (Equation myEquation in this.Equations)
            {
                var template = myEquation.GetTemplate();
                var templateEquation = (ILmEquation)template;
                // The match here compares OriginalSubmodelLastName of the template's variables,
                // with exact, case-sensitive equality.
                if (!templateEquation.Variables.Any(v => v.OriginalSubmodelLastName == parameterName))
                {
                    continue;
                }
                myEquation.SetType(template, this, simulation);
            }
        }

        public void CheckEquationsThatUseParameter(string paramName)
        {
            if (this.Equations == null)
                return;
            foreach (Equation equation in this.Equations)
            {
                // Only equations whose template lists the parameter by an exact, case-sensitive
                // name match are touched, and only their variable dimension is updated; the
                // equation is not re-instantiated.
                if (!equation.GetTemplate().ParameterNames.Any(pName => pName == paramName))
                {
                    continue;
                }
                equation.UpdateVariableDimension(paramName, this);
            }
        }
    }
}
