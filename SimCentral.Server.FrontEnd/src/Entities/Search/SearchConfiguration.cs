using System;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.ApplicationServices.UoWProcessor;
using SimCentral.Server.SimulationBuilding.Search;

namespace SimCentral.Server.FrontEnd.Entities.Search
{
    /// <summary>
    /// Search Configuration 
    /// </summary>
    public class SearchConfiguration : ItemMsgBasedSimulationData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SearchConfiguration"/> class.
        /// </summary>
        /// <param name="msg">The message.</param>
        public SearchConfiguration(ItemMsg msg)
            : base(msg)
        {
        }

        /// <summary>
        /// Gets the name match.
        /// </summary>
        public string NameMatch => GetString("NameMatch");

        /// <summary>
        /// Gets the type match.
        /// </summary>
        public string TypeMatch => GetString("TypeMatch");

        /// <summary>
        /// Gets the model match.
        /// </summary>
        public string ModelMatch => GetString("ModelMatch");

        /// <summary>
        /// Gets the model type match.
        /// </summary>
        public string ModelTypeMatch => GetString("ModelTypeMatch");

        /// <summary>
        /// Gets the spec match.
        /// </summary>
        public SpecMatch? SpecMatch
        {
            get
            {
                // The raw text is parsed on each read, so the property always reflects the current
                // message content.
                string matching = GetString("SpecMatch");

                SpecMatch output;
                
                // A missing, empty or unrecognised value gives null rather than a default member,
                // so callers can tell "no spec filter" apart from a real choice.
                if (string.IsNullOrEmpty(matching) || !Enum.TryParse(matching, out output))
                    return null;

                return output;
            }
        }
    }
}
