using Ixvoto.Utilities;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;
using System.ComponentModel.Composition;


namespace SimCentral.Client.DataServices.DataModel.ThermoDiagrams
{
  /// <summary>
  /// This is user created object for showing HeatCurve
  /// </summary>
  [HelpReferenceMapping("HeatCurve", "#635092", "Heat Curves")]
  public class HeatCurve : ThermoDiagramExtended, IInternalHeatCurve
  {
    #region data member
    /// <summary>
    /// Cardinality decides which settings below take effect; NumberOfIsobaricCurves is described as
    /// applying only to the n2 cardinality.
    /// </summary>
    private CurveCardinality cardinality;

    private string startingConnectionName;
    
    /// <summary>
    /// Temperatures, pressures and the margin are kept as strings, so any parsing and unit handling
    /// happens wherever they are consumed, not here.
    /// </summary>
    private string startingTemperature;

    private string endingTemperature;

    private string endingConnectionName;

    private string startingPressure;

    private string endingPressure;

    private int numberOfIsobaricCurves;

    private string marginPercentage;

    private IntervalSpacingType intervalSpacing;

    /// <summary>
    /// Each IsSetByUser flag is stored apart from its value, so code that fills in defaults can
    /// tell a typed-in bound from a computed one; keep the flag in step when writing a value.
    /// </summary>
    private bool startingTemperatureIsSetByUser;

    private bool endingTemperatureIsSetByUser;

    private bool startingPressureIsSetByUser;

    private bool endingPressureIsSetByUser;
    #endregion

    #region construct/deconstruct
    /// <summary>
    /// The owner must be a flowsheet, because OwnerCollection casts Owner to IFlowsheet to find the
    /// heat curve collection.
    /// </summary>
    public HeatCurve(IFlowsheet owner, string name)
      : base(owner, name, "HeatCurve")
    {
    }
    #endregion

    #region Properties



    /// <summary>
    /// Gets the HeatCurve collection
    /// </summary>
    public override ISimObjectCollection OwnerCollection { get { return ((IFlowsheet)this.Owner).GetHeatCurves(); } }

    /// <summary>
    /// Gets and sets the HeatCurveCardinality.
    /// </summary>
    public CurveCardinality Cardinality
    {
      get
      {
        return cardinality;
      }
      set
      {
        // The literal name passed to SetProperty is the name in the change notification, so it
        // must match the property name exactly or listeners bound by name miss the update.
        SetProperty(ref cardinality, value, "Cardinality");
      }
    }

    /// <summary>
    /// Gets and sets the StartingConnectionName.
    /// </summary>
    public string StartingConnectionName
    {
      get
      {
        return startingConnectionName;
      }
      set
      {
        SetProperty(ref startingConnectionName, value, "StartingConnectionName");
      }
    }

    /// <summary>
    /// Gets and sets the EndingConnectionName.
    /// </summary>
    public string EndingConnectionName
    {
      get
      {
        return endingConnectionName;
      }
      set
      {
        SetProperty(ref endingConnectionName, value, "EndingConnectionName");
      }
    }

    /// <summary>
    /// Gets and sets the starting temperature.
    /// </summary>
    public string StartingTemperature
    {
      get
      {
        return startingTemperature;
      }
      set
      {
        SetProperty(ref startingTemperature, value, "StartingTemperature");
      }
    }

    /// <summary>
    /// Gets and sets the ending temperature.
    /// </summary>
    public string EndingTemperature
    {
      get
      {
        return endingTemperature;
      }
      set
      {
        SetProperty(ref endingTemperature, value, "EndingTemperature");
      }
    }

    /// <summary>
    /// Gets and sets the starting Pressure.
    /// </summary>
    public string StartingPressure
    {
      get
      {
        return startingPressure;
      }
      set
      {
        SetProperty(ref startingPressure, value, "StartingPressure");
      }
    }

    /// <summary>
    /// Gets and sets the ending Pressure.
    /// </summary>
    public string EndingPressure
    {
      get
      {
        return endingPressure;
      }
      set
      {
        SetProperty(ref endingPressure, value, "EndingPressure");
      }
    }

    /// <summary>
    /// Gets and sets the number of isobaric curves to be created for n2 cardinality.
    /// </summary>
    public int NumberOfIsobaricCurves
    {
      get
      {
        return numberOfIsobaricCurves;
      }
      set
      {
        // No range check happens here; zero or negative counts are stored and notified like any
        // other value.
        SetProperty(ref numberOfIsobaricCurves, value, "NumberOfIsobaricCurves");
      }
    }

    /// <summary>
    /// Gets and sets the interval spacing for calculations.
    /// </summary>
    public IntervalSpacingType IntervalSpacing
    {
      get
      {
        return intervalSpacing;
      }
      set
      {
        SetProperty(ref intervalSpacing, value, "IntervalSpacing");
      }
    }

    /// <summary>
    /// Gets and sets the Margin Percentage for extrapolation.
    /// </summary>
    public string MarginPercentage
    {
      get
      {
        return marginPercentage;
      }
      set
      {
        SetProperty(ref marginPercentage, value, "MarginPercentage");
      }
    }

    /// <summary>
    /// Gets and sets the starting temperature is set by user.
    /// </summary>
    public bool StartingTemperatureIsSetByUser
    {
      get
      {
        return startingTemperatureIsSetByUser;
      }
      set
      {
        SetProperty(ref startingTemperatureIsSetByUser, value, "StartingTemperatureIsSetByUser");
      }
    }

    /// <summary>
    /// Gets and sets the ending temperature is set by user.
    /// </summary>
    public bool EndingTemperatureIsSetByUser
    {
      get
      {
        return endingTemperatureIsSetByUser;
      }
      set
      {
        SetProperty(ref endingTemperatureIsSetByUser, value, "EndingTemperatureIsSetByUser");
      }
    }

    /// <summary>
    /// Gets and sets the starting pressure is set by user.
    /// </summary>
    public bool StartingPressureIsSetByUser
    {
      get
      {
        return startingPressureIsSetByUser;
      }
      set
      {
        SetProperty(ref startingPressureIsSetByUser, value, "StartingPressureIsSetByUser");
      }
    }

    /// <summary>
    /// Gets and sets the ending pressure is set by user.
    /// </summary>
    public bool EndingPressureIsSetByUser
    {
      get
      {
        return endingPressureIsSetByUser;
      }
      set
      {
        SetProperty(ref endingPressureIsSetByUser, value, "EndingPressureIsSetByUser");
      }
    }
   
    #endregion

  }

  /// <summary>
  /// Provides the extension methods to subscribe heat curve plot data points.
  /// </summary>
  public static class HeatCurveHelper
  {
    public static void SubscribeIDataForPlot(this IMonitoringService service, IHeatCurve curve)
    {
      // The cast to the internal interface throws InvalidCastException for any IHeatCurve
      // implementation that does not also implement IInternalHeatCurve.
      service.GenericSubscribeIDataPoints((IInternalHeatCurve)curve);
    }

    /// <summary>
    /// Pairs with SubscribeIDataForPlot above and takes the same cast, so it fails the same way for
    /// curves without the internal interface.
    /// </summary>
    public static void UnsubscribeIDataForPlot(this IMonitoringService service, IHeatCurve curve)
    {
      service.GenericUnsubscribeIDataPoints((IInternalHeatCurve)curve);
    }
  }
}
