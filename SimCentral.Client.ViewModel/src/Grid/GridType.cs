/*
 * Identifies the kind of data grid. Every value is explicit, so the numbers stay fixed if members
 * are reordered.
 */
using SimCentral.Client.ViewModel.ModelEditor;
using System.Collections.Generic;

namespace SimCentral.Client.ViewModel.Grid
{
    /// <summary>
    /// List of the data grid type.
    /// </summary>
    public enum GridType
    {
        PSRK = 0,
        NRTL = 1,
        Henry = 2,
        UNIQUAC = 3,
        Wilson = 4,
        SRK = 5,
        PR = 6,
        SRKM = 7,
        PRM = 8,
        eNRTL = 9,
        PureComponentData = 10,
        /// <summary>
        /// PureComponent is an alias that shares the value 10 with PureComponentData, so the two
        /// compare equal and a stored 10 cannot show which name was used.
        /// </summary>
        PureComponent = PureComponentData,
        Table = 11,
        SRK_Alpha = 12,
        SRKM_Alpha = 13,
        PR_Alpha = 14,
        PRM_Alpha = 15,
        PSRK_Alpha = 16,
        HOCV = 17,
        SRKH = 18,
        VLQMR = 19,
        VISCQMR = 20
    }
}
