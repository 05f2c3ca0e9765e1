namespace SimSci.SimCentral.Interfaces
{
    /// <summary>
    /// Data type of an external equation set's parameter.
    /// </summary>
    public enum DataType
    {
        Double,
        String,
    }
}
