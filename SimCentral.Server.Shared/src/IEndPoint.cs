namespace SimCentral.Server.Shared
{
    /// <summary>
    /// A service endpoint the server host opened (059's ServiceHostEndPoint): closed on a normal
    /// shutdown, aborted when the shutdown did not complete.
    /// </summary>
    public interface IEndPoint
    {
        void Close();

        void Abort();
    }
}
