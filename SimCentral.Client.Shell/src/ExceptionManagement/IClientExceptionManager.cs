namespace SimCentral.Client.Shell.ExceptionManagement
{
    /// <summary>
    /// The client's handling of unhandled exceptions, as the main layout registers it
    /// (<see cref="ClientExceptionManager"/>).
    /// </summary>
    public interface IClientExceptionManager
    {
        void RegisterAppDomainHandler();

        void RegisterDispatcherEvents();
    }
}
