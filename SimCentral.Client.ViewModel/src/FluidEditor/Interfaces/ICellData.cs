/*
 * Holds one grid cell's displayed text and its tooltip.
 */
namespace SimCentral.Client.ViewModel.FluidEditor.Interfaces
{
    public interface ICellData
    {
        string Value { get; set; }
        string Tooltip { get; set; }
    }
}
