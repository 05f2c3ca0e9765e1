namespace SimCentral.Client.DataServices.DataModel.SimulationExtensions
{
    public static class UndoRedoBalloonMessageHelper
    {
    }
}
