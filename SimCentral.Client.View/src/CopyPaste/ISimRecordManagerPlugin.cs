using System;

namespace SimCentral.Client.View.CopyPaste
{
    /// <summary>
    /// A plug-in that works on a grid's records through the grid's records parser; the inspector
    /// views hand each one the parser of their grid and dispose it when they are cleaned up.
    /// </summary>
    public interface ISimRecordManagerPlugin : IDisposable
    {
        void Initialize(IXamRecordsParser recordsParser);
    }
}
