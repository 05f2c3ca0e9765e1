using System.Collections.Generic;
using SimCentral.Server.Repository;
using SimCentral.Server.Repository.Interfaces;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.SimulationBuilding.Interfaces;
using Ixvoto.Utilities.Resources;


namespace SimCentral.Server.ApplicationServices.UoWProcessor.UOWDataParsers
{
    /// <summary>
    /// Static class that contains all steps needed to parse descriptor data for a
    /// Model to <see cref="SetPortConnectorPositionsData" />
    /// in one single statement.
    /// </summary>
    public static class ParseChangeConnector
    {
        #region Methods and Functions

        /// <summary>
        /// Contains parse logic for unit of work message into <see cref="SetPortConnectorPositionsData"/>
        /// instance. This class will not load data into newly created instance, just prepare instance for
        /// add to simulation.
        /// </summary>
        /// <param name="parsed"></param>
        /// <param name="work"></param>
        /// <param name="strings"></param>
        /// <param name="doubles"></param>
        /// <returns></returns>
        public static bool TryParse(SetPortConnectorPositionsData parsed, UnitOfWorkMsg work, Dictionary<string, string> strings,
            Dictionary<string, double> doubles)
        {
            // The strings dictionary may be null, but the doubles dictionary may not, because the
            // method iterates over it below.
            if (doubles == null)
            {
                return false;
            }

            // The name key is expected to have at least three dot-separated parts, for example
            // "Sim.X.Conn": part 0 is the simulation and part 2 is the connection. A shorter key
            // throws IndexOutOfRangeException.
            var nameWordArr = work.NameKey.Split('.');
            parsed.SimulationName = nameWordArr[0];
            parsed.PortConnectionName = nameWordArr[2];
            parsed.GraphicalObjectName = work.DirtyItems[0].Name;
            parsed.PortConnectionObjectId = work.ObjectId;

            // The update is only accepted for the "ParentCanvas" graphical object and only when a
            // position or reference actually changed.
            if (string.IsNullOrEmpty(parsed.PortConnectionName) || !string.Equals("ParentCanvas", parsed.GraphicalObjectName,
                System.StringComparison.Ordinal) ||                
                !HasChangeInConnectorPosition(doubles, strings))
            {
                return false;
            }
            // Every double is copied without a filter. Add throws if Positions already contains a
            // key, so the parsed object must arrive empty.
            foreach (var position in doubles)
            {
                parsed.Positions.Add(position.Key, position.Value);
            }

            if (strings != null)
            {
                if (strings.TryGetValue("FromReference", out var fromReference))
                {
                    parsed.FromReference = fromReference;
                }

                if (strings.TryGetValue("ToReference", out var toReference))
                {
                    parsed.ToReference = toReference;
                }
            }

            return true;
        }

        private static bool HasChangeInConnectorPosition(IReadOnlyDictionary<string, double> doubles,
            IReadOnlyDictionary<string, string> strings)
        {
            // A change qualifies with both endpoints complete, with the first intermediate point,
            // or with either port length. A lone X without its Y does not count.
            if (doubles.ContainsKey("StartPointPositionX") && doubles.ContainsKey("StartPointPositionY")
                && doubles.ContainsKey("EndPointPositionX") && doubles.ContainsKey("EndPointPositionY")
                || doubles.ContainsKey("IntermediatePointPositionX0") && doubles.ContainsKey("IntermediatePointPositionY0")
                || doubles.ContainsKey("SourcePortLength") || doubles.ContainsKey("TargetPortLength")
                )
            {
                return true;
            }

            // If no geometry changed, a change to just the from or to reference still counts.
            return strings != null &&
                   (strings.ContainsKey("FromReference") || strings.ContainsKey("ToReference"));
        }
        #endregion Methods and Functions
    }
}
