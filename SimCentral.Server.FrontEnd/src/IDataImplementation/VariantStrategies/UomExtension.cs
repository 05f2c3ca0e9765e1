/*
 * Computes a unit scaling factor from a named slate. The class is shared as a single MEF export
 * that gets its IUomManager through the importing constructor.
 */
namespace SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies
{
  using System.Collections.Generic;
  using System.ComponentModel.Composition;
  using System.Linq;
  using SimCentral.Server.LibraryManagement.Shared.Uom;
  using SimCentral.Server.Shared;

  /// <summary>
  /// This class is a basic implementation of IUomExtension interface
  /// </summary>
  [Export(typeof(IUomExtension))]
  [PartCreationPolicy(CreationPolicy.Shared)]
  public class UomExtension : IUomExtension
  {
    private readonly IUomManager uomManager;

    [ImportingConstructor]
    public UomExtension(IUomManager uomManager)
    {
      this.uomManager = uomManager;
    }

    public double GetScalingFactor(string slateName, string scalingType, IEnumerable<ISlate> localSlates = null)
    {
      // Local slates are searched first. If none are given or none match, the manager's slates are
      // searched. A name found nowhere gives a factor of 1.
      var slate = localSlates?.FirstOrDefault(s => s.Name == slateName) ?? this.uomManager.SlatesWithVariableTypes.FirstOrDefault(s => s.Name == slateName);
      if (slate == null) { return 1; }

      switch (scalingType)
      {
        case "PressureGaugeBasis":
        {
          // Example: a PBasisValue of 202.65 gives 2.
          return slate.PBasisValue / 101.325;
        }
        case "AnnualBasis":
        {
          // A zero basis counts as 1, so the factor becomes 8760 rather than a division by zero. A
          // basis of 8760 gives 1.
          var annualBasis = slate.AnnualBasisValue != 0 ? slate.AnnualBasisValue : 1;
          return 8760 / annualBasis;
        }

        default:
        {
          return 1;
        }
      }
    }
  }
}
