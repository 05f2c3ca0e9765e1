namespace SimCentral.Client.DataServices.Interfaces
{
    public interface IThermoDiagram : ISimObject, IThermoDiagramBase, IDataPointsEntity
    {
        void OnCleanupCalled();
    }
}
