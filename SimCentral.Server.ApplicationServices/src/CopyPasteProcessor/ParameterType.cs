using SimCentral.Server.LibraryManagement.Interfaces;

namespace SimCentral.Server.ApplicationServices.CopyPasteProcessor
{
    /// <summary>
    /// The parameter data types (IParameterInstance.GetParameterDataType) copy and paste tells apart:
    /// a measured parameter is a real one, with units.
    /// </summary>
    internal static class ParameterType
    {
        public const ushort Measured = (ushort)LmParameterDataType.Real;
    }
}
