namespace SimCentral.Client.DataServices.Helpers
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Ixvoto.Utilities;
  using SimCentral.Client.DataServices.DataAccess;
  using SimCentral.Client.DataServices.DataModel;
  using SimCentral.Client.DataServices.Interfaces;

  /// <summary>
  /// The base UOM conversion class.
  /// </summary>
  /// <example>
  /// Generic implementations use UomConverter.GenericUomConverter();
  /// Example of handling own UomConverter.
  /// My class : ISimulationParent
  /// {
  ///   public UomConverter UomConverter 
  ///   {
  ///     get { return this.Simulation.UomConverter; } // Sim object returns from UnderlyingParent, has SimulationUomConverter
  ///     set { this.Simulation.UomConvertr = value; }
  ///     // or
  ///     { Must have a Simulation Parent}
  ///     get { return this._UomConverter ?? UomConverter.GenericUomConverter(); }
  ///     set { this._UomConverter = value; }  // can break existing relationship with Sim
  ///   }
  ///   public UomSlate UomSlate {get {return _UomSlate;}}
  /// } // implementation
  /// </example>
  public abstract class BaseUomConverter : IUomConverter
  {
    /// <summary>
    /// The _scaling factors.
    /// </summary>
    private readonly Dictionary<string, Func<double, double>> ScalingFactors =
      new Dictionary<string, Func<double, double>>();

    /// <summary>
    /// Gets the AttachedSlate.
    /// </summary>
    public abstract IUomSlate AttachedSlate { get; }

    /// <summary>
    /// The initialize variable types.
    /// </summary>
    /// <param name="clientDataModel">
    /// The client data model.
    /// </param>
    internal void InitializeVariableTypes(IClientDataModel clientDataModel)
    {
      if (clientDataModel.AllVariableTypes != null)
      {
        // Only the first variable type marked for each scaling kind registers a factor. Later
        // matches are ignored.
        var converter = clientDataModel.AllVariableTypes.FirstOrDefault(v => v.IsAdditionConstantScaling);
        if (converter != null)
        {
          this.InitializeScalingFactorForPBasis(converter);
        }

        converter = clientDataModel.AllVariableTypes.FirstOrDefault(v => v.IsMultiplicationConstantScaling);
        if (converter != null)
        {
          this.InitializeScalingFactorForAnnualBasis(converter);
        }
      }
    }

    /// <summary>
    /// Offset scaling include pBasis Per barrel, Per ton, etc.
    /// </summary>
    /// <param name="scaleVar">
    /// The attached variable type that is responsible for this conversion.
    /// </param>
    private void InitializeScalingFactorForPBasis(IVariableType scaleVar)
    {
      // The per-basis value divides the input. With Default 1000, a basis of 50 gives a factor of
      // 0.05. A zero Default yields infinity, and a null Default throws when the factor is used.
      this.ScalingFactors[scaleVar.AdditionConstantScalingType] = x => x / (double)scaleVar.Default.Value;
    }

    /// <summary>
    /// The initialize scaling factor for annual basis.
    /// </summary>
    /// <param name="scaleVar">
    /// The scale var.
    /// </param>
    private void InitializeScalingFactorForAnnualBasis(IVariableType scaleVar)
    {
      // This factor derives from the slate's annual basis value passed in, not from the variable's
      // Default.
      this.ScalingFactors[scaleVar.MultiplicationConstantScalingType] = x =>
        {
          return CalculateMultiplicationFactorForAnnualBasis(ref x);
        };
    }

    /// <summary>
    /// Calculates multiplication factor for annual basis.
    /// </summary>
    /// <param name="x">
    /// The real number Default value of the Variable.
    /// </param>
    /// <returns>
    /// The multiplication factor for annual basis.
    /// </returns>
    private static double CalculateMultiplicationFactorForAnnualBasis(ref double x)
    {
      double GetValidAnnualBasis(double a)
      {
        // A zero annual basis is treated as 1 to avoid division by zero. For example, 8760 hours /
        // 8000 gives about 1.095.
        if (a != 0)
        {
          return a;
        }

        return 1;
      }

      x = GetValidAnnualBasis(x);

      //// 8760 = 365*24
      return 8760.0 / x;
    }

    /// <summary>
    /// Converts the UoM value.
    /// </summary>
    /// <param name="toUnit">
    /// The to unit.
    /// </param>
    /// <param name="fromUnit">
    /// The from unit.
    /// </param>
    /// <param name="variableType">
    /// The variable type.
    /// </param>
    /// <param name="value">
    /// The value.
    /// </param>
    /// <returns>
    /// The <see cref="double"/>.
    /// </returns>
    public double Convert(string toUnit, string fromUnit, string variableType, double value)
    {
      // do not filter for Units that equal eachother (ie. Boiling Point 2150 R to kR would give 'false' positives).
      // important until Unit string == Variable Type string && Unit-Type == Unit-string
      if (toUnit == fromUnit || string.IsNullOrWhiteSpace(toUnit) || string.IsNullOrWhiteSpace(fromUnit))
      {
        return value;
      }

      // This lookup uses the global ClientDataModel, not the one passed at construction.
      AssertUtilities.IsNotNull(ServerFactory.ClientDataModel.AllVariableTypes, "VariableTypes not loaded from Server");
      var convert =
        ServerFactory.ClientDataModel.AllVariableTypes.FirstOrDefault(
          a => a.VarType.Equals(variableType, StringComparison.OrdinalIgnoreCase));

      // Missing Variable Type
      if (convert == null)
      {
        // An unknown variable type leaves the value unchanged instead of failing.
        return value;
      }

      return this.GetConversionFactor(toUnit, fromUnit, value, convert, this.AttachedSlate);
    }

    /// <summary>
    /// Gets the conversion factor.
    /// </summary>
    /// <param name="toUnit">
    /// The to unit.
    /// </param>
    /// <param name="fromUnit">
    /// The from unit.
    /// </param>
    /// <param name="value">
    /// The value.
    /// </param>
    /// <param name="variableType">
    /// The variable type.
    /// </param>
    /// <param name="slate">
    /// The slate.
    /// </param>
    /// <returns>
    /// The <see cref="double"/>.
    /// </returns>
    private double GetConversionFactor(string toUnit, string fromUnit, double value, IVariableType variableType, IUomSlate slate)
    {
      // Units are resolved to internal names first, so either a display name or an internal name
      // can be passed. An unknown unit gives null, and ConvertVal then returns the value
      // unchanged.
      var from = variableType.ConversionFactors.FirstOrDefault(c => c.Name == GetUomInternalName(variableType.VarType, fromUnit));
      var to = variableType.ConversionFactors.FirstOrDefault(c => c.Name == GetUomInternalName(variableType.VarType, toUnit));

      return this.ConvertVal(value, to, from, slate, variableType);
    }

    /// <summary>
    /// Returns InternalName for a given UOMDisplayName or InternalName.
    /// </summary>
    /// <param name="variableType">
    /// The variable type.
    /// </param>
    /// <param name="unit">
    /// The UOMDisplayName or InternalName.
    /// </param>
    /// <returns>
    /// Returns InternalName
    /// </returns>
    /// <remarks>
    /// <para>
    /// In unit, selected in UI, the requested unit, stores DisplayName of variableType.UomDisplayUnit,
    /// In saml file we save value and internalName(not displayName).
    /// For methods using constants, we will get unit(Internal Name).
    /// So we need to be able to resolve UOMDisplayName or InternalName to InternalName,
    /// e.g.: Unit in slate, “F” – get InternalName “F”.
    /// Returns null, if unit doesn't match InternalName or DisplayName.
    /// </para>
    /// </remarks>
    public static string GetUomInternalName(string variableType, string unit)
    {
      var varType =
        ServerFactory.ClientDataModel.AllVariableTypes?.FirstOrDefault(a => a.VarType.Equals(variableType, StringComparison.OrdinalIgnoreCase));

      // Missing Variable Type
      if (!HasDisplayUnits(varType))
      {
        // When the variable type has no display units, or is unknown, the unit is assumed to
        // already be the internal name.
        return unit;
      }

      return GetUnit(unit, varType)?.Name;
    }

    /// <summary>
    /// This method gets the IVarType and check if it has UomDisplayUnits.
    /// </summary>
    /// <param name="varType">IVarType</param>
    /// <returns>Returns false if the IVarType has no items in UomDisplayUnits.</returns>
    private static bool HasDisplayUnits(IVariableType varType)
    {
      return varType != null && varType.UomDisplayUnits.Any();
    }

    /// <summary>
    /// Returns UomDisplayName for a given UOMDisplayName or InternalName.
    /// </summary>
    /// <param name="varType">
    /// The variable type.
    /// </param>
    /// <param name="unit">
    /// The UOMDisplayName or InternalName.
    /// </param>
    /// <returns>
    /// Returns UomDisplayName
    /// </returns>
    /// <remarks>
    /// <para>
    /// In unit, selected in UI, the requested unit, stores DisplayName of variableType.UomDisplayUnit,
    /// In saml file we save value and internalName(not displayName).
    /// For methods using constants, we will get unit(Internal Name).
    /// So we need to be able to resolve UOMDisplayName or InternalName to UOM,
    /// e.g.: Unit in slate, “F” – get DisplayName “°F”.
    /// Returns null, if unit doesn't match InternalName or DisplayName.
    /// </para>
    /// </remarks>
    public static string GetUOMDisplayName(string varType, string unit)
    {
      var varTypeEntity =
        ServerFactory.ClientDataModel.AllVariableTypes?.FirstOrDefault(a => a.VarType.Equals(varType, StringComparison.OrdinalIgnoreCase));

      if (!HasDisplayUnits(varTypeEntity))
      {
        return unit;
      }

      return GetUnit(unit, varTypeEntity)?.DisplayName;
    }

    /// <summary>
    /// Provides the DisplayUnit that matches the name or the display name.
    /// </summary>
    /// <param name="unit">
    /// The unit in the slate.
    /// </param>
    /// <param name="variableType">
    /// The variable type.
    /// </param>
    /// <returns>
    /// The <see cref="UomDisplayUnit"/>.
    /// </returns>
    private static UomDisplayUnit GetUnit(string unit, IVariableType variableType)
    {
      // Internal-name matches take precedence over display-name matches. Both comparisons ignore
      // case.
      return variableType.UomDisplayUnits.FirstOrDefault(a => a.Name.Equals(unit, StringComparison.OrdinalIgnoreCase)) ??
             variableType.UomDisplayUnits.FirstOrDefault(a => a.DisplayName.Equals(unit, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// Performs API specific conversions.
    /// </summary>
    /// <param name="fromUnit">
    /// The from unit.
    /// </param>
    /// <param name="value">
    /// The value from conversion to internal units.
    /// </param>
    private void FromUnitSpecialConversion(ConversionFactor fromUnit, ref double value)
    {
      // The API transform runs only when the unit is named exactly "API" and carries a Special
      // marker. Other units pass straight through.
      if (fromUnit.Name != "API" || string.IsNullOrEmpty(fromUnit.Special))
      {
        return;
      }

      value = this.ConvertFromApiGravityToSpecificGravity(value);
    }

    /// <summary>
    /// The convert from API gravity to specific gravity.
    /// </summary>
    /// <param name="value">
    /// The value.
    /// </param>
    /// <returns>
    /// The <see cref="double"/>.
    /// </returns>
    public double ConvertFromApiGravityToSpecificGravity(double value)
    {
      // This is API gravity to specific gravity. For example, 10 API gives 141.5 / 141.5 = 1.0. A
      // value of -131.5 divides by zero.
      return 141.5 / (value + 131.5);
    }

    /// <summary>
    /// Converts SG>API
    /// </summary>
    /// <param name="value">
    /// The generic value in SI-Metric units.
    /// </param>
    /// <param name="toUomUnit">
    /// The to uom unit.
    /// </param>
    /// <param name="fromUomUnit">
    /// The from uom unit.
    /// </param>
    /// <param name="variableType">
    /// The variable type.
    /// </param>
    /// <param name="slate">
    /// the slate.
    /// Breaking encapsulation with 'set' of MultiplicationScaling/AdditionConstant field in UomSlate.
    /// </param>
    /// <returns>
    /// The <see cref="double"/>.
    /// </returns>
    private double ConvertVal(double value, ConversionFactor toUomUnit, ConversionFactor fromUomUnit, IUomSlate slate, IVariableType variableType)
    {
      if (toUomUnit == null || fromUomUnit == null)
      {
        return value;
      }

      // Input in API is first turned into specific gravity, so the linear formula below works on
      // SG. The reverse step is applied after it.
      this.FromUnitSpecialConversion(fromUomUnit, ref value);

      // Only one kind of scaling is applied: addition takes precedence if a type has both. Without
      // a slate, both factors stay at 1.
      double addScalingFactor = 1, multScalingFactor = 1;

      if (slate != null)
      {
        if (variableType.IsAdditionConstantScaling)
        {
          addScalingFactor = this.GetScalingFactor(slate, variableType, addScalingFactor, variableType.AdditionConstantScalingType, slate.PBasisValue);
        }
        else if (variableType.IsMultiplicationConstantScaling)
        {
          multScalingFactor = this.GetScalingFactor(slate, variableType, multScalingFactor, variableType.MultiplicationConstantScalingType, slate.AnnualBasisValue);
        }
      }

      // The value is first taken to base units (add the offset, then multiply), then converted to
      // the target unit (divide, then subtract the offset). Offsets are scaled by the per-basis
      // factor. The multiplication factor is raised to each unit's MultiplicationScaling power.
      // For example, with no scaling, from (A=0, M=2) to (A=1, M=4): (5 + 0) * 2 / 4 - 1 = 1.5.
      var convertedValue = (value + (fromUomUnit.AdditionConstant * addScalingFactor))
                           * fromUomUnit.MultiplicationConstant
                           * Math.Pow(multScalingFactor, fromUomUnit.MultiplicationScaling)
                           / (toUomUnit.MultiplicationConstant * Math.Pow(multScalingFactor, toUomUnit.MultiplicationScaling))
                           - (toUomUnit.AdditionConstant * addScalingFactor);

      this.ToUnitSpecialConversion(toUomUnit, ref convertedValue);

      return convertedValue;
    }

    /// <summary>
    /// Returns the scaling values.
    /// </summary>
    /// <param name="slate">
    /// The slate.
    /// </param>
    /// <param name="variableType">
    /// The variable type.
    /// </param>
    /// <param name="scalingFactor">
    /// The scaling factor.
    /// </param>
    /// <param name="scalingType">
    /// The scaling type.
    /// </param>
    /// <param name="methdParameterValue">
    /// The methd parameter value
    /// </param>
    /// <returns>
    /// The <see cref="double"/>.
    /// </returns>
    private double GetScalingFactor(IUomSlate slate, IVariableType variableType, double scalingFactor, string scalingType, double methdParameterValue)
    {
      Func<double, double> scalingFactorCalculator;
      // A missing or unregistered scaling type keeps the passed default of 1.
      if (!string.IsNullOrEmpty(scalingType) && this.ScalingFactors.TryGetValue(scalingType, out scalingFactorCalculator))
      {
        scalingFactor = scalingFactorCalculator(methdParameterValue);
      }

      return scalingFactor;
    }

    /// <summary>
    /// Performs API specific conversions.
    /// </summary>
    /// <param name="toUnit">
    /// The to unit.
    /// </param>
    /// <param name="value">
    /// The value before we convert to the external external units.
    /// </param>
    private void ToUnitSpecialConversion(ConversionFactor toUnit, ref double value)
    {
      if (toUnit.Name != "API" || string.IsNullOrEmpty(toUnit.Special))
      {
        return;
      }

      value = this.ConvertFromSpecificGravityToApiGravity(value);
    }

    /// <summary>
    /// The convert from specific gravity to API gravity.
    /// </summary>
    /// <param name="value">
    /// The value.
    /// </param>
    /// <returns>
    /// The <see cref="double"/>.
    /// </returns>
    public double ConvertFromSpecificGravityToApiGravity(double value)
    {
      // This is specific gravity to API gravity. For example, SG 1.0 gives 141.5 - 131.5 = 10. An
      // SG of 0 gives infinity.
      return (141.5 / value) - 131.5;
    }
  }
}
