using System.Collections.Generic;

namespace Ixvoto.Utilities
{
    /// <summary>
    /// What the client knows of library items as nodes of its palettes and flowsheets.
    /// </summary>
    public static class NodeUtilities
    {
        /// <summary>
        /// The key of the unit of work that puts a library item of the given type (model, fluid type,
        /// curve type) in place of a model's own, as the server reads it.
        /// </summary>
        public static readonly IReadOnlyDictionary<string, string> LibraryItemTypeToServerActions = new Dictionary<string, string>
        {
            ["Model"] = "MergeModel",
            ["FluidType"] = "ChangeFluidType",
            ["CurveType"] = "ChangeCurveType",
        };
    }
}
