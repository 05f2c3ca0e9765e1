/*
 * Request data for converting models, carrying the models to convert by id and name, the results
 * as converted and skipped entries, the action as a MessageType from UpdateUoWProcessor, and a
 * model type name.
 */
using System.Collections.Generic;
using static SimCentral.Server.ApplicationServices.UoWProcessor.UpdateUoWProcessor;

namespace SimCentral.Server.ApplicationServices.UoWProcessor
{
    public class ModelConversionData : BaseSimulationData
    {
        /// <summary>
        /// The id lists can be replaced through their setters, while the name lists below are fixed
        /// and can only be filled in place.
        /// </summary>
        public IList<long> ModelIds { get; set; } = new List<long>();
        public IList<long> ConvertedModelIds { get; set; } = new List<long>();
        public MessageType Action { get; set; }
        public IList<string> ModelNames { get { return modelNames; } }
        public IList<string> SkippedModelNames { get { return skippedModelNames; } }
        public IList<string> ConvertedModelNames { get { return convertedModelNames; } }
        public string UsingModelTypeName { get; set; }

        private readonly IList<string> modelNames = new List<string>();
        private readonly IList<string> skippedModelNames = new List<string>();
        private readonly IList<string> convertedModelNames = new List<string>();
    }
}
