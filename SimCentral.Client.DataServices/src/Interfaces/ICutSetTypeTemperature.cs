/*
 * One temperature range of a cut set: end temperature, cut count and increment.
 */
namespace SimCentral.Client.DataServices.Interfaces
{
    public interface ICutSetTypeTemperature : ISimObject
    {
        double EndTemperature { get; }
        int NumberOfCuts { get; }
        double TemperatureIncrement { get; }
    }
}
