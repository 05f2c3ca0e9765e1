/*
 * Supplies a stateless IItemTypeNamingRule for case study items, returning fixed values for
 * emptiness, duplication and friendly name.
 */
#region using directives

using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Engineering;

#endregion using directives

namespace SimCentral.Server.SimulationBuilding
{
    internal class CaseStudyNamingRule : IItemTypeNamingRule
    {
        #region Public Properties

        /// <summary>
        /// Constant false, as is CanBeDuplicated just below.
        /// </summary>
        public bool CanBeEmpty => false;

        public bool CanBeDuplicated => false;

        public string FriendlyName => "case study";

        #endregion Public Properties
    }
}
