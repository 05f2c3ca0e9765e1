using System.ComponentModel;

namespace SimCentral.Client.DataServices.Interfaces
{
    /// <summary>
    /// Holds the information about how each individual Fluid Component
    /// Should be displayed on the screen and any Changed Information.
    /// This will probably change when Units of Measure comes online
    /// </summary>
    public interface IFluidComponentInfo : INotifyPropertyChanged
    {
        string ComponentName { get; }
        double ComponentValue { get; }
        bool IsSetByUser { get; }
    }
}
