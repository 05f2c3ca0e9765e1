/*
 * Named parameter values for one curve set. The dictionary is read-only, so values change only
 * through SetParameters and RemoveParameter.
 */
using System.Collections.Generic;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
    public interface ICurveTypeCurveSet : ISimObject
    {
        IReadOnlyDictionary<string, double> Parameters { get; }

        void SetParameters(string key, double value);

        void RemoveParameter(string key);
    }
}
