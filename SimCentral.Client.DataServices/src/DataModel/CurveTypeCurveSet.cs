/*
 * Models one curve set under a curve type as an observable dictionary of named double parameters
 * driven by server messages. Dirty doubles add or overwrite entries. Dirty strings with a null or
 * empty value remove the parameter of that key, and a Rename string renames the set. The owner
 * collection is the owner's CurveSets, so the owner must be an ICurveType.
 */
using System.Collections.Generic;
using Ixvoto.Utilities;
using Ixvoto.Utilities.NotificationObjects;
using NextGenServices.Proxy.ISimSessionService;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.DataServices.DataModel
{
    public class CurveTypeCurveSet : SimObject
    {
        public ObservableDictionary<string, double> ParameterDictionary { get; } = new ObservableDictionary<string, double>();

        public CurveTypeCurveSet(ICurveType owner, string name) :
            base(owner, name, "CurveTypeCurveSet", null, null)
        {

        }

        public CurveTypeCurveSet(ICurveType owner, ItemMsg item) :
            base(owner, item.Name, "CurveTypeCurveSet", item, null)
        {
            AssertUtilities.IsNotNull(item);
        }

        public override ISimObjectCollection OwnerCollection => ((ICurveType)Owner).CurveSets;

        public override void ProcessDirtyItemMsgDoubles(ItemMsg itemMsg)
        {
            foreach (var svb in itemMsg.Doubles)
            {
                // The indexer adds new keys and overwrites existing ones, so a repeated key keeps
                // its latest value.
                ParameterDictionary[svb.Key] = svb.Value;
            }
        }

        public override void ProcessDirtyItemMsgStrings(ItemMsg itemMsg)
        {
            foreach (var svs in itemMsg.Strings)
            {
                if (string.IsNullOrEmpty(svs.Value))
                {
                    ParameterDictionary.Remove(svs.Key);
                }
            }
            // The rename is applied after parameter removals from the same message.
            if (Marshaler.Unmarshal("Rename", itemMsg.Strings, out string newName))
            {
                Name = newName;
            }
        }
    }
}
