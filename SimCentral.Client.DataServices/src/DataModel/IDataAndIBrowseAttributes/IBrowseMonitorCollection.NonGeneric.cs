namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    /// <summary>
    /// A monitor collection of any object type, as MEF exports it and the monitoring service's
    /// registry holds it (the service casts it to <see cref="IBrowseMonitorCollection{T}"/>).
    /// </summary>
    public interface IBrowseMonitorCollection
    {
    }
}
