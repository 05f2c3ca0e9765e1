/*
 * A distillation point that adds an optional gravity value.
 */
namespace SimCentral.Client.DataServices.Interfaces
{
    public interface IDistillationGravity : IDistillation
    {
        double? Gravity { get; }
    }
}
