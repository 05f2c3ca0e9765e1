using Ixvoto.Utilities.NotificationObjects;
using SimCentral.Client.DataServices.DataModel;
using System.Xml.Serialization;
using System;
namespace SimCentral.Client.DataServices.Interfaces
{
    public interface IUserPreferences
    {

        string DefaultSimulationTemplateName { get; set; }

        string SelectedRoleName { get; set; }

        bool ShowSimManagerFilterView { get; set; }

        void VisibleViewPanes(bool isVisible);

        int GlobalDisplayPrecision { get; set; }

        double GlobalThresholdDisplayValue { get; set; }

        bool IsDataGridSetFocusDisabled { get; set; }

        // What a snapshot takes in (the snapshot preferences the test API's snapshot manager sets).
        bool IsSnapshotRealParameterValuesChecked { get; set; }

        bool IsSnapshotLoadHistoryChecked { get; set; }

        bool IsInvariantDataChecked { get; set; }

        bool IsSnapshotVariableSpecificationStatusChecked { get; set; }

        bool IsSnapshotVariableSpecifiedValuesChecked { get; set; }

        bool IsSnapshotVariableCalculatedValuesChecked { get; set; }

        bool IsSnapshotVariableStateValuesChecked { get; set; }

        bool IsSnapshotExternalTagDataChecked { get; set; }
    }
}
