/*
 * Base for simulation-manager node providers. Subclasses must supply subscription and the
 * collection; the preference, tree-insert and IData hooks default to doing nothing.
 */
using System.Collections;
using SimCentral.Client.ViewModel.Base;

namespace SimCentral.Client.ViewModel.SimManager
{
    public abstract class SimManagerModelBaseProvider : ISimManagerNodeProvider, IPreferenceProcessor
    {
        public abstract void SubscribeToCollection();
        public abstract void UnsubscribeToCollection();
        public abstract IEnumerable GetCollection();

        public virtual void ProcessPreferenceChanged(Ixvoto.Utilities.ViewModel.PreferencesChangedEventArguments args)
        {
        }

        public virtual bool InsertToTreeView()
        {
            // Returns false unless a subclass overrides it.
            return false;
        }

        public virtual void UnSubscribeIData()
        {
        }
    }
}
