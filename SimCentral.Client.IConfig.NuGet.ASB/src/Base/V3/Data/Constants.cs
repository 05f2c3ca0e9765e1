/*
 * Holds the base revision number, plus regular expressions for name paths and for nested handle
 * strings built from braces.
 */
namespace SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data
{
    /// <summary>
    /// Provides constant values relevant to the base data contracts.
    /// </summary>
    public static class Constants
    {
        public const int BaseRevision = 1;

        public const string NAMEPATH_PATTERN = @"(?<DelimittedSolution>(?<Solution>[0-9a-zA-Z]+):)*(?<DelimittedNamespace>(?<Namespace>[0-9a-zA-Z]+)!)*(?<DelimittedFacet>(?<Facet>[0-9a-zA-Z]+)\\)*(?<Entity>[0-9a-zA-Z]+.*)";

        /// <summary>
        /// Matches text such as {{TypeString}{Pump1}}, giving ValueDataType "TypeString" and Item
        /// "Pump1". Each pattern below wraps this one in a further brace level: the first adds
        /// SourceId digits, the second adds SolutionName.
        /// </summary>
        public const string ENTITYHANDLE_PATTERN = @"{{(?<ValueDataType>Type[^}]*)}{(?<Item>[^}]*)}}";

        public const string SOURCEHANDLE_PATTERN = @"{{{(?<ValueDataType>Type[^}]*)}{(?<Item>[^}]*)}}{(?<SourceId>[0-9]*)}}";

        public const string SOLUTIONHANDLE_PATTERN = @"{{{{(?<ValueDataType>Type[^}]*)}{(?<Item>[^}]*)}}{(?<SourceId>[0-9]*)}}{(?<SolutionName>[^}]*)}}";
    }
}
