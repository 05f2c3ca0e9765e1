using System.Collections.Generic;
using Ixvoto.Utilities.DependencyContainer;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.Shared;

namespace SimCentral.Server.SimulationBuilding.Interfaces
{
   /// <summary>
   /// Instance of any model in the simulation
   /// </summary>
   /// <remarks>most models will be instantiated using TI, but some will be so simple it doesn't justify deriving them so
   /// they can be instantiated using this interface</remarks>
   public interface IModelInstance : ISimObject, IDataExtension
   {
      /// <summary>
      /// Returns the graphical container properties for the given graphic object.
      /// </summary>
      /// <param name="graphicObjectName"></param>
      /// <returns></returns>
      Dictionary<string, double> GetGraphicalDoubles(string graphicObjectName);

      /// <summary>
      /// Returns the graphical container properties for the given graphic object.
      /// </summary>
      /// <param name="graphicObjectName"></param>
      /// <returns></returns>
      Dictionary<string, string> GetGraphicalStrings(string graphicObjectName);

      /// <summary>
      /// Holder of the graphical position, size, style, color and label that the Get/Set graphical
      /// members read and write.
      /// </summary>
      IGraphicalContainer GraphicalContainer { get; set; }

      /// <summary>
      /// Creates a child instance with the given name from the library model source and returns it.
      /// </summary>
      IModelInstance AddModelInstance(string name, ILmModelBase source);

      /// <summary>
      /// Applies position and size values, keyed by property name, to the graphical container.
      /// </summary>
      void SetGraphicalPositionSize(Dictionary<string, double> doubleProperties);

      /// <summary>
      /// Applies style, color and label strings, keyed by property name, to the graphical
      /// container.
      /// </summary>
      void SetGraphicalStyleColorLabel(Dictionary<string, string> stringProperties);

      /// <summary>
      /// Returns true if the flattenName exists within the self
      /// or the immediate subModels
      /// </summary>
      /// <param name="flattenName"></param>
      /// <returns></returns>
      bool IsChildInSelfOrImmediateSubModels(string flattenName);

      /// <summary>
      /// True if this model instance is hidden
      /// </summary>
      bool IsHiddenModel { get; set; }

      /// <summary>
      /// The primary key for the model type.
      /// </summary>
      NameKey ModelTypePrimaryKey { get; }
   }
}
