/*
 * Picks a badge color for a parameter state from its range check, whether the user set it, whether
 * its owner requires a change, and whether it sits at its default. The public entry point stores
 * the range result on the state first. User-set values then get Blue or Yellow. Other values get
 * Red, Green, Yellow or Blue in that priority order.
 */
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Parameters
{
    public class BadgeColorManager
    {
        private readonly IParameterState state;

        public BadgeColorManager(IParameterState state)
        {
            this.state = state;
        }

        public void UpdateBadgeColorOfStateObject()
        {
            UpdateBadgeColorForSpecified();
        }

        void UpdateBadgeColorForSpecified()
        {
            // The range result is written to the state before any branch, so each later check
            // reads this stored value.
            state.IsUserSpecifiedValueInRange = state.IsValueInRange();

            if (state.IsSetByUser)
            {
                state.BadgeColor = state.IsUserSpecifiedValueInRange ? BadgeColors.Blue : BadgeColors.Yellow;
                return;
            }

            UpdateBadgeColorForDefault();
        }

        void UpdateBadgeColorForDefault()
        {
            // For values the user did not set, a required change on the owner wins over every
            // other case, even an in-range default.
            if (state.Owner.IsChangeRequired)
            {
                state.BadgeColor = BadgeColors.Red;
                return;
            }

            if (state.IsUserSpecifiedValueInRange && state.IsInstanceValueAtDefault())
            {
                state.BadgeColor = BadgeColors.Green;
                return;
            }

            if (!state.IsUserSpecifiedValueInRange)
            {
                state.BadgeColor = BadgeColors.Yellow;
                return;
            }

            state.BadgeColor = BadgeColors.Blue;
        }
    }
}
