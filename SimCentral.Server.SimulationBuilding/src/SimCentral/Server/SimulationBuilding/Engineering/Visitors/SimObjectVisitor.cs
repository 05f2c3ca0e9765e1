/*
 * Abstract base for visitors over the simulation object model: every visit method is an empty
 * virtual, so a concrete visitor overrides only the object kinds it handles and all other visits
 * do nothing. Objects receive a visitor through their Accept method, as
 * UpdateFromUnitOfWorkVisitor does, and call back into the matching Visit method. Nothing is
 * stored here, so any state a visitor needs belongs to the derived class.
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
   /// Kept abstract, so only a derived visitor is ever instantiated; a type added to
   /// ISimObjectVisitor needs a no-op default here too, or every visitor must implement it.
   /// </summary>
   public abstract class SimObjectVisitor : ISimObjectVisitor
   {
      #region ISimObjectVisitor members

      public virtual void VisitConnection(Connection connection)
      {
      }

      public virtual void VisitConnectionModel(ConnectionModelConfiguration connectionModelConfiguration)
      {
      }

      public virtual void VisitEquation(Equation equation)
      {
      }

      public virtual void VisitEquationInstance(EquationInstance equationInstance)
      {
      }

      public virtual void VisitExternal(External external)
      {
      }

      public virtual void VisitExternalDllInterface(ExternalDllInterface externalDllInterface)
      {
      }

      public virtual void VisitFlowsheet(Flowsheet flowsheet)
      {
      }

      public virtual void VisitGraphicalContainer(GraphicalContainer graphicalContainer)
      {
      }

      public virtual void VisitGraphicalObject(GraphicalObject graphicalObject)
      {
      }

      /// <summary>
      /// Receives the ModelBase type, so an override that needs members of a more specific model
      /// type must cast.
      /// </summary>
      public virtual void VisitModel(ModelBase model)
      {
      }

      public virtual void VisitModelConnector(PortConnector modelConnector)
      {
      }

      public virtual void VisitModelInstance(ModelInstance modelInstance)
      {
      }

      public virtual void VisitParameter(Parameter parameter)
      {
      }

      public virtual void VisitPort(PortInstance port)
      {
      }

      /// <summary>
      /// Takes the general ISimObject interface rather than a concrete type and, like the rest,
      /// does nothing unless overridden.
      /// </summary>
      public virtual void VisitSimObject(ISimObject simObject)
      {
      }

      public virtual void VisitSimulation(ISimulation simulation)
      {
      }

      public virtual void VisitSlate(Slate slate)
      {
      }

      public virtual void VisitSnapshot(ISnapshot snapshot)
      {
      }

      public virtual void VisitTrend(Trend trend)
      {
      }

      public virtual void VisitTrendAxis(TrendAxis trendAxis)
      {
      }

      public virtual void VisitTrendReference(TrendReference trendReference)
      {
      }

      public virtual void VisitTrendTimeSeries(TrendTimeSeries trendTimeSeries)
      {
      }

      public virtual void VisitVariableInstance(IVariableInstance variableInstance)
      {
      }

      public virtual void VisitVariableReference(VariableReference variableReference)
      {
      }
      /// <summary>
      /// Profile and profile-item visits share the same no-op default; UpdateFromUnitOfWorkVisitor
      /// overrides both.
      /// </summary>
      public virtual void VisitProfile(Profile profile) { }
      public virtual void VisitProfileItem(ProfileItem profileItem) { }

      #endregion
   }
}
