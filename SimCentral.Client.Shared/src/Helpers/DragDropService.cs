using System;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.Shared.Helpers
{
    /// <summary>
    /// Reads what a drag of a simulation item carries as text: the item's full name, its kind
    /// ("scalar" for a single value) and a variable's units as shown (a parameter's value, a plot's
    /// name), separated by '|' ("Sim::S1.Feed.T|scalar|C"); the last part may hold the separator.
    /// </summary>
    public static class DragDropService
    {
        public const char Separator = '|';

        /// <summary>
        /// The parts of a drag's text, or null when it is not the text of an item.
        /// </summary>
        public static (string owningModelInfo, string type, string value)? ParseInfo(string dragItemInfo)
        {
            var parts = dragItemInfo?.Split(new[] { Separator }, 3);
            if (parts == null || parts.Length != 3 || parts[0].Length == 0)
            {
                return null;
            }

            return (parts[0], parts[1], parts[2]);
        }

        /// <summary>
        /// Whether the item (named by its full name, or by a drag's text) lies inside the flowsheet.
        /// </summary>
        public static bool CanBeAccessFromFlowsheet(this string itemInfo, ISimObject flowsheet)
        {
            var fullName = itemInfo?.Split(Separator)[0];
            return !string.IsNullOrEmpty(fullName) && flowsheet != null && new PrimaryKey(fullName).IsParent(flowsheet.PrimaryKeyInfo);
        }
            /// <summary>The kind a dragged scalar (one value) is given.</summary>
        public const string ScalarKind = "scalar";

        /// <summary>The kind a dragged array variable is given.</summary>
        public const string VectorKind = "vector";

        /// <summary>The kind a dragged parameter is given.</summary>
        public const string ParameterKind = "parameter";

        /// <summary>The kind a dragged plot is given (the third part is then the plot's name).</summary>
        public const string PlotKind = "plot";

        /// <summary>
        /// The text a dragged variable carries: its key, scalar or vector, and its shown units, as an
        /// element's (the canvas's drop takes them as the reference's unit; the row's value is not carried).
        /// </summary>
        public static string GetVariableDragContent(IVariable variable, string originalPrimaryKey, string value)
        {
            return Join(originalPrimaryKey, variable.IsScalar ? ScalarKind : VectorKind, variable.GuiDisplayUnits);
        }

        /// <summary>
        /// The text a dragged elevated reference carries: its key, scalar, and its referenced variable's shown
        /// units (the canvas's drop takes them as the reference's unit; the row's value is not carried).
        /// </summary>
        public static string GetElevatedReferenceDragContent(IElevatedReference reference, string originalPrimaryKey, string value)
        {
            return Join(originalPrimaryKey, ScalarKind, reference.ReferenceObject.ServerObjectDisplayUnits);
        }

        /// <summary>The text a dragged element of an array variable or parameter carries: "key[element]", scalar, its units.</summary>
        public static string GetArrayElementDragContent(ISimObject owner, string elementName, string units)
        {
            return Join($"{owner.PrimaryKey}[{elementName}]", ScalarKind, units);
        }

        /// <summary>The text a dragged parameter carries: its key, parameter, its value.</summary>
        public static string GetParameterDragContent(IParameter parameter)
        {
            return Join(parameter.PrimaryKey, ParameterKind, Convert.ToString(parameter.Value, System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>The text a dragged plot carries: its key, plot, its name.</summary>
        public static string GetPlotDragContent(IPlot plot)
        {
            return Join(plot.PrimaryKey, PlotKind, plot.Name);
        }

        /// <summary>A dragged plot's key and name, or null when the text is not a plot's.</summary>
        public static (string plotKey, string plotName)? ParsePlotInfo(string dragItemInfo)
        {
            var info = ParseInfo(dragItemInfo);
            return info != null && info.Value.type == PlotKind ? (info.Value.owningModelInfo, info.Value.value) : ((string, string)?)null;
        }

        /// <summary>A dragged variable's key, kind and value, or null for a parameter, a plot or other text.</summary>
        public static (string, string, string)? ParseVariableInfoExceptParameter(string dragItemInfo)
        {
            var info = ParseInfo(dragItemInfo);
            return info == null || info.Value.type == ParameterKind || info.Value.type == PlotKind ? ((string, string, string)?)null : info;
        }

        /// <summary>Whether the key names an object of the entity's simulation.</summary>
        public static bool AreInSameSimulation(string key, ISimObject entity)
        {
            return !string.IsNullOrEmpty(key) && entity != null &&
                   string.Equals(new PrimaryKey(key).FirstName, entity.SimName, StringComparison.OrdinalIgnoreCase);
        }

        private static string Join(string key, string kind, string value) => $"{key}{Separator}{kind}{Separator}{value}";
    }
}
