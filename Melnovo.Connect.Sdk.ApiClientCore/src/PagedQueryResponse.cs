using System.Collections.Generic;

namespace Melnovo.Connect.Sdk.ApiClientCore
{
    /// <summary>
    /// Pass NextToken back through Paging.NextToken to fetch the following page; null means this
    /// was the last page.
    /// </summary>
    public class PagedQueryResponse<T>
    {
        /// <summary>
        /// Gets or sets the next token used in pagination.
        /// </summary>
        /// <value>
        /// The next token.
        /// </value>
        public string NextToken { get; set; }

        /// <summary>
        /// Gets or sets the items.
        /// </summary>
        /// <value>
        /// The items.
        /// </value>
        public IEnumerable<T> Items { get; set; }
    }
}
