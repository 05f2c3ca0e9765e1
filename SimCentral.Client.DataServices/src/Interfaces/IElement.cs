using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;

namespace SimCentral.Client.DataServices.Interfaces
{
    /// <summary>
    /// Client interface definition of an element
    /// Has all the attached elements articulated by DataAndIbrowse/DataIndex or DataReference/Parameter
    /// </summary>
    public interface IElement : IDataPointsEntity, IContainerObject 
    {
        /// <summary>
        /// The simulation this element belongs to, giving access to its data points and contained
        /// objects.
        /// </summary>
        ISimulation Sim { get; }
    }
}
