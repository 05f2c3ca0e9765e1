namespace SimCentral.Client.DataServices.Interfaces
{
    public interface IVariable : IModelElement
    {
    }
}
