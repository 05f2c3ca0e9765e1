namespace SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies
{
    using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
    using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common;
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using SimCentral.Server.Solver.Interfaces;

    /// <summary>
    /// Variant from Variable Solved Status Strategy for URL Extraction.
    /// </summary>
    [System.CLSCompliant(false)]
    public class VariantFromVariableSolvedStatusStrategyV2 : VariableStrategyBaseV2
    {
        /// <summary>
        /// Gets the Variant of given Variable Instance.
        /// </summary>
        /// <param name="simObject">The Variable Instance for which Variant is to be retrieved.</param>
        /// <param name="itemDescription">the item Description.</param>
        /// <param name="lockValue">the lock value.</param>
        /// <returns>Marshaled Type of solved status in Variant.</returns>
        public override Variant GetVariant(IVariableInstance simObject, ItemDescriptionV2 itemDescription, object lockValue)
        {
            SolvedStatusReason solvedStatus;
            // An element name on a scalar variable is ignored, and the variable-wide status is
            // used instead.
            if (!string.IsNullOrEmpty(itemDescription.ArrayElementName) && !simObject.IsScalar)
            {
                solvedStatus = simObject.GetSolvedStatus(itemDescription.ArrayElementName);
            }
            else
            {
                solvedStatus = simObject.SolvedStatus;
            }

            // The enum value is compared, not its text, so only a real change of status sends a
            // data value.
            if (!VariantComparer.IsLastValueChanged(itemDescription, solvedStatus))
            {
                return null;
            }

            // The status is sent by the client's name for it (039 CommonConstants.SolvedStatusReason,
            // None for solved), which the client parses; this enum's name is any alias of its value.
            return VariantFactory.MakeVariantValue(solvedStatus switch
            {
                SolvedStatusReason.Solved => "None",
                SolvedStatusReason.NotSolved => "Stale",
                SolvedStatusReason.FixableFreeable => "UnderOrOverspecified",
                SolvedStatusReason.HitMinBound => "ReachedMinMaxBoundary",
                SolvedStatusReason.Orphan => "Orphan",
                _ => "Unsolved",
            });
        }
    }
}
