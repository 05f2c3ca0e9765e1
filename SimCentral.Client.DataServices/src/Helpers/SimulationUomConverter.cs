namespace SimCentral.Client.DataServices.Helpers
{
  using System;
  using System.ComponentModel.Composition;
  using SimCentral.Client.DataServices.DataAccess;
  using SimCentral.Client.DataServices.DataModel;
  using SimCentral.Client.DataServices.Interfaces;

  /// <summary>
  /// Handles Uom conversions based on internal settings
  /// </summary>
  public class SimulationUomConverter : BaseUomConverter
  {
    /// <summary>
    /// The _simulation.
    /// </summary>
    private readonly ISimulation simulation;

    /// <summary>
    /// Initializes a new instance of the <see cref="SimulationUomConverter"/> class.
    /// Programmer creation of this class isn't recommended because the UomConverter instance should reside on the Sim.
    /// Use the existing Extension methods.
    /// 'MyStream.UomConverter().SomeValue = 14;' will put the Converter on the Sim for future access!
    /// </summary>
    /// <param name="simulation">
    /// The simulation, owner of the Slate to use.
    /// </param>
    /// <param name="clientDataModel">
    /// The client data model.
    /// </param>
    public SimulationUomConverter(ISimulation simulation, IClientDataModel clientDataModel)
    {
      // The simulation is held so AttachedSlate can read the current slate on each call, picking
      // up slate changes without rebuilding the converter.
      this.simulation = simulation;
      InitializeVariableTypes(clientDataModel);
    }

    /// <summary>
    /// For use in the next level of Uom conversion provider.
    /// </summary>
    public override IUomSlate AttachedSlate => this.simulation.GetCurrentSlate();
  }
}
