using System;
using System.Windows.Media;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.SimEditor.Helpers
{
    /// <summary>
    /// The ribbon's style options (the user preferences' Ribbon* values and colour-picker switches) for the canvas
    /// selection: read from the selected model, connector or variable reference (the style strings the server
    /// keeps on its graphical object, under the keys the style plug-ins send), or reset.
    /// </summary>
    public static class StyleManagerHelper
    {
        /// <summary>
        /// Outline and text colours apply to selected items only; the fill picker stays on, since with nothing
        /// selected it fills the canvas background (<c>StyleManager.FillColor</c>).
        /// </summary>
        public static void EnableOrDisableFillOptions(IUserPreferences preferences, int selectedItemsCount)
        {
            preferences.IsFillColorPickerEnabled = true;
            preferences.IsOutlineColorPickerEnabled = selectedItemsCount > 0;
            preferences.IsTextColorPickerEnabled = selectedItemsCount > 0;
        }

        /// <summary>The ribbon's style values back to their starting values (no colour, solid, no font).</summary>
        public static void ResetRibbonColorAndStyles(IUserPreferences preferences)
        {
            preferences.RibbonFillColor = null;
            preferences.RibbonBorderColor = null;
            preferences.RibbonBorderStyle = (int)CommonConstants.BorderStyle.Solid;
            preferences.RibbonBorderThickness = null;
            preferences.RibbonFontType = null;
            preferences.RibbonFontSize = null;
            preferences.RibbonFontColor = null;
            preferences.IsBoldChecked = false;
            preferences.IsItalicChecked = false;
            preferences.IsUnderlineChecked = false;
        }

        /// <summary>A model's fill, border and font (none for a selected item without a graphical object).</summary>
        public static void SetModelUserPreferences(IUserPreferences preferences, IGraphicalObject graphicalObject)
        {
            if (graphicalObject == null)
            {
                return;
            }

            preferences.RibbonFillColor = string.IsNullOrEmpty(graphicalObject.ModelFillColor)
                ? (Color?)null
                : (Color)ColorConverter.ConvertFromString(graphicalObject.ModelFillColor);
            SetBorder(preferences, graphicalObject.ModelBorderColor, graphicalObject.ModelBorderlineStyle, graphicalObject.ModelBorderSize);
            SetFont(preferences, graphicalObject);
        }

        /// <summary>A connector's line (the ribbon's border options) and its label's font.</summary>
        public static void SetConnectorUserPreferences(IUserPreferences preferences, IConnectorGraphicalObject connector)
        {
            SetBorder(preferences,
                connector.GetSValue(CommonConstants.ConnectorProperty.ConnectorColor.ToString()),
                connector.GetSValue(CommonConstants.ConnectorProperty.ConnectorStyle.ToString()),
                connector.GetSValue(CommonConstants.ConnectorProperty.ConnectorThickness.ToString()));
            SetFont(preferences, connector);
        }

        /// <summary>A variable reference's font (it has no fill or outline).</summary>
        public static void SetVariableReferenceUserPreferences(IUserPreferences preferences, IVariableReference variableReference)
        {
            SetFont(preferences, variableReference);
        }

        /// <summary>The border style is kept by name (<see cref="CommonConstants.BorderStyle"/>); the ribbon holds its number.</summary>
        private static void SetBorder(IUserPreferences preferences, string color, string style, string thickness)
        {
            preferences.RibbonBorderColor = color;
            preferences.RibbonBorderStyle = Enum.TryParse(style, out CommonConstants.BorderStyle borderStyle)
                ? (int)borderStyle
                : (int)CommonConstants.BorderStyle.Solid;
            preferences.RibbonBorderThickness = thickness;
        }

        /// <summary>Bold, italic and underline are set when their key holds the style's name ("Bold", "Italic", "Underline").</summary>
        private static void SetFont(IUserPreferences preferences, IGraphicalObject graphicalObject)
        {
            preferences.RibbonFontType = graphicalObject.ObjectFontFamily;
            preferences.RibbonFontSize = graphicalObject.ObjectFontSize;
            preferences.RibbonFontColor = graphicalObject.GetSValue(CommonConstants.Canvas.ObjectTextColor.ToString());
            preferences.IsBoldChecked = graphicalObject.GetSValue(CommonConstants.Canvas.FontBold.ToString()) == "Bold";
            preferences.IsItalicChecked = graphicalObject.GetSValue(CommonConstants.Canvas.FontItalic.ToString()) == "Italic";
            preferences.IsUnderlineChecked = graphicalObject.GetSValue(CommonConstants.Canvas.Underline.ToString()) == "Underline";
        }
    }
}
