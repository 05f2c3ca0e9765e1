namespace SimCentral.Client.Shared.Interfaces
{
    /// <summary>
    /// The styles the ribbon's style group applies to a selected canvas item (<c>StyleManager</c> hands them to
    /// each selected item that has it); the style manager plug-in applies the fill to the canvas itself, also for
    /// the shell's fill-colour picker (through the selected flowsheet's plug-in).
    /// </summary>
    public interface IStyleManagement
    {
        void FillColor(string appliedSelectedColor);

        void ApplyFontStyle(string styleType, string selectedFontStyle);

        void ApplyBorderStyle(string selectedBorderStyle);

        void ApplyBorderColor(string selectedBorderColor);

        void ApplyBorderThickness(string borderThickness);
    }
}
