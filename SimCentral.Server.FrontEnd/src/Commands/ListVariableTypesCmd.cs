/*
 * Builds the reply that lists every system variable type. Each entry of
 * SystemVariableTypes.VariableTypes is copied field by field into a VariableTypeMsg, its units and
 * conversion factors are appended, and all these messages are collected in one
 * AvailableVariableTypesMsg. If the table is null the reply is still sent, with no variable types
 * in it.
 */
using System.Collections.Generic;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.Shared;

namespace SimCentral.Server.FrontEnd.Commands
{
    public class ListVariableTypesCmd : Command
    {
        public ListVariableTypesCmd(SessionDetail sessionDetail) : base(sessionDetail)
        {
        }

        protected override void ExecuteTask(out IResponse response)
        {
            var availableVariableTypesMsg = new AvailableVariableTypesMsg();
            var variableTypes = SystemVariableTypes.VariableTypes;
            // A null table yields an empty message rather than a null response.
            if (variableTypes != null)
            {
                foreach (var variableTypeKeyValuePair in variableTypes)
                {
                    // Only the dictionary value is used; the key is not copied into the message.
                    var variableType = variableTypeKeyValuePair.Value;

                    var msg = new VariableTypeMsg
                    {
                        Category = variableType.Category,
                        DataType = variableType.DataType,
                        Default = variableType.Default,
                        Description = variableType.Description,
                        Dimension = variableType.Dimension,
                        DisplayName = variableType.DisplayName,
                        DisplayUnit = variableType.DisplayUnit,
                        Format = variableType.Format,
                        InternalUnit = variableType.InternalUnit,
                        SortName = variableType.SortName,
                        Type = variableType.VarType,
                        Min = variableType.Min,
                        Max = variableType.Max,
                        IsAdditionConstantScaling = variableType.IsAdditionConstantScaling,
                        AdditionConstantScalingType = variableType.AdditionConstantScalingType,
                        IsMultiplicationConstantScaling = variableType.IsMultiplicationConstantScaling,
                        MultiplicationConstantScalingType = variableType.MultiplicationConstantScalingType
                    };

                    // Units are appended one by one in the order the variable type enumerates
                    // them.
                    foreach (var variableTypeUnit in variableType.Units)
                    {
                        msg.Units.Add(variableTypeUnit);
                    }

                    // The conversion factors are copied by a helper that tolerates a null
                    // sequence.
                    AddConversionFactors(msg, variableType.ConversionFactors);

                    availableVariableTypesMsg.VariableTypes.Add(msg);
                }
            }

            response = availableVariableTypesMsg;
        }

        /// <summary>
        /// Null conversion factors leave the message's list unchanged; otherwise every factor is
        /// appended in order.
        /// </summary>
        private static void AddConversionFactors(VariableTypeMsg msg, IEnumerable<ConversionFactor> conversionFactors)
        {
            if (conversionFactors == null)
            {
                return;
            }

            foreach (var conversionFactor in conversionFactors)
            {
                msg.ConversionFactors.Add(conversionFactor);
            }
        }
    }
}
