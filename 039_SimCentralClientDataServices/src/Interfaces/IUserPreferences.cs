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
    }
}
