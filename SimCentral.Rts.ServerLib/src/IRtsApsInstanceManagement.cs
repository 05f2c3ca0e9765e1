using System.Collections.Generic;
using SimCentral.Rts.ServerLib.RunInfo;

namespace SimCentral.Rts.ServerLib
{
    public interface IRtsApsInstanceManagement
    {
        void Initialize();
        IEnumerable<string> GetInstances();
        void CreateInstance(string instanceName);
        void DeleteInstance(string instanceName, bool moveToBackupLocation = true);
        IEnumerable<SequenceInfoInternal> GetSequences(SequenceRunState sequenceRunState, string rootDirectory = null);
        SequenceInfoInternal LocateSequenceByName(string seqName);
    }
}
