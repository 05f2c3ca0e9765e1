namespace SimCentral.Client.DataServices.Filters
{
    /// <summary>
    /// Filter Element is tree like data structure for each Filter type and data to be display.
    /// </summary>
    public class FilterElement
    {
        public string Name { get; set; }
        public string PrimaryKey { get; set; }
        public bool? IsApplied { get; set; }
        /// <summary>
        /// Maps Name to a scope. An unknown or null-free unmatched name gives None, and so does
        /// "*".
        /// </summary>
        public Filter.FilterScope Scope
        {
            get
            {
                Filter.FilterScope parsedValue = Filter.FilterScope.None;
                // TryGetValue sets default(FilterScope) on a miss, which is All (0), not None,
                // so a null or unmatched name falls back to None here.
                if (this.Name == null || !filterScopes.TryGetValue(this.Name, out parsedValue))
                {
                    parsedValue = Filter.FilterScope.None;
                }
                return parsedValue;
            }
        }

        /// <summary>
        /// Key value pair for scope of filter elements
        /// </summary>
        private static readonly System.Collections.Generic.IDictionary<string, Filter.FilterScope> filterScopes = new System.Collections.Generic.Dictionary<string, Filter.FilterScope>
        {
            { "Models", Filter.FilterScope.Model },
            { "Connections", Filter.FilterScope.Connection },
            { "Parameters", Filter.FilterScope.Parameter },
            { "Variables", Filter.FilterScope.Variable },
            { "Equations", Filter.FilterScope.Equation },
            { "Trends", Filter.FilterScope.Trend},
            { "All", Filter.FilterScope.All },
            { "*", Filter.FilterScope.None }
        };
    }
}
