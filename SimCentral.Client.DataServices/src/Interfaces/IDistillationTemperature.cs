/*
 * A distillation point that adds an optional temperature value.
 */
namespace SimCentral.Client.DataServices.Interfaces
{
    public interface IDistillationTemperature : IDistillation
    {
        double? Temperature { get; }
    }
}
