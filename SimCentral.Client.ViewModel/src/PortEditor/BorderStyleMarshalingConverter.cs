namespace SimCentral.Client.ViewModel.PortEditor
{
    using static SimCentral.Client.DataServices.Helpers.CommonConstants;

    /// <summary>
    /// A connector line style as the server names it (the style's name; empty for none).
    /// </summary>
    public class BorderStyleMarshalingConverter
    {
        public string Convert(BorderStyle? style)
        {
            return style?.ToString() ?? string.Empty;
        }
    }
}
