using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.SimEditor.ViewModel.Service.DragDrop.DragDropInstantiator
{
    /// <summary>
    /// Makes the simulation objects for one kind of palette item dropped on the canvas (variable, equation,
    /// shape, table, diagram, ...), found by its <see cref="ObjectType"/>.
    /// </summary>
    public interface IDragDropInstantiator
    {
        string ObjectType { get; }

        bool Instantiate(IFlowsheet flowsheet, GraphicalContainerInfo dropNodeInfo);
    }
}
