/*
 * Declares a source of simulation manager nodes that supplies a collection and decides whether it
 * goes into the tree view. It also reacts to preference changes and attaches and detaches its
 * subscriptions.
 */
namespace SimCentral.Client.ViewModel.SimManager
{
    using System;
    using System.Collections;
    using System.Windows.Controls;
    using System.Windows.Input;
    using SimCentral.Client.DataServices.Interfaces;

    public interface ISimManagerNodeProvider
    {

        /// <summary>
        /// Returns a non-generic sequence, so callers must cast its items.
        /// </summary>
        IEnumerable GetCollection();

        bool InsertToTreeView();

        void ProcessPreferenceChanged(Ixvoto.Utilities.ViewModel.PreferencesChangedEventArguments args);

        void SubscribeToCollection();

        void UnSubscribeIData();

        void UnsubscribeToCollection();
    }
}
