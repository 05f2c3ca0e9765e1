using System;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts
{
    /// <summary>
    /// Definition of all static constants used in the application
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Revision of the base contract.
        /// </summary>
        public const int BaseRevision = 1;

        /// <summary>
        /// Regex pattern for parsing a NamePath of a Solution.
        /// </summary>
        public const string NAMEPATH_PATTERN = @"(?<DelimittedSolution>(?<Solution>[0-9a-zA-Z]+):)*(?<DelimittedNamespace>(?<Namespace>[0-9a-zA-Z]+)!)*(?<DelimittedFacet>(?<Facet>[0-9a-zA-Z]+)\\)*(?<Entity>[0-9a-zA-Z]+.*)";

        /// <summary>
        /// Regex pattern for parsing a EntityHandle.
        /// </summary>
        public const string ENTITYHANDLE_PATTERN = @"{{(?<ValueDataType>Type[^}]*)}{(?<Item>[^}]*)}}";

        /// <summary>
        /// Regex pattern for parsing a SourceHandle.
        /// </summary>
        public const string SOURCEHANDLE_PATTERN = @"{{{(?<ValueDataType>Type[^}]*)}{(?<Item>[^}]*)}}{(?<SourceId>[0-9]*)}}";

        /// <summary>
        /// Regex pattern for parsing a SolutionHandle.
        /// </summary>
        public const string SOLUTIONHANDLE_PATTERN = @"{{{{(?<ValueDataType>Type[^}]*)}{(?<Item>[^}]*)}}{(?<SourceId>[0-9]*)}}{(?<SolutionName>[^}]*)}}";
    }
}
