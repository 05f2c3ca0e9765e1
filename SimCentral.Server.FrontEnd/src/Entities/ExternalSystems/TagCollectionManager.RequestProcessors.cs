/*
 * Supplies the table that binds request names to the tag collection handlers, overriding the
 * RequestProcessors member inherited from SimulationBasedDirectAccessManagerDeprecated. Each entry
 * pairs a request name string with a function that takes a Request and an ISimulation and returns
 * a Response. Some handlers serve more than one name: "ReadTags" and "PreviewTags" both run
 * ReadTags, and "GetTagMappings" and "GetTagMappingsValues" both run GetTagMappings.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Net.NetworkInformation;
using Ixvoto.Utilities.Utilities;
using Newtonsoft.Json;
using SimCentral.Server.FrontEnd.DirectAccessImplementation;
using SimCentral.Server.FrontEnd.DirectAccessImplementation.ScriptingManagers;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Utilities;
using SimCentral.Server.SimulationBuilding.Factory;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.FrontEnd.Entities.ExternalSystems
{
    public partial class TagCollectionManager : SimulationBasedDirectAccessManagerDeprecated
    {
        #region Public methods

        #endregion

        #region DirectAccessManager overrides

        /// <summary>
        /// The table is built once per instance when the object is constructed, and it is exposed
        /// only as a read-only dictionary. Every handler named here must be static, because a
        /// property initializer cannot refer to instance members. Keys use the default ordinal
        /// comparer, so they are case-sensitive: "readtags" finds nothing. A duplicate key in this
        /// initializer makes Add throw ArgumentException, which fails construction. A new request
        /// therefore needs a unique name and a static handler with the matching signature.
        /// </summary>
        protected override IReadOnlyDictionary<string, Func<Request, ISimulation, Response>> RequestProcessors { get; } =
            new Dictionary<string, Func<Request, ISimulation, Response>>
            {
                {"ReadTags", ReadTags},
                {"PreviewTags", ReadTags},
                {"SetTags", SetTags},

                {"CheckTags", CheckTags},
                {"CheckAllTagsCollections", CheckAllTagsCollections},

                {"GetTags", GetTags},

                {"ScreenTags", ScreenTags},
                {"WriteTags", WriteTags},
                {"DeleteHistory", DeleteHistory},


                //Tag Collection
                {"SetTagQuality", SetTagQuality},
                {"SetTagValue", SetTagValue},
                {"SetStartDateTime", SetStartDateTime},
                {"SearchTags", SearchTags},

                {"GetTagCollections", GetTagCollections},
                {"CreateTagMapping", CreateTagMapping},
                {"GetTagMappings", GetTagMappings},
                {"GetTagMappingsValues", GetTagMappings},
                {"UpdateVariableByPrimaryKey", UpdateVariableByPrimaryKey},
                {"CreateTagCollection", CreateTagCollection},
                {"UpdateLastGoodValues", UpdateLastGoodValues},
                {"SetTimeSpan", SetTimeSpan},
                {"GetLastGoodValue", GetLastGoodValue},
                {"SetLastGoodValue", SetLastGoodValue},
                {"GetScreenedValue", GetScreenedValue},
                {"SetScreenedValue", SetScreenedValue},
                {"GetBadQualityOptions", GetBadQualityOptions},
                {"SetBadQualityOptions", SetBadQualityOptions},
                {"UpdateTagCollection", UpdateTagCollection},
                {"GetTagCollection", GetTagCollection},
                {"GetTagQuality", GetTagQuality},
                {"GetTagValue", GetTagValue},
                {"DeleteTagCollection", DeleteTagCollection},
                {"SetInsertCurrentDateTime", SetInsertCurrentDateTime},
                {"UpdateModelVariableValue", UpdateModelVariableValue},
                {"GetStartDateTime", GetStartDateTime},
                {"GetTimeSpan", GetTimeSpan},
                {"GetAFRoot",GetAFRoot },
                {"SetAFRoot",SetAFRoot }
            };

        #endregion

        #region SimulationBasedDirectAccessManager overrides

        #endregion

        #region Object construction

        #endregion

        #region Request processors

        #endregion
    }
}
