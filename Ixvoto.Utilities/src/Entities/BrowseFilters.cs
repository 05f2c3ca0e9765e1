/*
 * Names the browse filters, with one value reachable under two names.
 */
namespace Ixvoto.Utilities.Entities
{
    public static class BrowseFilters
    {
        public enum Filter
        {
            SpecifiedOverridden,
            OverriddenSpecified = SpecifiedOverridden,
            Favorite,
        }
    }
}
