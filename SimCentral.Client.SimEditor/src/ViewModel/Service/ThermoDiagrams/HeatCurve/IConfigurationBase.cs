namespace SimCentral.Client.SimEditor.ViewModel.Service.ThermoDiagrams.HeatCurve
{
    /// <summary>One row of a heat curve's pressure and temperature specifications (start and end values in the user's unit).</summary>
    public interface IConfigurationBase : System.IDisposable
    {
        string SpecificationName { get; }

        string StartValue { get; set; }

        string EndValue { get; set; }

        string Uom { get; }

        string StartValueTooltip { get; }

        string EndValueTooltip { get; }
    }
}
