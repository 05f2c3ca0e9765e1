namespace SimCentral.Client.Utilities
{
    public interface IApplicationEnvironment
    {
    }
}
