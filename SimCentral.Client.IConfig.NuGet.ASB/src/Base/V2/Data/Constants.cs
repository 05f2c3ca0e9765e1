/*
 * Holds the base revision number and the name-path regular expression.
 */
namespace SimCentral.Client.IConfig.NuGet.ASB.Base.V2.Data
{
    public static class Constants
    {
        public const int BaseRevision = 1;

        /// <summary>
        /// The Solution, Namespace and Facet prefixes may each repeat or be absent. For
        /// Plant:Area!Props\Pump1.Speed the groups are Solution "Plant", Namespace "Area", Facet
        /// "Props" and Entity "Pump1.Speed".
        /// </summary>
        public const string NAMEPATH_PATTERN = @"(?<DelimittedSolution>(?<Solution>[0-9a-zA-Z]+):)*(?<DelimittedNamespace>(?<Namespace>[0-9a-zA-Z]+)!)*(?<DelimittedFacet>(?<Facet>[0-9a-zA-Z]+)\\)*(?<Entity>[0-9a-zA-Z]+.*)";
    }
}
