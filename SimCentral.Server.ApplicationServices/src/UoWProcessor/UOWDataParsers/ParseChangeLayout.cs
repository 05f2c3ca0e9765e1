using System.Collections.Generic;
using SimCentral.Server.Repository;
using SimCentral.Server.Repository.Interfaces;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.SimulationBuilding.Interfaces;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Resources;

namespace SimCentral.Server.ApplicationServices.UoWProcessor.UOWDataParsers
{
    /// <summary>
    /// Turns position and size doubles into a PositionSize layout change.
    /// </summary>
    public static class ParseChangeLayout
    {
        #region Methods and Functions

        public static bool TryParse(ChangeGraphicalAttributeData changeGraphicalAttributeData,
            Dictionary<string, string> strings, Dictionary<string, double> doubles)
        {
            // Only the listed geometry keys are merged, in both their bare form and their
            // "GD:ParentCanvas:" form.
            BaseSimulationDataParser.FilterAndMergeDictionary(ChangeGraphicalDoubleAttributes,
                doubles, changeGraphicalAttributeData.DoubleProperties);

            // The count includes any double properties already present on the target, not only the
            // ones just merged.
            if (changeGraphicalAttributeData.DoubleProperties.Count > 0)
            {
                // Copy string attributes from message only if there are some double attributes.  This is to avoid
                //   scenario where TextProperty is sent, which would cause unintended layout change.

                if (!CollectionUtilities.IsNullOrEmpty(strings))
                {
                    // All strings are copied unfiltered, but only once geometry is present.
                    BaseSimulationDataParser.FilterAndMergeDictionary(null, strings, changeGraphicalAttributeData.StringProperties);
                }

                changeGraphicalAttributeData.PropertyType = "PositionSize";

                return true;
            }

            return false;
        }

        #endregion Methods and Functions

        #region Properties

        /// <summary> 
        /// Zero or one way to handle UOW message.  UOW messages are not probably ideal for working with them
             /// directly in C# - it would be probably nice to design some "protocol buffer" and use it to
             /// communicate with the server, but it is in the scope of this work item to refactor. 
        /// </summary>
        private static readonly IReadOnlyCollection<string> ChangeGraphicalDoubleAttributes = new List<string>
        {
            "X",
            "Y",
            "Z",
            "Rotation",
            "Height",
            "Width",
            "GD:ParentCanvas:X",
            "GD:ParentCanvas:Y",
            "GD:ParentCanvas:Z",
            "GD:ParentCanvas:Rotation",
            "GD:ParentCanvas:Height",
            "GD:ParentCanvas:Width"
        };
                
        #endregion Properties
    }  
}
