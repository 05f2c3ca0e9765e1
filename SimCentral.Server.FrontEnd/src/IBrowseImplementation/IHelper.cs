namespace SimCentral.Server.FrontEnd.IBrowseImplementation
{
    /// <summary>
    /// The helper a browse filter is handed to reach the server (see <see cref="ISimManagerHelper"/>, which filters
    /// over simulations cast it to).
    /// </summary>
    public interface IHelper
    {
    }
}
