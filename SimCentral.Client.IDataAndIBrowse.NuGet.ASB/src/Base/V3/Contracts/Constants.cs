/*
 * Holds a revision number and regular expressions that split name paths and nested handle strings
 * into named groups.
 */
namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts {
    
    
    public static class Constants {
        
        public const int BaseRevision = 1;
        
        /// <summary>
        /// The prefixes ending in ':', '!' and '\' are optional and may repeat; for "S:N!F\Tag" the
        /// groups Solution, Namespace, Facet and Entity get S, N, F and Tag.
        /// </summary>
        public const string NAMEPATH_PATTERN = @"(?<DelimittedSolution>(?<Solution>[0-9a-zA-Z]+):)*(?<DelimittedNamespace>(?<Namespace>[0-9a-zA-Z" +
            @"]+)!)*(?<DelimittedFacet>(?<Facet>[0-9a-zA-Z]+)\\)*(?<Entity>[0-9a-zA-Z]+.*)";
        
        public const string ENTITYHANDLE_PATTERN = @"{{(?<ValueDataType>Type[^}]*)}{(?<Item>[^}]*)}}";
        
        public const string SOURCEHANDLE_PATTERN = @"{{{(?<ValueDataType>Type[^}]*)}{(?<Item>[^}]*)}}{(?<SourceId>[0-9]*)}}";
        
        public const string SOLUTIONHANDLE_PATTERN = @"{{{{(?<ValueDataType>Type[^}]*)}{(?<Item>[^}]*)}}{(?<SourceId>[0-9]*)}}{(?<SolutionName>[^}" +
            @"]*)}}";
    }
}
