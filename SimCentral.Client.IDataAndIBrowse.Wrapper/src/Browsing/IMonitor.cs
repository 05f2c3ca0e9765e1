/*
 * Public contract of a browse monitor: its id, run state, sub-model inclusion, filter edits and
 * session activation, with property-change notification and disposal.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing
{
    /// <summary>
    /// Defines the public members of an IBrowse monitor.
    /// </summary>
    public interface IMonitor : INotifyPropertyChanged, IDisposable
    {
        int MonitorId { get; }

        bool IsRunning { get; }

        bool IncludeSubModel { get; set; }

        /// <summary>
        /// include defaults to true when omitted.
        /// </summary>
        void UpdateFilter(Ixvoto.Utilities.Entities.BrowseFilters.Filter key, bool include = true);

        void ReplaceFilter(IEnumerable<string> filters);

        void ActivateSession(string securityToken);
    }
}
