/*
 * Declares the members of a pane manager for the content panes of one kind: creating or opening a
 * pane for a simulation object, activating one, finding panes by object or name, mapping a pane
 * back to its object, and removing panes, with a cleanup step for an object.
 */
using System.Collections.Generic;
using Infragistics.Windows.DockManager;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.IUIServices.UILayout
{
    /// <summary>
    /// A pane manager (exported with <see cref="BasePaneExportAttribute"/>): it creates, opens, finds
    /// and removes the content panes of one kind for the objects they show.
    /// </summary>
    public interface IBasePane
    {
        IPaneLayoutView CreatePane(ISimObject selectedModel, bool switchViewFlag);

        /// <summary>
        /// Here and in ActivatePane, switchViewFlag and extendedData are optional (false and null),
        /// while CreatePane needs the flag.
        /// </summary>
        void OpenPane(ContentPane pane, ISimObject selectedModel, bool switchViewFlag = false, IDictionary<string, string> extendedData = null);

        bool ActivatePane(ISimObject model, bool switchViewFlag = false, IDictionary<string, string> extendedData = null);

        IReadOnlyCollection<ContentPane> GetAllPanes();

        IReadOnlyCollection<ContentPane> GetPanesForSimObject(ISimObject simObject);

        IReadOnlyCollection<ContentPane> GetPanesByName(string name);

        ISimObject GetSimObjectFromPane(ContentPane contentPane);

        bool HasPane(ContentPane cPane);

        void CleanupBeforeRemove(ISimObject simObject);

        void RemovePane(ContentPane contentPane);

        void CloseOrHidePane(ContentPane pane);

        IPersistenceLayoutHelper GetLayoutHelper();

        void SettingLastActivatedLayout(string layoutFilePath);

        void UpdatePanesWhichDoesNotHaveRestoreLayoutInformation(string layoutFilePath);
    }
}
