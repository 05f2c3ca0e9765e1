using System.Collections.Generic;
using SimCentral.Server.Repository;
using SimCentral.Server.Repository.Interfaces;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.SimulationBuilding.Interfaces;
using Ixvoto.Utilities.Resources;
using Ixvoto.Utilities;

namespace SimCentral.Server.ApplicationServices.UoWProcessor.UOWDataParsers
{
    /// <summary>
    /// Static class that contains all steps needed to parse descriptor and layout data for a
    /// Shape to <see cref="ChangeShapeGraphicalAttributeData" />
    /// in one single statement.
    /// </summary>
    public static class ParseChangeShape
    {
        #region Declarations
        /// <summary>
        /// Geometry keys that mark a PositionSize shape change.
        /// </summary>
        private static readonly IReadOnlyCollection<string> ChangeShapeAttributes =
            new[]
            {
                "X",
                "Y",
                "Z",
                "Rotation",
                "Height",
                "Width"
            };

        #endregion Declarations

        #region Methods and Functions

        /// <summary>
        /// Parses change shape graphical attribute information from EDIS <strongref="UnitOfWorkMsg" />
        /// and populates <see cref="ChangeShapeGraphicalAttributeData" />.
        /// </summary>
        /// <param name="parsed">Parsed message, if successful</param>
        /// <param name="doubles">
        /// A dictionary of the Double attributes. Retrieved from work.DirtyItems[0].Doubles.
        /// </param>
        /// <param name="strings">
        /// A dictionary of the String attributes. Retrieved from work.DirtyItems[0].Strings.
        /// </param>
        /// <returns>
        /// True if message was parsed, false otherwise.
        /// </returns>
        private static bool ParseChangeShapeGraphicalAttributeMessageForDoubles(
            ChangeShapeGraphicalAttributeData parsed, Dictionary<string, double> doubles, Dictionary<string, string> strings)
        {
            // The null check is needed because doubles may be absent when only style strings are
            // sent.
            if (!CollectionUtilities.IsNullOrEmpty(doubles))
            {
                BaseSimulationDataParser.FilterAndMergeDictionary(ChangeShapeAttributes, doubles, parsed.DoubleProperties);
            }

            if (parsed.DoubleProperties.Count > 0)
            {
                // Copy string attributes from message only if there are some double attributes.  This is to avoid
                //   scenario where TextProperty is sent, which would cause unintended layout change.

                if (!CollectionUtilities.IsNullOrEmpty(strings))
                {
                    BaseSimulationDataParser.FilterAndMergeDictionary(null, strings, parsed.StringProperties);
                }

                parsed.PropertyType = "PositionSize";

                return true;
            }

            return false;
        }

        /// <summary>
        /// The method tries geometry first, then falls back to a style, colour or label change. It
        /// returns Unknown when neither applies.
        /// </summary>
        public static UpdateUoWProcessor.MessageType TryParse(
            UnitOfWorkMsg work, ChangeShapeGraphicalAttributeData parsed, out IBaseSimulationData result)
        {
            if (!CollectionUtilities.IsNullOrEmpty(parsed.SimulationName)
                && !CollectionUtilities.IsNullOrEmpty(parsed.ShapeInstanceName))
            {
                var doubles = work.DirtyItems[0].Doubles;
                var strings = work.DirtyItems[0].Strings;

                if (ParseChangeShapeGraphicalAttributeMessageForDoubles(parsed, doubles, strings))
                {
                    result = parsed;
                    return UpdateUoWProcessor.MessageType.ChangeShapeGraphicalAttribute;
                }

                // Reaching this point means no geometry keys were present, so everything in the
                // message is copied as style.
                if (!CollectionUtilities.IsNullOrEmpty(strings))
                {
                    BaseSimulationDataParser.FilterAndMergeDictionary(null, strings, parsed.StringProperties);
                }

                if (!CollectionUtilities.IsNullOrEmpty(doubles))
                {
                    // All doubles are merged here, but only the string count decides success. A
                    // message with doubles alone still yields Unknown.
                    BaseSimulationDataParser.FilterAndMergeDictionary(null, doubles, parsed.DoubleProperties);
                }

                if (parsed.StringProperties.Count > 0)
                {
                    parsed.PropertyType = "StyleColorLabel";
                    result = parsed;
                    return UpdateUoWProcessor.MessageType.ChangeShapeGraphicalAttribute;
                }
            }

            result = null;
            return UpdateUoWProcessor.MessageType.Unknown;
        }
        #endregion Methods and Functions
    }
}
