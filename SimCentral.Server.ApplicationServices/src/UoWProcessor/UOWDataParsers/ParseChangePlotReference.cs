using System.Collections.Generic;
using System.Linq;
using SimCentral.Server.Repository;
using SimCentral.Server.Repository.Interfaces;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.SimulationBuilding.Interfaces;


namespace SimCentral.Server.ApplicationServices.UoWProcessor.UOWDataParsers
{
    /// <summary>
    /// Static class that contains all steps needed to parse descriptor data for a
    /// plot reference
    /// in one single statement.
    /// </summary>
    public static class ParseChangePlotReference
    {
        #region Fields & Constants

        /// <summary>
        /// "Zero or one" way to handle UOW messages of type "ChangePlotReference" - update only some
        /// attributes known to this method.  UOW Message is not probably ideal structure
        /// for communicating in this way, it would be nice at some point to refactor and implement e.g. the "protocol
        /// buffer" style messages.
        /// </summary>
        private static readonly IReadOnlyCollection<string> PlotReferenceGraphicalDoubleAttributes =
        new[]
        {
            "Margin",
            "Offset",
            "VerticalAlignment",
            "HorizontalAlignment"
        };

        #endregion Fields & Constants

        #region Methods and Functions

        /// <summary>
        /// Parses change plot reference information from UOW <see cref="UnitOfWorkMsg" />
        /// message.
        /// </summary>
        public static bool TryParse(ChangeGraphicalAttributeData parsed, Dictionary<string, string> strings)
        {
        // Succeeds only when the strings dictionary holds at least one key that passes the filter,
        // so the call returns true only when properties are copied.
        if (strings != null && PlotReferenceGraphicalDoubleAttributes.Any(strings.ContainsKey))
        {
            // These alignment values arrive as strings, despite the field name.
            BaseSimulationDataParser.FilterAndMergeDictionary(PlotReferenceGraphicalDoubleAttributes, strings, parsed.StringProperties);

            parsed.PropertyType = "Margin";
        return true;
        }

        return false;
        }

        #endregion Methods and Functions

    }

}
