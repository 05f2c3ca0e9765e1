using Ixvoto.Utilities;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;


namespace SimCentral.Client.DataServices.DataModel.ThermoDiagrams
{
  /// <summary>
  /// Defines the ternary phase diagram class.
  /// </summary>
  [HelpReferenceMapping("TernaryPhaseDiagram", "#719010", "Ternary Phase Diagrams")]
  public class TernaryPhaseDiagram : ThermoDiagram, IInternalTernaryPhaseDiagram
  {
    #region data member

    /// <summary>
    /// Starts as an empty collection, so readers see an empty list rather than null until a list is
    /// set.
    /// </summary>
    private ObservableRangeCollection<string> fluidComponents = new ObservableRangeCollection<string>();

    private string firstComponentStr;

    private string secondComponentStr;

    private string thirdComponentStr;

    private TernaryCalculateAt calculateAt;

    private string constantTemperature;

    private string constantPressure;

    private string errorMessage;

    private TernaryDiagramCalculationOptions calculationOptions;

    private Basis compositionBasis;
    #endregion

    #region construct/deconstruct
    /// <summary>
    /// Initializes a new instance of the <see cref="TernaryPhaseDiagram"/> class.
    /// </summary>
    /// <param name="owner">The owner.</param>
    /// <param name="name">The name.</param>
    public TernaryPhaseDiagram(ISimObject owner, string name)
      : base(owner, name, "TernaryPhaseDiagram")
    {
    }
    #endregion

    #region Properties

    /// <summary>
    /// Gets the TernaryPhaseDiagrams collection.
    /// </summary>
    /// <value>
    /// The owner collection.
    /// </value>
    public override ISimObjectCollection OwnerCollection { get { return ((IFlowsheet)Owner).GetTernaryPhaseDiagrams(); } }

    /// <summary>
    /// Gets or sets the fluid components of the ternary diagram editor.
    /// </summary>
    /// <value>
    /// The fluid components.
    /// </value>
    public new ObservableRangeCollection<string> FluidComponents
    {
      // The new modifier hides the base FluidComponents member, so code holding this object as
      // ThermoDiagram reads the base member, not this list.
      get { return fluidComponents; }

      // Replacing the whole collection raises a property change; changes made inside the existing
      // collection raise only the collection's own events.
      set { SetProperty(ref fluidComponents, value); }
    }

    /// <summary>
    /// Gets or sets the first component string.
    /// </summary>
    /// <value>
    /// The first component string.
    /// </value>
    public string FirstComponentStr
    {
      get { return firstComponentStr; }

      // This setter and the ones below call SetProperty without a name, unlike HeatCurve, so the
      // notified name presumably comes from the caller member name and stays right after a rename.
      set { SetProperty(ref firstComponentStr, value); }
    }

    /// <summary>
    /// Gets or sets the second component string.
    /// </summary>
    /// <value>
    /// The second component string.
    /// </value>
    public string SecondComponentStr
    {
      get { return secondComponentStr; }

      set { SetProperty(ref secondComponentStr, value); }
    }

    /// <summary>
    /// Gets or sets the third component string.
    /// </summary>
    /// <value>
    /// The third component string.
    /// </value>
    public string ThirdComponentStr
    {
      get { return thirdComponentStr; }

      set { SetProperty(ref thirdComponentStr, value); }
    }

    /// <summary>
    /// Gets or sets the calculation options for the ternary diagram editor.
    /// </summary>
    /// <value>
    /// The calculation options.
    /// </value>
    public TernaryDiagramCalculationOptions CalculationOptions
    {
      get { return calculationOptions; }

      set { SetProperty(ref calculationOptions, value); }
    }

    /// <summary>
    /// Gets or sets the constant temperature if defined by the ternary diagram editor.
    /// </summary>
    /// <value>
    /// The constant temperature.
    /// </value>
    public string ConstantTemperature
    {
      // Whether this or ConstantPressure is used is described as depending on CalculateAt; both
      // are stored regardless of that choice.
      get { return constantTemperature; }

      set { SetProperty(ref constantTemperature, value); }
    }

    /// <summary>
    /// Gets or sets the constant pressure if defined by the ternary diagram editor.
    /// </summary>
    /// <value>
    /// The constant pressure.
    /// </value>
    public string ConstantPressure
    {
      get { return constantPressure; }

      set { SetProperty(ref constantPressure, value); }
    }

    /// <summary>
    /// Gets or sets the error message if the calculation errors from the ternary diagram editor.
    /// </summary>
    /// <value>
    /// The error message.
    /// </value>
    public string ErrorMessage
    {
      // The error text is stored and notified like any setting, so clearing it after a good
      // calculation is left to the caller.
      get { return errorMessage; }

      set { SetProperty(ref errorMessage, value); }
    }

    /// <summary>
    /// Gets or sets at what state the ternary diagram editor will be calculated at.
    /// </summary>
    /// <value>
    /// At.
    /// </value>
    public TernaryCalculateAt CalculateAt
    {
      get { return calculateAt; }

      set { SetProperty(ref calculateAt, value); }
    }

    /// <summary>
    /// Gets or sets the composition basis used for the ternary diagram.
    /// </summary>
    /// <value>
    /// The composition basis.
    /// </value>
    public Basis CompositionBasis
    {
      get { return compositionBasis; }

      set { SetProperty(ref compositionBasis, value); }
    }
    #endregion
  }

  /// <summary>
  /// Provides the extension methods to subscribe ternary diagram plot data points.
  /// </summary>
  public static class TernaryDiagramHelper
  {
    public static void SubscribeIDataForPlot(this IMonitoringService service, ITernaryPhaseDiagram diagram)
    {
      // The cast throws InvalidCastException for any ITernaryPhaseDiagram that does not also
      // implement IInternalTernaryPhaseDiagram.
      service.GenericSubscribeIDataPoints((IInternalTernaryPhaseDiagram)diagram);
    }

    public static void UnsubscribeIDataForPlot(this IMonitoringService service, ITernaryPhaseDiagram diagram)
    {
      service.GenericUnsubscribeIDataPoints((IInternalTernaryPhaseDiagram)diagram);
    }
  }
}
