/*
 * Builds the palette entries of the model library and the small WPF shapes some of them carry.
 * Each CreateXxxPaletteItem method makes a new LibraryPaletteItem and gives it the shared
 * "ReferencePaletteItemStyle" style, looked up through the IResourceManager passed in. It then
 * fills the item's Name, ItemName, ItemType, Tag and ToolTip. Shape entries keep a freshly built
 * Rectangle, Ellipse or TextBox in Tag, while the other entries keep a plain string there. Visual
 * content comes either from a resource key bound with SetResourceReference or from a
 * ContentControl styled as an icon. No state is shared between calls.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using SimCentral.Client.Shared.Controls;
using SimCentral.Client.ViewModel.Factory;


namespace SimCentral.Client.ViewModel.ModelLibrary
{
    /// <summary>
    /// Every method can be called any number of times because each call returns brand-new WPF
    /// objects. This matters because a WPF element can have only one parent at a time, so one item
    /// cannot be placed in two places.
    /// </summary>
    public static class PaletteItemUtilities
    {
        /// <summary>
        /// Builds the square stored in the square palette item's Tag. With the 2-unit margin on
        /// each side it takes 19 by 19 in layout (15 + 2 + 2). Name and Tag are both "Rectangle",
        /// so code that reads either one sees the same key.
        /// </summary>
        public static Rectangle CreateSquareElement()
        {
            return new Rectangle
            {
                Height = 15,
                Width = 15,
                Margin = new Thickness(2),
                Name = "Rectangle",
                Tag = "Rectangle",
                Stroke = Brushes.Black,
                IsHitTestVisible = true
            };
        }

        /// <summary>
        /// Circle counterpart of CreateSquareElement: same 15 by 15 size, 2-unit margin and black
        /// stroke, with "Circle" as both Name and Tag.
        /// </summary>
        public static Ellipse CreateCircleElement()
        {
            return new Ellipse
            {
                Height = 15,
                Width = 15,
                Margin = new Thickness(2),
                Name = "Circle",
                Tag = "Circle",
                Stroke = Brushes.Black,
                IsHitTestVisible = true
            };
        }

        /// <summary>
        /// Text box entry; unlike the square and circle entries it leaves ItemMargin unset. Tag
        /// holds a new TextBox from CreateTextBoxElement, and ItemType "Shape" groups it with those
        /// two.
        /// </summary>
        public static LibraryPaletteItem CreateTextBoxPaletteItem(IResourceManager resourceManager)
        {
            LibraryPaletteItem textBoxPaletteItem = new LibraryPaletteItem
            {
                Style = resourceManager.GetResource("ReferencePaletteItemStyle") as Style,
                Tag = CreateTextBoxElement(),
                ItemType = "Shape",
                Name = "Textbox_Content",
                ItemName = "Text Box",
                ToolTip = "Text Box"
            };
            // SetResourceReference binds Content dynamically: the template is found by key once
            // the item can reach the resource and follows later changes to it, rather than being
            // copied once here.
            textBoxPaletteItem.SetResourceReference(ContentControl.ContentProperty, "libraryTextBoxTempalte");
            return textBoxPaletteItem;
        }

        public static LibraryPaletteItem CreateSquarePaletteItem(IResourceManager resourceManager)
        {
            // The shape is built first so it can be stored in Tag below.
            Rectangle rectangle = CreateSquareElement();
            LibraryPaletteItem rectangleItem = new LibraryPaletteItem
            {
                Style = resourceManager.GetResource("ReferencePaletteItemStyle") as Style,
                Tag = rectangle,
                ItemType = "Shape",
                Name = "Rectangle_Content",
                ItemName = "Rectangle",
                ToolTip = "Rectangle",
                ItemMargin = new Thickness(5)
            };
            rectangleItem.SetResourceReference(ContentControl.ContentProperty, "librarySquareTemplate");
            return rectangleItem;
        }

        /// <summary>
        /// Same steps as CreateSquarePaletteItem, with an Ellipse in Tag and the
        /// "libraryCircleTemplate" key for Content.
        /// </summary>
        public static LibraryPaletteItem CreateCirclePaletteItem(IResourceManager resourceManager)
        {
            Ellipse circle = CreateCircleElement();
            LibraryPaletteItem circleItem = new LibraryPaletteItem
            {
                Style = resourceManager.GetResource("ReferencePaletteItemStyle") as Style,
                Tag = circle,
                ItemType = "Shape",
                Name = "Circle_Content",
                ItemName = "Circle",
                ToolTip = "Circle",
                ItemMargin = new Thickness(5)
            };
            circleItem.SetResourceReference(ContentControl.ContentProperty, "libraryCircleTemplate");
            return circleItem;
        }

        /// <summary>
        /// Reference entry whose properties are set one by one after ApplyTemplate instead of in an
        /// object initializer. Tag is the string "VariableReference" rather than an element, and
        /// the tooltip text comes from ModelLibraryResources.
        /// </summary>
        public static LibraryPaletteItem CreateVariableReferencePaletteItem(IResourceManager resourceManager)
        {
            LibraryPaletteItem vrPaletteItem = new LibraryPaletteItem();
            vrPaletteItem.ApplyTemplate();
            vrPaletteItem.Name = "VariableReference_Content";
            vrPaletteItem.ToolTip = ModelLibraryResources.VariableReferenceTooltip;
            vrPaletteItem.ItemType = "Reference";
            vrPaletteItem.Tag = "VariableReference";
            vrPaletteItem.ItemName = "Variable Reference";
            vrPaletteItem.SetResourceReference(ContentControl.ContentProperty, "libraryVRReferenceTemplate");
            vrPaletteItem.Style = resourceManager.GetResource("ReferencePaletteItemStyle") as Style;
            return vrPaletteItem;
        }

        /// <summary>
        /// Like the variable reference entry, but one constant supplies ItemType, Tag and ItemName,
        /// and Name becomes "Equation_Content".
        /// </summary>
        public static LibraryPaletteItem CreateEquationPaletteItem(IResourceManager resourceManager)
        {
            const string EquationItemName = "Equation";
            LibraryPaletteItem equationPaletteItem = new LibraryPaletteItem();
            equationPaletteItem.ApplyTemplate();
            equationPaletteItem.Name = EquationItemName + "_Content";
            equationPaletteItem.ToolTip = ModelLibraryResources.EquationTooltip;
            equationPaletteItem.ItemType = EquationItemName;
            equationPaletteItem.Tag = EquationItemName;
            equationPaletteItem.ItemName = EquationItemName;
            equationPaletteItem.SetResourceReference(ContentControl.ContentProperty, "libraryEquationTemplate");
            equationPaletteItem.Style = resourceManager.GetResource("ReferencePaletteItemStyle") as Style;
            return equationPaletteItem;
        }

        /// <summary>
        /// Trend entry whose Content is a new ContentControl styled by "TrendIconStyle", so no
        /// resource reference is bound for Content. ItemType "Reference" places it with the
        /// variable reference entry.
        /// </summary>
        public static LibraryPaletteItem CreateTrendPaletteItem(IResourceManager resourceManager)
        {
            ContentControl icon = new ContentControl() { Style = resourceManager.GetResource("TrendIconStyle") as Style };
            LibraryPaletteItem trendItem = new LibraryPaletteItem
            {
                Style = resourceManager.GetResource("ReferencePaletteItemStyle") as Style,
                Tag = "Trend",
                Content = icon,
                ItemType = "Reference",
                Name = "TrendReference_Content",
                ItemName = "Trend",
                ToolTip = ModelLibraryResources.TrendTooltip
            };
            return trendItem;
        }

        /// <summary>
        /// Profile counterpart of CreateTrendPaletteItem, using "ProfileIconStyle" and Tag
        /// "Profile".
        /// </summary>
        public static LibraryPaletteItem CreateProfilePaletteItem(IResourceManager resourceManager)
        {
            ContentControl icon = new ContentControl() { Style = resourceManager.GetResource("ProfileIconStyle") as Style };
            LibraryPaletteItem profileItem = new LibraryPaletteItem
            {
                Style = resourceManager.GetResource("ReferencePaletteItemStyle") as Style,
                Tag = "Profile",
                Content = icon,
                ItemType = "Reference",
                Name = "ProfileReference_Content",
                ItemName = "Profile",
                ToolTip = ModelLibraryResources.ProfileTooltip
            };
            return profileItem;
        }

        /// <summary>
        /// Builds the TextBox stored in the text box entry's Tag, filled with the text "abc" and
        /// wrapping long text. Its Tag "Text Box" matches that entry's ItemName.
        /// </summary>
        public static TextBox CreateTextBoxElement()
        {
            return new TextBox
            {
                Margin = new Thickness(2),
                Text = "abc",
                Name = "Textbox",
                Tag = "Text Box",
                TextWrapping = TextWrapping.Wrap,
                IsHitTestVisible = true
            };
        }

        /// <summary>
        /// Table entry; the constant fills Tag, ItemType and ItemName, and Name becomes
        /// "Table_Content".
        /// </summary>
        public static LibraryPaletteItem CreateTablePaletteItem(IResourceManager resourceManager)
        {
            const string TableItemName = "Table";
            ContentControl icon = new ContentControl { Style = resourceManager.GetResource("TableIconStyle") as Style };
            LibraryPaletteItem paletteItem = new LibraryPaletteItem
            {
                Style = resourceManager.GetResource("ReferencePaletteItemStyle") as Style,
                Tag = TableItemName,
                Content = icon,
                ItemType = TableItemName,
                Name = TableItemName + "_Content",
                ItemName = TableItemName,
                ToolTip = ModelLibraryResources.TableTooltip
            };
            return paletteItem;
        }

        /// <summary>
        /// Tag and ItemType are "GraphicalFlowsheet", while the title and tooltip shown come from
        /// ModelLibraryResources. The visible text can therefore differ from the key that code
        /// matches on.
        /// </summary>
        public static LibraryPaletteItem CreateSubFlowSheetPaletteItem(IResourceManager resourceManager)
        {
            ContentControl icon = new ContentControl { Style = resourceManager.GetResource("SubFlowSheetIconStyle") as Style };
            LibraryPaletteItem itemPaletteItem = new LibraryPaletteItem
            {
                Style = resourceManager.GetResource("ReferencePaletteItemStyle") as Style,
                Tag = "GraphicalFlowsheet",
                Content = icon,
                ItemType = "GraphicalFlowsheet",
                Name = "GraphicalFlowsheet_Content",
                ItemName = ModelLibraryResources.FlowSheetIconTitle,
                ToolTip = ModelLibraryResources.FlowSheetIconTooltip
            };
            return itemPaletteItem;
        }

        /// <summary>
        /// TableItemName holds "BVLEDiagram" here and serves as Tag, ItemType and the Name prefix,
        /// giving "BVLEDiagram_Content". The ItemName shown is "Binary Phase".
        /// </summary>
        public static LibraryPaletteItem CreateBvlePaletteItem(IResourceManager resourceManager)
        {
            const string TableItemName = "BVLEDiagram";
            ContentControl icon = new ContentControl { Style = resourceManager.GetResource("BvleIconStyle") as Style };
            LibraryPaletteItem paletteItem = new LibraryPaletteItem
            {
                Style = resourceManager.GetResource("ReferencePaletteItemStyle") as Style,
                Tag = TableItemName,
                Content = icon,
                ItemType = TableItemName,
                Name = TableItemName + "_Content",
                ItemName = "Binary Phase",
                ToolTip = ModelLibraryResources.BvleTooltip
            };
            return paletteItem;
        }

        /// <summary>
        /// Same steps as CreateBvlePaletteItem with "HeatCurve", giving Name "HeatCurve_Content"
        /// and ItemName "Heat Curve".
        /// </summary>
        public static LibraryPaletteItem CreateHeatCurvePaletteItem(IResourceManager resourceManager)
        {
            const string TableItemName = "HeatCurve";
            ContentControl icon = new ContentControl { Style = resourceManager.GetResource("HeatCurveIconStyle") as Style };
            LibraryPaletteItem paletteItem = new LibraryPaletteItem
            {
                Style = resourceManager.GetResource("ReferencePaletteItemStyle") as Style,
                Tag = TableItemName,
                Content = icon,
                ItemType = TableItemName,
                Name = TableItemName + "_Content",
                ItemName = "Heat Curve",
                ToolTip = ModelLibraryResources.HeatCurveTooltip
            };
            return paletteItem;
        }

        /// <summary>
        /// Uses literals instead of a constant but follows the same rule: Tag and ItemType are
        /// "TernaryPhaseDiagram", Name adds the "_Content" suffix, and the shorter display name is
        /// "Ternary Phase".
        /// </summary>
        public static LibraryPaletteItem CreateTernaryPhaseDiagramPaletteItem(IResourceManager resourceManager)
        {
            ContentControl icon = new ContentControl { Style = resourceManager.GetResource("TernaryPhaseDiagramIconStyle") as Style };
            LibraryPaletteItem paletteItem = new LibraryPaletteItem
            {
                Style = resourceManager.GetResource("ReferencePaletteItemStyle") as Style,
                Tag = "TernaryPhaseDiagram",
                Content = icon,
                ItemType = "TernaryPhaseDiagram",
                Name = "TernaryPhaseDiagram_Content",
                ItemName = "Ternary Phase",
                ToolTip = ModelLibraryResources.TernaryIconTooltip
            };
            return paletteItem;
        }

        /// <summary>
        /// Phase envelope entry: Name becomes "PhaseEnvelope_Content" and ItemName is "Phase
        /// Envelope".
        /// </summary>
        public static LibraryPaletteItem CreatePhaseEnvelopePaletteItem(IResourceManager resourceManager)
        {
            const string TableItemName = "PhaseEnvelope";
            ContentControl icon = new ContentControl { Style = resourceManager.GetResource("PhaseEnvelopeIconStyle") as Style };
            LibraryPaletteItem paletteItem = new LibraryPaletteItem
            {
                Style = resourceManager.GetResource("ReferencePaletteItemStyle") as Style,
                Tag = TableItemName,
                Content = icon,
                ItemType = TableItemName,
                Name = TableItemName + "_Content",
                ItemName = "Phase Envelope",
                ToolTip = ModelLibraryResources.PhaseEnvelopeTooltip
            };
            return paletteItem;
        }

        /// <summary>
        /// Variable entry. Its template key starts with a capital L ("LibraryVariableTemplate"),
        /// and string resource keys are matched exactly, so the casing must match the resource
        /// dictionary entry.
        /// </summary>
        public static LibraryPaletteItem CreateVariablePaletteItem(IResourceManager resourceManager)
        {
            const string VariableName = "Variable";
            LibraryPaletteItem variablePaletteItem = new LibraryPaletteItem();
            variablePaletteItem.ApplyTemplate();
            variablePaletteItem.Name = VariableName + "_Content";
            variablePaletteItem.ToolTip = ModelLibraryResources.VariableTooltip;
            variablePaletteItem.ItemType = VariableName;
            variablePaletteItem.Tag = VariableName;
            variablePaletteItem.ItemName = VariableName;
            variablePaletteItem.SetResourceReference(ContentControl.ContentProperty, "LibraryVariableTemplate");
            variablePaletteItem.Style = resourceManager.GetResource("ReferencePaletteItemStyle") as Style;
            return variablePaletteItem;
        }

        /// <summary>
        /// Parameter entry, built with the same steps as CreateVariablePaletteItem but with
        /// "Parameter" and "LibraryParameterTemplate".
        /// </summary>
        public static LibraryPaletteItem CreateParameterPaletteItem(IResourceManager resourceManager)
        {
            const string ParameterItemName = "Parameter";
            LibraryPaletteItem parameterPaletteItem = new LibraryPaletteItem();
            parameterPaletteItem.ApplyTemplate();
            parameterPaletteItem.Name = ParameterItemName + "_Content";
            parameterPaletteItem.ToolTip = ModelLibraryResources.ParameterTooltip;
            parameterPaletteItem.ItemType = ParameterItemName;
            parameterPaletteItem.Tag = ParameterItemName;
            parameterPaletteItem.ItemName = ParameterItemName;
            parameterPaletteItem.SetResourceReference(ContentControl.ContentProperty, "LibraryParameterTemplate");
            parameterPaletteItem.Style = resourceManager.GetResource("ReferencePaletteItemStyle") as Style;
            return parameterPaletteItem;
        }
    }
}
