/*
 * Holds process-wide static counters and a flag, plus an integer parse helper that does not depend
 * on the current culture.
 */
using System;
using System.Globalization;
using Ixvoto.RuleEngine;
using Ixvoto.Utilities.Logging;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.SimulationBuilding.Engineering;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.HistorianProvider.Interfaces;

namespace NewCode
{
    [Serializable]
    public static class Common
    {
        /// <summary>
        /// Static, so each counter is shared by every caller in the process.
        /// </summary>
        public static int GArraySupportCount { get; set; }
        public static int GParameterCount { get; set; }
        public static int GVariableCount { get; set; }
        public static int GConnectorCount { get; set; }
        public static int GPortCount { get; set; }
        public static int GSubmodelCount { get; set; }
        public static int GModelCount { get; set; }

        /// <summary>
        /// Invariant culture with NumberStyles.Integer accepts " +12 " but not "1,000"; on failure
        /// res is set to 0.
        /// </summary>
        public static bool IsInteger(string s, ref int res)
        {
            return int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out res);
        }

        /// <summary>
        /// Defaults to true until something assigns it.
        /// </summary>
        public static bool FlagCountInstances { get; set; } = true;
    }
}
