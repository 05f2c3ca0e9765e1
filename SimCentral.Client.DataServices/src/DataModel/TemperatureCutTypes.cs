/*
 * Lists temperature-cut choices; Number is an alias that shares NumberOfCuts' value, zero.
 */
namespace SimCentral.Client.DataServices.DataModel
{
    public enum TemperatureCutTypes
    {
        NumberOfCuts,
        TemperatureIncrement,
        Number = NumberOfCuts
    }
}
