/*
 * Decides whether a unit-of-work message counts as a modification. IsBeingModified applies its
 * checks in a fixed order. Any new or removed item means yes, and no dirty items means no. Dirty
 * int keys that are exactly TemperatureDependentProperty mean no. Any dirty bool, double or int
 * means yes. Otherwise the dirty string keys decide. The struct only reads the message it wraps.
 */
using System.Collections.Generic;
using System.Linq;
using NextGenServices.Contract.ISimSessionService.Messages;
// ReSharper disable InconsistentNaming

namespace SimCentral.Server.FrontEnd.Commands.UnitOfWork
{
    internal struct ModificationCheck
    {
        private UnitOfWorkMsg Work { get; }

        public ModificationCheck(UnitOfWorkMsg work)
        {
            Work = work;
        }

        public bool IsBeingModified()
        {
            if (NewOrRemovedItemsExist()) return true;
            // After this check DirtyItems is known to be non-null, which the helpers below rely
            // on.
            if (NoDirtyItems()) return false;
            // This runs before the bool, double and int check, and it looks only at int keys. A
            // message whose only int key is TemperatureDependentProperty returns false even if it
            // also carries dirty bools or doubles.
            if (FluidEditorComponentDataSectionExpanding()) return false;
            if (HasBoolIntOrDoubleDirtyItems()) return true;
            return DoStringKeysShowModification();
        }

        private bool DoStringKeysShowModification()
        {
            var dirtyStringDictionaries = DirtyStrings();
            var stringKeys = dirtyStringDictionaries.SelectMany(a => a.Keys);
            // Keys are flattened across items in order, so the message is exempt only when the
            // single string key overall is MethodDataSectionMethods.
            if (FluidEditorOpening(stringKeys)) return false;
            var lstStringKeys = dirtyStringDictionaries.SelectMany(a => a.Keys).ToList();
            return IsWhiteList(lstStringKeys);
        }

        private static readonly string[] OnlyMethodDataSectionMethods = {"MethodDataSectionMethods"};

        private static bool FluidEditorOpening(IEnumerable<string> stringKeys)
        {
            return stringKeys.SequenceEqual(OnlyMethodDataSectionMethods);
        }

        private static readonly string[] WhiteList = { "Validation", "CanEditLibrary" };

        /// <summary>
        /// True means modification. If the count differs from the two whitelist names, any key
        /// counts: ["Validation"] gives true and an empty list gives false. With two keys, the
        /// result is false only if both names appear: ["Validation","CanEditLibrary"] gives false,
        /// and ["Validation","Validation"] gives true.
        /// </summary>
        private static bool IsWhiteList(IReadOnlyCollection<string> items)
        {
            return items.Count != WhiteList.Length
                ? items.Any()
                : WhiteList.Except(items).Any();
        }

        private bool HasBoolIntOrDoubleDirtyItems()
        {
            return DirtyBools().Any() || DirtyDoubles().Any() || DirtyIntItems().Any();
        }

        private bool FluidEditorComponentDataSectionExpanding()
        {
            return Work.DirtyItems.Where(a => a.Ints != null).SelectMany(a => a.Ints?.Keys)
                .SequenceEqual(OnlyTemperatureDependentProperty);
        }

        private bool NoDirtyItems()
        {
            return Work.DirtyItems == null || Work.DirtyItems.Length == 0;
        }

        private bool NewOrRemovedItemsExist()
        {
            return (Work.NewItems != null && Work.NewItems.Length > 0) || (Work.RemovedItems != null && Work.RemovedItems.Length > 0);
        }

        private IEnumerable<KeyValuePair<string, int>> DirtyIntItems()
        {
            return Work.DirtyItems.Where(a => a.Ints != null).SelectMany(a => a.Ints);
        }

        private IEnumerable<KeyValuePair<string, double>> DirtyDoubles()
        {
            return Work.DirtyItems.Where(a => a.Doubles != null).SelectMany(a => a.Doubles);
        }

        private IEnumerable<KeyValuePair<string, bool>> DirtyBools()
        {
            return Work.DirtyItems.Where(a => a.Bools != null).SelectMany(a => a.Bools);

        }
        private IEnumerable<Dictionary<string, string>> DirtyStrings()
        {
            return Work.DirtyItems.Where(a => a.Strings != null).Select(a => a.Strings);
        }

        private static readonly string[] OnlyTemperatureDependentProperty = { "TemperatureDependentProperty" };
    }
}
