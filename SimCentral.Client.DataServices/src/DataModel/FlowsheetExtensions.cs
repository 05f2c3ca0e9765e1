/*
 * Adds lookup helpers for a flowsheet and its models. Each typed getter returns a
 * SimObjectCollection of one element type, kept as an extension object on the flowsheet. The
 * collection is created and attached the first time it is asked for, so later calls find it
 * through GetExtension rather than making a new one. SubModelRecursive simply forwards to
 * Model.SubModelRecursive, which fills the caller's list.
 */
using System.Collections.Generic;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.DataServices.DataModel
{
  public static class FlowsheetExtensions
  {
    /// <summary>The model's submodels (and their ports), all levels down, added to children.</summary>
    public static IReadOnlyList<IModel> SubModelRecursive(this IModel model, List<IModel> children) => Model.SubModelRecursive(model, children);

    /// <summary>
    /// Each getter differs only in the element type passed to GetSimObjectCollection, so each type
    /// gets its own collection on the flowsheet.
    /// </summary>
    public static SimObjectCollection<IBVLEDiagram> GetBvleDiagrams(this IFlowsheet flowsheet) => flowsheet.GetSimObjectCollection<IBVLEDiagram>();
    public static SimObjectCollection<ITernaryPhaseDiagram> GetTernaryPhaseDiagrams(this IFlowsheet flowsheet) => flowsheet.GetSimObjectCollection<ITernaryPhaseDiagram>();
    public static SimObjectCollection<IHeatCurve> GetHeatCurves(this IFlowsheet flowsheet) => flowsheet.GetSimObjectCollection<IHeatCurve>();
    public static SimObjectCollection<IPhaseEnvelope> GetPhaseEnvelopes(this IFlowsheet flowsheet) => flowsheet.GetSimObjectCollection<IPhaseEnvelope>();
    public static SimObjectCollection<ITable> GetTables(this IFlowsheet flowsheet) => flowsheet.GetSimObjectCollection<ITable>();
    public static SimObjectCollection<IGraphicalFlowsheet> GetGraphicalFlowsheets(this IFlowsheet flowsheet) => flowsheet.GetSimObjectCollection<IGraphicalFlowsheet>();
    public static SimObjectCollection<ISimShape> GetShapes(this IFlowsheet flowsheet) => flowsheet.GetSimObjectCollection<ISimShape>();
    public static SimObjectCollection<IVariableReference> GetVariableReferences(this IFlowsheet flowsheet) => flowsheet.GetSimObjectCollection<IVariableReference>();

    /// <summary>
    /// Get-or-create: without the AddExtension call, every request would return a new empty
    /// collection, and items added to it would be lost.
    /// </summary>
    private static SimObjectCollection<T> GetSimObjectCollection<T>(this IFlowsheet flowsheet) where T: class, ISimObject
    {
      var extension = flowsheet.GetExtension<SimObjectCollection<T>>();
      if (extension == null)
      {
        extension = new SimObjectCollection<T>();
        flowsheet.AddExtension(extension);
      }
      return extension;
    }
  }
}
