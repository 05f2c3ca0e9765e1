using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Contracts;

namespace SimCentral.Server.FrontEnd.IBrowseImplementation
{
    /// <summary>
    /// Static class with extension implemenations for .FrameworkCommon objects.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Gets the first string value of the <see cref="FilterExpression"/>.
        /// </summary>
        /// <param name="criteria">The criteria</param>
        /// <returns>The first string value.</returns>
        public static string GetStringValue(this FilterExpression criteria)
        {
            // Reads only the first value; null filter data or an empty value list throws here.
            return criteria.FilterData.FilterValue.Value[0].GetString();
        }

        /// <summary>
        /// Gets the first Long value of the <see cref="FilterExpression"/> or the actual value if a string.
        /// </summary>
        /// <param name="criteria">The criteria</param>
        /// <returns>The long value of the object value if not null, otherwise -1.</returns>
        public static long GeLongValue(this FilterExpression criteria)
        {
            // Missing filter data returns -1 instead of throwing, unlike GetStringValue.
            if (criteria.FilterData is null)
            {
                return -1;
            }

            return criteria.FilterData.FilterValue.Value[0].GetLong();
        }
    }
}
