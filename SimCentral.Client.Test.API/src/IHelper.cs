namespace SimCentral.Client.Test.API
{
    /// <summary>
    /// A manager of the test API (SimulationManager, LibraryManager, ...). Each is a MEF part exported
    /// with [ExportManager]; SystemHelper keeps one instance per class and hands it out through
    /// GeHelper&lt;T&gt;. The managers' methods take one dynamic argument whose members carry the
    /// caller's parameters.
    /// </summary>
    public interface IHelper
    {
    }
}
