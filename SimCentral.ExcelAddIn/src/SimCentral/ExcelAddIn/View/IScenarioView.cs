using Microsoft.Office.Tools.Ribbon;

namespace SimCentral.ExcelAddIn.View
{
    /// <summary>
    /// The ribbon's scenario group as the scenario presenter drives it.
    /// </summary>
    public interface IScenarioView
    {
        System.ComponentModel.ComponentResourceManager Resources { get; }

        RibbonButton RunScenarioButton { get; }

        RibbonButton ScenarioStatusButton { get; }

        RibbonDropDown ScenarioDropDown { get; }
    }
}
