/*
 * Adds one Visit method per concrete simulation-building kind to ISimObjectBaseVisitor.
 * GenerateItemMsgVisitor and LoadFromItemMsgVisitor, both derived from SimObjectVisitor, override
 * only the kinds they write to or read from an ItemMsg.
 */
using SimCentral.Server.SimulationBuilding.Engineering.Connections;
using SimCentral.Server.SimulationBuilding.Engineering.Equations;
using SimCentral.Server.SimulationBuilding.Engineering.ExternalEquations;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Parameters;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Trends;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.Shared;

namespace SimCentral.Server.SimulationBuilding.Engineering.Visitors
{
   /// <summary>
   /// A visitor over the simulation's objects: each object's Accept hands itself to the Visit method of
   /// its kind (SimObjectVisitor does nothing for each kind).
   /// </summary>
   public interface ISimObjectVisitor : ISimObjectBaseVisitor
   {
      void VisitConnection(Connection connection);
      void VisitConnectionModel(ConnectionModelConfiguration connectionModelConfiguration);
      void VisitEquation(Equation equation);
      void VisitEquationInstance(EquationInstance equationInstance);
      void VisitExternal(External external);
      void VisitExternalDllInterface(ExternalDllInterface externalDllInterface);
      void VisitFlowsheet(Flowsheet flowsheet);
      /// <summary>
      /// Only message generation overrides this, writing each child's doubles under keys such as
      /// "GD:Pump1:X".
      /// </summary>
      void VisitGraphicalContainer(GraphicalContainer graphicalContainer);
      /// <summary>
      /// When loading, the dictionaries are updated instead of merged, so keys missing from the
      /// message can be removed.
      /// </summary>
      void VisitGraphicalObject(GraphicalObject graphicalObject);
      /// <summary>
      /// When loading, the model type is checked before loading, and a mismatch throws
      /// ArgumentException.
      /// </summary>
      void VisitModel(ModelBase model);
      void VisitModelConnector(PortConnector modelConnector);
      void VisitModelInstance(ModelInstance modelInstance);
      void VisitParameter(Parameter parameter);
      void VisitPort(PortInstance port);
      /// <summary>
      /// When loading, the message's commands are applied in a fixed order, so a mode switch
      /// happens before a solve.
      /// </summary>
      void VisitSimulation(ISimulation simulation);
      void VisitSlate(Slate slate);
      void VisitSnapshot(ISnapshot snapshot);
      /// <summary>
      /// When loading, string keys are counted even when no case recognises them.
      /// </summary>
      void VisitTrend(Trend trend);
      void VisitTrendAxis(TrendAxis trendAxis);
      void VisitTrendReference(TrendReference trendReference);
      void VisitTrendTimeSeries(TrendTimeSeries trendTimeSeries);
      /// <summary>
      /// When loading, the optimization sets are reparsed after each instance.
      /// </summary>
      void VisitVariableInstance(IVariableInstance variableInstance);
      void VisitVariableReference(VariableReference variableReference);
      void VisitProfile(Profile profile);
      void VisitProfileItem(ProfileItem profileItem);
   }
}
