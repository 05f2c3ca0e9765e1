/*
 * One displayable fluid setting: its section, control kind, variable name, label, indent, tooltip,
 * value as number or text, list selections, visibility and error text. Unit data pairs UomClass
 * and UomList with the chosen UomUnit, a base unit and a fixed unit.
 */
using System.Collections.Generic;
using Ixvoto.Utilities;

namespace SimCentral.Client.DataServices.Interfaces
{
    public interface IFluidDisplayItem : ISimObject
    {
        string Section { get; set; }
        int ControlInt { get; set; }
        /// <summary>
        /// Control has no setter here, so only ControlInt can be assigned through this interface.
        /// </summary>
        FluidDefinition.ControlType Control { get; }
        string VarName { get; set; }
        string Bank { get; set; }
        string Label { get; set; }
        bool Indent { get; set; }
        string Tooltip { get; set; }
        string UomClass { get; set; }
        IReadOnlyList<string> UomList { get; set; }
        string UomUnit { get; set; }
        string BaseUnit { get; }
        string FixedUom { get; set; }
        double uowNumericValue { get; set; }
        bool uowNoValue { get; set; }
        double uowForceValue { get; set; }
        List<string> ComboOptions { get; }
        /// <summary>
        /// Nullable, so an item may carry no number at all.
        /// </summary>
        double? NumericValue { get; set; }
        string TextValue { get; set; }
        List<string> AvailableList { get; set; }
        List<string> SelectedList { get; set; }
        FluidDefinition.VisibilityType Visibility { get; }
        string ErrorText { get; set; }
        void LoadUomList();
    }
}
