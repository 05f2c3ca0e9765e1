namespace SimSci.SimCentral.Interfaces
{
    /// <summary>
    /// A fluid type made by an external library.
    /// </summary>
    public interface IExternalFluidType
    {
        Severity GetPropertyValues(string name, double[] values);
    }
}
