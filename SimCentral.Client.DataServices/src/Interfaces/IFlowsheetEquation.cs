/*
 * Equation placed on a flowsheet: adds name and formula hiding flags and widths, activity flags
 * for process, dynamics and fluid-flow modes, and adjustment arrays computed from a name or
 * formula value.
 */
using SimCentral.Client.DataServices.DataModel;

namespace SimCentral.Client.DataServices.Interfaces
{
    public interface IFlowsheetEquation : IEquation, IPlaceable
    {
        bool IsNameHidden { get;  }

        bool IsFormulaHidden { get;  }

        bool IsHidden { get;  }

        double NameWidth { get; set; }

        double FormulaWidth { get; set; }

        double BackingField { get; set; }

        bool IsActiveInProcessMode { get; set; }

        bool IsActiveInDynamicsMode { get; set; }

        bool IsActiveInFluidFlowMode { get; set; }

        double[] GetAdjustmentsForNameField(string value);
        double[] GetAdjustmentsForFormulaField(string value);
    }
}
