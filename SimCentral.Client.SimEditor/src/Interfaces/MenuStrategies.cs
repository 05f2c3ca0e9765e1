namespace SimCentral.Client.SimEditor.Interfaces
{
    /// <summary>Menu strategies of a connector's stream sub-menu.</summary>
    public interface IStreamStrategy : IMenuStrategy
    {
    }

    /// <summary>Menu strategies of the mode sub-menu.</summary>
    public interface IModeStrategy : IMenuStrategy
    {
    }

    /// <summary>Menu strategies of the connection-model sub-menu.</summary>
    public interface IConnectionModelStrategy : IMenuStrategy
    {
    }

    /// <summary>Menu strategies of the extension sub-model sub-menu.</summary>
    public interface IExtensionModelStrategy : IMenuStrategy
    {
    }
}
