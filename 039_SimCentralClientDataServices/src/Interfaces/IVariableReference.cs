namespace SimCentral.Client.DataServices.Interfaces
{
    public interface IVariableReference : IGraphicalObject
    {
    }
}
