using SimCentral.Client.DataServices.DataModel.Instances;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.SimEditor.ViewModel;
using Syncfusion.UI.Xaml.Diagram;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;

namespace SimCentral.Client.SimEditor.Interfaces
{
    /// <summary>
    /// Defines the ViewModel behind the Diagram Connector, which is shared between Heat and Material Connectors.
    /// </summary>
    public interface ISimConnectorViewModel : IConnector, IStyleManagement, IAutomationViewModel, ISupportLevelOfDetail, IBaseViewModel
    {
        /// <summary>
        /// Gets the <see cref="ConnectorInstance"/> for the <see cref="ViewModel.ModelViewModelBase"/> wrapper.
        /// </summary>
        IConnectorInstance Connector { get; }

        /// <summary>
        /// Gets the <see cref="ConnectorGraphicalObject"/>.
        /// </summary>
        IConnectorGraphicalObject ConnectorGraphicalObject { get; }

        /// <summary>
        /// Gets a value indicating whether the <see cref="Connector"/> is a <see cref="ConnectionInstance"/>.
        /// </summary>
        bool IsConnectionModel { get; }

        /// <summary>
        /// Gets a value indicating whether the <see cref="Connector"/> created a validation error such
        /// as an overspec error by connecting into other models creating the error.
        /// </summary>
        bool HasInputError { get; }

        /// <summary>
        /// Gets or sets a value indicating whether the direction arrow should be visible
        /// </summary>
        string DirectionArrow { get;  set; }

        /// <summary>
        /// Gets the currently active <see cref="RoutingType"/>
        /// </summary>
        RoutingType RoutingType { get; }

        /// <summary>
        /// Set source PortLength for connector.
        /// </summary>
        void SetSourcePortLength();

        /// <summary>
        /// Set target PortLength for connector.
        /// </summary>
        void SetTargetPortLength();
        
        /// <summary>
        /// Update the connector route.
        /// </summary>
        /// <param name="newRoutingType">The new routing type.</param>
        /// <returns>The <see cref="Task"/> representing the asynchronous operation.</returns>
        Task UpdateConnectorRoute(string newRoutingType);

        /// <summary>
        /// Get the model Type name using which the connector is created.
        /// </summary>
        /// <returns>Model Type name</returns>
        string GetUsingModelType();

        /// <summary>
        /// Update the <see cref="IConnector.Segments"/> with the given points.
        /// If number of points is 2 then create only one segment, else find the inner points and split segments.
        /// </summary>
        /// <param name="points">The <see cref="Point"/>.</param>
        /// <returns>The <see cref="Task"/> representing the asynchronous operation.</returns>
        Task UpdateSegmentsFromPointsIfRequired(IReadOnlyCollection<Point> points);

        /// <summary>
        /// Update the <see cref="IConnector.Segments"/> and <see cref="ConnectorGraphicalObject.IntermediatePoints"/> with the given points.
        /// If number of points is 2 then create only one segment, else find the inner points and split segments.
        /// </summary>
        /// <param name="points">The <see cref="Point"/>.</param>
        /// <returns>The <see cref="Task"/> representing the asynchronous operation.</returns>
        Task UpdateAllPoints(IReadOnlyCollection<Point> points);

        /// <summary>
        /// Queue the view model changes for the view model.
        /// </summary>
        /// <remarks>This method is intended to be used to report changes in the view model or its relevant 
        /// model by the diagram or should be performed after all the changes are complete.</remarks>
        void QueueModelForGraphicalChange();
    }
}
