/*
 * Reports an equation's most severe error, optionally for one array element, as a variant holding
 * the error details. GetVariant rejects null arguments and returns null for any object that is not
 * the concrete Equation type. GetValue builds the ErrorInfo and emits it only when it is not
 * Equals to the one stored on the item description. No lock is taken here; when reached through
 * VariantFromEquationStrategyV2, it runs inside that strategy's lock on lockValue.
 */
namespace SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies
{
  using System;
  using Ixvoto.Utilities;
  using Ixvoto.Utilities.Errors;
  using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
  using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common;
  using SimCentral.Server.Shared;
  using SimCentral.Server.SimulationBuilding.Engineering.Errors;
  using NewCode;
  using SimCentral.Server.SimulationBuilding.Interfaces;
  using static Ixvoto.Utilities.IData.VariantStrategyUtilities;

  [System.CLSCompliant(false)]
  public class VariantFromEquationErrorStrategyV2 : IVariantStrategyV2<ISimObject>
    {
        public Variant GetVariant(ISimObject simObject, ItemDescriptionV2 itemDescription, object lockValue)
        {
            
            if (simObject == null)
            {
                throw new ArgumentNullException("simObject", "simObject cannot be null in GetVariant");
            }

            if (itemDescription == null)
            {
                throw new ArgumentNullException("itemDescription", "itemDescription cannot be null in GetVariant");
            }
            

            if (simObject is Equation equation)
            {
                return GetValue(itemDescription, equation);
            }

            return null;
        }

        private static Variant GetValue(ItemDescriptionV2 itemDescription, Equation equation)
        {
            ErrorInfo<ModelErrorType> errorInfo = ConvertErrorStateToErrorInfo.EquationMostSevereError(equation, itemDescription.ArrayElementName);

            // The stored ErrorInfo is replaced on each change, so repeating an equal error yields
            // null.
            if (VariantComparer.IsLastValueChanged(itemDescription, errorInfo))
            {
                return VariantFactory.MakeVariantValue(errorInfo.GetErrorDetails());
            }

            return null;
        }

        public string GetObjectType(ISimObject simObject)
        {
            // This accepts any IEquation, which is wider than the concrete Equation check in
            // GetVariant.
            return (simObject as IEquation)?.ItemTypeString;
        }
    }
}
