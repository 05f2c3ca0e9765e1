using System.Collections.Generic;
using System.Linq;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Engineering.Connections
{
    /// <summary>
    /// Connection State For Parameter
    /// </summary>
    public class ConnectionStateParameter : ConnectionState
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionStateParameter" /> class with connection from and to relative keys
        /// </summary>
        /// <param name="connectionParent">Connection parent</param>
        /// <param name="from">Connection from</param>
        /// <param name="to">Connection to</param>
        public ConnectionStateParameter(IConnection connectionParent, RelativeKey from, RelativeKey to)
            : base(connectionParent, from, to)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionStateParameter"/> class.
        /// </summary>
        /// <param name="connectionParent">Connection parent object reference</param>
        /// <param name="sourceConnectionState">Source ConnectionState object</param>
        /// <param name="from">RelativeKey object instance for source</param>
        /// <param name="to">RelativeKey object for non source</param>
        public ConnectionStateParameter(IConnection connectionParent, IConnectionState sourceConnectionState, RelativeKey from, RelativeKey to)
          : base(connectionParent, sourceConnectionState, from, to)
        {
        }

        /// <summary>
        /// Gets parameter names list
        /// </summary>
        public override IList<string> ConnectionFromList => GetParametersFlattenNameInSequenceOrder(this.ConnectionParent.Owner as LmModelBase);

        /// <summary>
        /// Lists the parameters of the owner and of every submodel at all depths. Each model's own
        /// parameters come before those of its submodels.
        /// </summary>
        private static List<string> GetParametersFlattenNameInSequenceOrder(LmModelBase model)
        {
            List<string> submodelFlattenNamesInSeqOrder = new List<string>();
            GenerateParametersRecursive(model, submodelFlattenNamesInSeqOrder, null);
            return submodelFlattenNamesInSeqOrder;
        }

        private static void GenerateParametersRecursive(LmModelBase model, IList<string> parameterFlattenNames, string prefix)
        {
            // Same prefix rule as the submodel list: the owner's parameters are bare, and
            // parameter "P" in submodel "A" becomes "A.P".
            prefix = prefix != null ? prefix + model.OriginalSubmodelLastName + "." : string.Empty;

            var parameters = model.ParameterDictionary.OrderBy(b => b.SequenceId);
            foreach (var parameter in parameters.Select(b => b.Name))
            {
                parameterFlattenNames.Add(prefix + parameter);
            }

            // No PortType filter here, so every entry must cast to LmModelBase or the loop throws.
            foreach (LmModelBase submodel in model.AllSubmodelsDictionary)
            {
                GenerateParametersRecursive(submodel, parameterFlattenNames, prefix);
            }
        }

        /// <summary>
        /// Set the Error Status and Message
        /// </summary>
        public override void SetErrorMessage()
        {
            // The generic check has already set its own error, so stop before it is overwritten.
            if (this.SetErrorMessage<IParameter>())
            {
                return;
            }

            var fromParameter = (IParameter)this.ConnectionFrom.SimObject;
            var toParameter = (IParameter)this.ConnectionTo.SimObject;
            // The endpoint types are recorded before the checks, so they are kept even when an
            // error follows.
            this.ConnectionFromType = fromParameter;
            this.ConnectionToType = toParameter;

            // Types are compared only when both ends resolved to parameters.
            if ((fromParameter != null) && (toParameter != null) && (fromParameter.ParameterDataType != toParameter.ParameterDataType))
            {
                this.ConnectionErrorMessage = "From and to parameters should have the same parameter type.";
                this.ConnectionErrorStatus = true;
            }
            else if (!this.ValidateIfConnectionDefinitionIsConsistentWithSubModelDefinition(fromParameter, toParameter))
            {
                // Only the status is set here, with no message.
                this.ConnectionErrorStatus = true;
            }
            else if (!string.IsNullOrEmpty(fromParameter.Dimension) || !string.IsNullOrEmpty(toParameter.Dimension))
            {
                // A dimensioned parameter is rejected at either end, even when the types match.
                this.ConnectionErrorMessage = "From or To cannot be a dimensioned parameter.";
                this.ConnectionErrorStatus = true;
            }
        }
    }
}
