namespace SimCentral.Client.SimEditor.ViewModel.ContextMenu
{
    /// <summary>What a variable reference on the canvas shows (its show/hide menu).</summary>
    public enum ShowOptions
    {
        Name,
        Description,
        Specification,
        Units,
    }
}
