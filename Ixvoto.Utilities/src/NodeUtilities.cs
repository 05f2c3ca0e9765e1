using System;
using System.Collections.Generic;

namespace Ixvoto.Utilities
{
    /// <summary>
    /// What the client needs to put library items on the canvas.
    /// </summary>
    public static class NodeUtilities
    {
        /// <summary>
        /// For each library item type that can replace the type of a model on the canvas, the key
        /// of the model's item message that asks the server for the change (its value is the full
        /// name of the new type).
        /// </summary>
        public static readonly IReadOnlyDictionary<string, string> LibraryItemTypeToServerActions = new Dictionary<string, string>
        {
            { "Model", "MergeModel" },
            { "FluidType", "ChangeFluidType" },
            { "CurveType", "ChangeCurveType" },
        };

        /// <summary>
        /// The size (width, height) an item of the given size takes when it is scaled, keeping its
        /// proportions, to fit a box of the given largest size.
        /// </summary>
        public static Tuple<double, double> CalculateActualSize(double width, double height, double maxWidth, double maxHeight)
        {
            var scale = Math.Min(maxWidth / width, maxHeight / height);
            return Tuple.Create(width * scale, height * scale);
        }
    }
}
