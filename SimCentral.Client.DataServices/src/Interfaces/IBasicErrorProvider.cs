namespace SimCentral.Client.DataServices.Interfaces
{
    /// <summary>
    /// An object that has an error state.
    /// </summary>
    public interface IBasicErrorProvider
    {
        bool IsError { get; }
    }
}
