/*
 * Lists the interpolation choices for a curve-type variable: Spline or Linear.
 */
namespace SimCentral.Client.DataServices.DataModel
{
    public enum InterpolationTypes
    {
        Spline,
        Linear
    }
}
