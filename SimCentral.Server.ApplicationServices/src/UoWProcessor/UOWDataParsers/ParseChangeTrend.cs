/*
 * Routes a trend dirty item by its ItemType to the axis or time-series parser. Both fill the same
 * parsed object. Once the simulation and trend instance names are set, it returns
 * ChangeTrendGraphicalAttribute with parsed as the result, whether or not anything was copied;
 * otherwise it returns Unknown and null.
 */
using SimCentral.Server.Repository;
using SimCentral.Server.Repository.Interfaces;
using Ixvoto.Utilities;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.ApplicationServices.UoWProcessor.UOWDataParsers;
using
SimCentral.Server.ApplicationServices.UoWProcessor;

namespace SimCentral.Server.ApplicationServices.UoWProcessor.UOWDataParsers
{
    /// <summary>
    /// Static class that contains all steps needed to parse descriptor and layout data for a
    /// flowsheet Trend to <see cref="ChangeTrendGraphicalAttributeData" />
    /// in one single statement.
    /// </summary>
    public static class ParseChangeTrend
    {
        #region Methods and Functions

        public static UpdateUoWProcessor.MessageType TryParse(UnitOfWorkMsg work, ChangeTrendGraphicalAttributeData parsed, out IBaseSimulationData result)
        {
            var returnMessageType = UpdateUoWProcessor.MessageType.Unknown;

           // Assigned before the check so the out parameter is set on every path.
           result = null;

            if (!CollectionUtilities.IsNullOrEmpty(parsed.SimulationName) && !CollectionUtilities.IsNullOrEmpty(parsed.TrendInstanceName))
            {
                var doubles = work.DirtyItems[0].Doubles;
                var bools = work.DirtyItems[0].Bools;
                var strings = work.DirtyItems[0].Strings;

                // An exact string match. Any other item type falls through unparsed but still
                // succeeds below.
                switch (work.DirtyItems[0].ItemType)
                {
                    case "TrendAxis":
                        ParseTrendAxis.Parse(work, strings, parsed, bools, doubles);
                        break;
                    case "TrendTimeSeries":
                        ParseChangeTrendTimeSeries.Parse(work, strings, parsed, bools, doubles);
                        break;
                }

                // Success here depends only on the two names, not on the parsers having copied
                // anything.
                result = parsed;
                returnMessageType = UpdateUoWProcessor.MessageType.ChangeTrendGraphicalAttribute;
            }

            return returnMessageType;
        }

        #endregion Methods and Functions
    }
}
