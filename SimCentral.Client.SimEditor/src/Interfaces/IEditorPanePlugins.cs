namespace SimCentral.Client.SimEditor.Interfaces
{
    /// <summary>Opens a trend's pane from the canvas (the <c>TrendManager</c> plug-in).</summary>
    public interface ITrendManager : IEditableViewPaneManager
    {
    }

    /// <summary>Opens a profile's pane from the canvas (the <c>ProfileManager</c> plug-in).</summary>
    public interface IProfileManager : IEditableViewPaneManager
    {
    }

    /// <summary>The tabs of the graphical (sub-)flowsheets of the editor (the <c>SimEditorSubFlowsheetManager</c> plug-in).</summary>
    public interface ISimEditorSubFlowsheetManager
    {
    }
}
