/*
 * Presents one model, or one port declaration, to the model editor. It exposes the model's type,
 * name, submodel status, dimension and description, and for ports also direction, orientation,
 * connection mode and coordinates. The constructor subscribes ModelPropertyChanged to the model
 * and creates the SetModelType command. That handler turns model changes into the related view
 * properties and tooltips, then re-raises the same property name. Ordinary setters push values
 * through UpdateValueOnServer or IconsEditor, while the ...ServerValue setters only assign and
 * notify. The type menu is rebuilt on every read. CleanUp detaches the handler and releases the
 * command.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.DataModel.Declarations;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.Services;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Errors;
using Ixvoto.Utilities.ViewModel;
using System.Windows;
using System.Windows.Data;
using Ixvoto.Utilities.View.Syncfusion;
using SimCentral.Client.ViewModel.Interfaces;

namespace SimCentral.Client.ViewModel.ModelEditor
{
    public class ModelEditorModelViewModel : ModelEditorBaseViewModel
    {
        /// <summary>
        /// Created in AddModelDeclarationListeners and cleaned and set to null in
        /// RemoveModelTemplateListeners, so it is null after CleanUp.
        /// </summary>
        public DelegateCommand SetModelType { get; private set; }
        /// <summary>
        /// Placeholder that ModelType shows when the model has no type and the modelType field is
        /// empty or already holds this placeholder.
        /// </summary>
        private const string DefaultModelType = "select type";
        /// <summary>
        /// Shown by the Orientation getter when the port's stored orientation is null or empty.
        /// </summary>
        private const string AutoOrientation = "Auto";
       
        
        private readonly IModel model;
        private readonly List<ModelMenuItemViewModel> modelTypesMenu = new List<ModelMenuItemViewModel>();
        /// <summary>
        /// Second ':' segment of FullModelType taken at construction, later replaced by the
        /// ModelType setter; the ModelType getter reads it only as a fallback through
        /// ResetDefaultModelType.
        /// </summary>
        private string modelType;
        private readonly string uniqueId;
        /// <summary>
        /// Both lists are reused: their getters clear and refill the same instance on every read.
        /// </summary>
        private readonly List<string> directionTypes = new List<string>();
        private readonly List<string> portDeclarationConnectionsTypes = new List<string>(); 
        /// <summary>
        /// The four coordinates change only through their setters, which all go through
        /// CanUpdatePortCoordinate.
        /// </summary>
        private double portX;
        private double portY;
        private double portX2;
        private double portY2;
        /// <summary>
        /// Shared backing field of IsPointPort and IsPointportServerValue, also refreshed from the
        /// port when the model reports IsPointPort.
        /// </summary>
        private bool isPointPortServerValue;
        /// <summary>
        /// While false, every coordinate setter ignores new values.
        /// </summary>
        private bool isPortPositionValid = true;
        private string toolTip;
        /// <summary>
        /// Built lazily by LibraryModelsMenuBuilder and then kept for the life of this instance.
        /// </summary>
        private ModelMenuBuilder libraryModelsMenuBuilder;
        /// <summary>
        /// Set only by the port constructor, so members that call IconsEditor depend on that
        /// constructor having been used.
        /// </summary>
        private readonly IEditorIcons iconsEditor;
        /// <summary>
        /// Local copy of the port's connection mode; the visibility properties compare it with
        /// "Multiple".
        /// </summary>
        private string portDeclarationConnections;
        /// <summary>
        /// Coordinate changes whose absolute size is 1E-13 or less count as no change.
        /// </summary>
        private const double Tolerance = 1E-13;
        
        /// <summary>
        /// The model must not be null, since its Owner is read for the base call before the body
        /// runs. The model is stored before CanSetModelType and the listeners, because both read
        /// it.
        /// </summary>
        public ModelEditorModelViewModel(IModel model, IClientDataModel clientDataModelObject) : base(model.Owner, clientDataModelObject)
        {
            uniqueId = Guid.NewGuid().ToString();
            this.model = model;
            CanSetModelType();
            AddModelDeclarationListeners();
        }

        /// <summary>
        /// Chains to the first constructor, so the listener and command already exist when this
        /// body runs.
        /// </summary>
        public ModelEditorModelViewModel(IModel portDeclaration, IClientDataModel clientDataModelObject, IEditorIcons iconsEditor)
            : this(portDeclaration, clientDataModelObject)
        {
            this.iconsEditor = iconsEditor;
            // Checked before the cast, since the Direction, Orientation and connection members all
            // assume a PortDeclaration.
            AssertUtilities.IsKindOf(model, typeof(PortDeclaration));
            var p = (PortDeclaration)model;
            ObjectId = p.ObjectId;
            // Copied once here; later changes arrive through the PortDeclarationConnections
            // setter.
            portDeclarationConnections = p.PortDeclarationConnections;
        }

        /// <summary>
        /// Takes the part after the first ':' as the short type name: "Lib:Pump" gives "Pump", and
        /// "A:B:C" gives "B". A null type gives an empty string. A non-null type needs at least one
        /// ':', or index 1 is out of range.
        /// </summary>
        private void CanSetModelType()
        {
            var fullType = model.FullModelType;
            modelType = fullType != null ? fullType.Split(':')[1] : string.Empty;
            // Written to the field, not the property, so no change notification is raised during
            // construction.
            toolTip = model.DisconnectedMessage;
        }

        /// <summary>
        /// Command body for SetModelType. It acts only on a non-null string that contains a '.',
        /// calling ChangeModelType with the model's current classification. Null or dot-free
        /// strings do nothing.
        /// </summary>
        public void ExecuteSetModelType(object parameter)
        {
            var strParm = (string)parameter;
            if (strParm != null && strParm.Contains('.'))
            {
                Model.ChangeModelType(Model.Classification, strParm);
            }
        }

        /// <summary>
        /// Handles every model property change. Named cases refresh dependent view properties. The
        /// final OnPropertyChanged then re-raises the original name, so same-named view properties
        /// such as Name or Description update too.
        /// </summary>
        private void ModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "FullModelType":
                    // Uses the sender's value with the same second-segment rule; the ModelType
                    // setter raises events only when the result differs from the modelType field.
                    this.ModelType = ((IModel)sender).FullModelType.Split(':')[1];
                    break;
                case "ModelTypeParameter":
                    // The ModelType getter prefers ModelTypeParameter, so a parameter change must
                    // re-evaluate the displayed type.
                    OnPropertyChanged("ModelType");
                    break;
                case "PrecedenceError":
                    SetPrecedenceError();
                    break;
                case "IsValidAsSubmodel":
                case "ModelTypeDeleted":
                    OnPropertyChanged("SubmodelStatus");
                    break;
                case "SubmodelValidationMsg":
                case "DisconnectedMessage":
                    GetErrorToolTip();
                    break;
                // Copies the server value straight into the field, bypassing the IsPointPort
                // setter, so nothing is pushed back through UpdateMultiPortCoordinatesInServer.
                case "IsPointPort":
                    var port = model as IPortDeclaration;
                    if (port != null)
                    {
                        isPointPortServerValue = port.IsPointPort;
                        IconsEditor.UpdateMultiPortVisibility(port);
                    }

                    break;
            }

            // Runs for every property name, including the ones handled above.
            OnPropertyChanged(e.PropertyName);
        }

        /// <summary>
        /// Reacts only to a SourceSubmodel precedence error; other error types get just the
        /// re-raise in ModelPropertyChanged.
        /// </summary>
        private void SetPrecedenceError()
        {
            if (model.PrecedenceError == ModelErrorType.SourceSubmodel)
            {
                OnPropertyChanged("SubmodelStatus");
                GetErrorToolTip();
            }
        }

        /// <summary>
        /// Recomputes from the model's current state on each call. It is called from event handlers
        /// and from the SubmodelStatus and SubmodelValidationMsg getters, so reading those getters
        /// can change ToolTip.
        /// </summary>
        private void GetErrorToolTip()
        {
            // The validation message, else the error tooltip, else an empty string.
            var errorInfoAndToolTip = model.ErrorList.GetErrorInfoAndToolTip(ModelErrorType.SourceSubmodel);
            ToolTip = !string.IsNullOrEmpty(model.SubmodelValidationMsg) ? model.SubmodelValidationMsg : (errorInfoAndToolTip != null ? errorInfoAndToolTip.Tooltip : string.Empty);
        }


        public IModel Model
        {
            get { return model; }
        }

        /// <summary>
        /// The base class receives the same model object that Model returns.
        /// </summary>
        public override ISimObject RelatedSimObject
        {
            get { return model; }
        }

        /// <summary>
        /// Also written by ResetDefaultModelType while ModelType is read, and by GetErrorToolTip.
        /// </summary>
        public string ToolTip
        {
            get { return toolTip; }
            set
            {
                SetProperty(ref toolTip, value, "ToolTip");
            }
        }

        /// <summary>
        /// Gate read by CanUpdatePortCoordinate; while false, PortX, PortY, PortX2 and PortY2 keep
        /// their values.
        /// </summary>
        public bool IsPortPositionValid
        {
            get { return isPortPositionValid; }
            set
            {
                SetProperty(ref isPortPositionValid, value,  "IsPortPositionValid");
            }
        }

        /// <summary>
        /// The setter ignores null and unchanged values. Otherwise it updates the local port,
        /// pushes the value to the server, and then notifies.
        /// </summary>
        public string Direction
        {
            get
            {
                AssertUtilities.IsKindOf(model, typeof(PortDeclaration));
                return ((PortDeclaration)model).Direction;
            }
            set
            {
                AssertUtilities.IsKindOf(model, typeof(PortDeclaration));
                var port = ((PortDeclaration)model);
                if (port.Direction != value && value != null)
                {
                    port.Direction = value;
                    port.UpdateValueOnServer("Direction", value);
                    OnPropertyChanged("Direction");
                }
            }
        }

        /// <summary>
        /// The getter maps an unset orientation to "Auto". The setter compares against the stored
        /// raw value, not the shown one: with a stored null, setting "" is accepted and then shows
        /// as "Auto".
        /// </summary>
        public string Orientation
        {
            get
            {
                AssertUtilities.IsKindOf(model, typeof(PortDeclaration));
                var orientation = ((PortDeclaration)model).Orientation;
                if (!string.IsNullOrEmpty(orientation))
                    return orientation;
                return AutoOrientation;
            }
            set
            {
                AssertUtilities.IsKindOf(model, typeof(PortDeclaration));
                var port = ((PortDeclaration)model);
                if (port.Orientation != value && value != null)
                {
                    port.Orientation = value;
                    // Runs after the new value is stored, because UpdatePortStreamOrientation
                    // reads it back through the Orientation getter.
                    UpdatePortStreamOrientation();
                    OnPropertyChanged("Orientation");
                }
            }
        }

        /// <summary>
        /// Assigns with no comparison and no stream update, accepts null, and raises "Orientation"
        /// so bindings to the displayed value refresh.
        /// </summary>
        public string OrientationServerValue
        {
            get
            {
                return Orientation;
            }
            set
            {
                AssertUtilities.IsKindOf(model, typeof(PortDeclaration));
                var port = ((PortDeclaration)model);
                port.Orientation = value;
                OnPropertyChanged("Orientation");
            }
        }


        /// <summary>
        /// On a real change, the field is set first. IconsEditor then receives the port, the new
        /// mode and this view model to update the connection and default coordinates. Both
        /// visibility properties are raised because they depend on the field.
        /// </summary>
        public string PortDeclarationConnections
        {
            get { return portDeclarationConnections; }
            set
            {
                if (portDeclarationConnections != value && value != null)
                {
                    AssertUtilities.IsKindOf(model, typeof(PortDeclaration));
                    var port = ((PortDeclaration)model);
                    portDeclarationConnections = value;
                    IconsEditor.UpdatePortDeclarationConnectionAndDefaultCoordinates(port, value, this);
                    OnPropertyChanged("PortDeclarationConnections");
                    OnPropertyChanged("X2Y2Visibility");
                    OnPropertyChanged("PointPortVisibility");
                }
            }
        }

        /// <summary>
        /// Passes the displayed orientation, so an empty stored value is sent as "Auto", together
        /// with the editor's icon key and the client data model.
        /// </summary>
        private void UpdatePortStreamOrientation()
        {
            AssertUtilities.IsNotNull(Model);
            PortDeclaration port = Model as PortDeclaration;
            AssertUtilities.IsNotNull(port);
            port.UpdatePortStreamOrientation(IconsEditor.IconKey, Orientation, ClientDataModel);
        }

        /// <summary>
        /// Visible only for the "Multiple" mode without a point port. For example, "Multiple" with
        /// IsPointPort true gives Collapsed.
        /// </summary>
        public Visibility X2Y2Visibility
        {
            get
            {
                if (portDeclarationConnections == "Multiple" && !isPointPortServerValue)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Depends only on the connection mode; the point-port flag plays no part.
        /// </summary>
        public Visibility PointPortVisibility
        {
            get
            {
                if (portDeclarationConnections == "Multiple")
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// A rejected value is dropped without an exception and no notification is raised; PortY,
        /// PortX2 and PortY2 follow the same pattern.
        /// </summary>
        public double PortX
        {
            get
            {
                return portX;
            }
            set
            {
                if (!CanUpdatePortCoordinate(portX, value))
                {
                    return;
                }
                portX = value;
                OnPropertyChanged("PortX");
            }
        }

        public double PortY
        {
            get
            {
                return portY;
            }
            set
            {
                if (!CanUpdatePortCoordinate(portY, value)) { 
                    return;
                }
                portY = value;
                OnPropertyChanged("PortY");
            }
        }

        public double PortX2
        {
            get
            {
                return portX2;
            }
            set
            {
                if (!CanUpdatePortCoordinate(portX2, value))
                {
                    return;
                }
                portX2 = value;
                OnPropertyChanged("PortX2");
            }
        }

        public double PortY2
        {
            get
            {
                return portY2;
            }
            set
            {
                if (!CanUpdatePortCoordinate(portY2, value))
                {
                    return;
                }

                portY2 = value;
                OnPropertyChanged("PortY2");
            }
        }

        /// <summary>
        /// The field is updated before UpdateMultiPortCoordinatesInServer receives this view model,
        /// so the editor sees the new flag.
        /// </summary>
        public bool IsPointPort
        {
            get
            {
                return isPointPortServerValue;
            }
            set
            {
                if (isPointPortServerValue != value)
                {
                    isPointPortServerValue = value;
                    IconsEditor.UpdateMultiPortCoordinatesInServer(this);
                    OnPropertyChanged("X2Y2Visibility");
                }
            }
        }

        /// <summary>
        /// Assigns unconditionally without calling IconsEditor, and notifies both IsPointPort and
        /// X2Y2Visibility.
        /// </summary>
        public bool IsPointportServerValue
        {
            get
            {
                return isPointPortServerValue;
            }
            set
            {
                isPointPortServerValue = value;
                OnPropertyChanged("IsPointPort");
                OnPropertyChanged("X2Y2Visibility");
            }
        }
       
        /// <summary>
        /// Three conditions must all hold. Positions must be editable, the value formatted in the
        /// current culture must pass IsValidDoubleValue, and the change must exceed Tolerance. For
        /// example, 10 to 10.00000000000001 is rejected. A NaN difference also fails the
        /// comparison.
        /// </summary>
        private bool CanUpdatePortCoordinate(double oldValue, double newValue)
        {
            return isPortPositionValid && (DataTypeUtilities.IsValidDoubleValue(newValue.ToString(CultureInfo.CurrentCulture)) && (Math.Abs(oldValue - newValue) > Tolerance));
        }

        /// <summary>
        /// Returns the same list instance each time, so a reference kept from an earlier read
        /// changes on the next read.
        /// </summary>
        public List<string> DirectionTypes
        {
            get
            {
                directionTypes.Clear();
                foreach (var type in model.DirectionTypes)
                {
                    directionTypes.Add(type);
                }
                return directionTypes;
            }
        }

        public List<string> PortDeclarationConnectionsTypes
        {
            get
            {
                portDeclarationConnectionsTypes.Clear();
                foreach (var type in model.PortDeclarationConnectionsTypes)
                {
                    portDeclarationConnectionsTypes.Add(type);
                }
                return portDeclarationConnectionsTypes;
            }
        }

        /// <summary>
        /// The getter's order is ModelTypeParameter, then the second ':' segment of FullModelType,
        /// then the stored modelType or the placeholder. For example, with no parameter and
        /// "Lib:Pump", it gives "Pump". In the simulation namespace, any non-empty result, the
        /// placeholder included, goes through TruncateLibraryName.
        /// </summary>
        public string ModelType
        {
            get
            {
                string newModelType;
                if (!string.IsNullOrEmpty(model.ModelTypeParameter))
                {
                    newModelType = model.ModelTypeParameter;
                }
                else if (!string.IsNullOrEmpty(FullModelType))
                {
                    newModelType = FullModelType.Split(':')[1];
                }
                else
                {
                    string newDefaultType;
                    // Besides picking the fallback text, this call sets ToolTip, so reading
                    // ModelType can change the tooltip.
                    newModelType = ResetDefaultModelType(out newDefaultType) ? newDefaultType : DefaultModelType;
                }

                if (!string.IsNullOrEmpty(newModelType) && model.PrimaryKeyInfo.InSimulationNamespace)
                {
                    newModelType = TruncateLibraryName(model.PrimaryKeyInfo, newModelType);
                }

                return newModelType;
            }

            set
            {
                // Compares ordinally with the modelType field, not with the value the getter would
                // return.
                if (!modelType.Equals(value, StringComparison.Ordinal))
                {
                    modelType = value;
                    OnPropertyChanged("ModelType");
                    OnPropertyChanged("SubmodelStatus");
                }
            }
        }

        /// <summary>
        /// The setter only sends a changed value to the server; it does not assign model.Dimension
        /// here.
        /// </summary>
        public string Dimension
        {
            get
            {
                return model.Dimension;
            }
            set
            {
                if (!value.Equals(model.Dimension, StringComparison.Ordinal))
                {
                    model.UpdateValueOnServer("Dimension", value);
                }
            }
        }

        /// <summary>
        /// A new list is built on each read, with a leading empty entry. The model's text is split
        /// on commas without trimming: "m,kg" gives "", "m", "kg", and "m, kg" keeps " kg".
        /// </summary>
        public List<string> DimensionChoices
        {
            get
            {
                var choices = new List<string> { string.Empty };
                if (!string.IsNullOrEmpty(model.DimensionChoices))
                {
                    choices.AddRange(model.DimensionChoices.Split(',').ToList());
                }
                return choices;
            }
        }

        /// <summary>
        /// Returns true with the stored type when it holds a real name. For example, "Pump" gives
        /// the tooltip "Type Pump not found". For an empty value or the placeholder, it returns
        /// false with null and asks for a type.
        /// </summary>
        private bool ResetDefaultModelType(out string newDefaultType)
        {
            if (!string.IsNullOrEmpty(modelType) && modelType != DefaultModelType)
            {
                newDefaultType = modelType;
                ToolTip = StringUtilities.FormatWith("Type {0} not found", modelType);
                return true;
            }
            ToolTip = "Type must be specified";
            newDefaultType = null;
            return false;
        }

        /// <summary>
        /// Each read builds a new collection, so the library menu and the simulation type list are
        /// recomputed every time the menu binds.
        /// </summary>
        public CompositeCollection ModelTypesMenu
        {
            get
            {
                return BuildModelTypesMenu();
            }
        }

        /// <summary>
        /// Sequencing uses the same model object as RelatedSimObject.
        /// </summary>
        public override ISequencible SequenceIdObject { get { return model; } }

        /// <summary>
        /// Every assignment is sent to the server without comparing with the current description.
        /// </summary>
        public string Description
        {
            get
            {
                return model.Description;
            }
            set
            {
                model.UpdateValueOnServer("Description", value);
            }
        }

        /// <summary>
        /// Combines two sections: the library context menu for the model's classification, with the
        /// owner's own entry removed, and the simulation library types. An empty section is left
        /// out, so the result can hold zero, one or two containers.
        /// </summary>
        private CompositeCollection BuildModelTypesMenu()
        {
            var modelTypeMenus = new CompositeCollection();
            var containerCollection = LibraryModelsMenuBuilder.GetModelContextMenu(model.Classification);
            if (containerCollection.Count > 0)
            {
                var conatiner = DeleteMenuItemOfEditingModel(containerCollection);
                modelTypeMenus.Add(new CollectionContainer { Collection = conatiner });
            }

            UpdateModelTypesCollection();
            if (modelTypesMenu.Count > 0)
            {
                modelTypeMenus.Add(new CollectionContainer { Collection = modelTypesMenu });
            }
            return modelTypeMenus;
        }

        /// <summary>
        /// The owner is passed to the builder only when it is itself an IModel; otherwise the
        /// two-argument constructor is used.
        /// </summary>
        private ModelMenuBuilder LibraryModelsMenuBuilder
        {
            get
            {
                if (libraryModelsMenuBuilder == null)
                {
                    var localModel = model.Owner as IModel;
                    libraryModelsMenuBuilder = (localModel == null) ?
                        new ModelMenuBuilder(ClientDataModel.LibraryManager.Libraries, false) :
                        new ModelMenuBuilder(ClientDataModel.LibraryManager.Libraries, false, localModel);
                }
                return libraryModelsMenuBuilder;
            }

        }

        /// <summary>
        /// Only the top level is copied into a new collection. The items, and their Children, are
        /// the same objects the builder returned, so removals here change those items.
        /// </summary>
        private IEnumerable<ModelMenuItemViewModel> DeleteMenuItemOfEditingModel(IEnumerable<ModelMenuItemViewModel> collectionContainer)
        {
            var modelCollection = new ObservableCollection<ModelMenuItemViewModel>(collectionContainer);
            foreach (var model in modelCollection)
            {
                foreach (var models in model.Children)
                {
                    // A child that is not a ModelMenuItemViewModel yields a null key, so it
                    // matches only when the owner's key is also null.
                    if (Object.Equals((models as ModelMenuItemViewModel)?.PrimaryKeyInfo, this.model.Owner.PrimaryKeyInfo))
                    {
                        model.Children.Remove(models);
                        // Stopping right after the removal removes at most one matching child per
                        // item and never advances over the modified Children.
                        break;
                    }
                }
            }
            return modelCollection;
        }

        public string UniqueId
        {
            get { return uniqueId; }
        }

        /// <summary>
        /// The shared list is cleared on every build and refilled only for models in the simulation
        /// namespace.
        /// </summary>
        private void UpdateModelTypesCollection()
        {
            modelTypesMenu.Clear();
            if (model.PrimaryKeyInfo.InSimulationNamespace)
            {
                AddSimulationModelTypesToMenu(ClientDataModel.ActiveSimulation.Libraries);
            }
        }

        private void AddSimulationModelTypesToMenu(IEnumerable<ILibrary> libraries)
        {
            foreach (ILibrary simulationLibrary in libraries)
            {
                // Libraries in the simulation namespace are labelled with their key's first name,
                // a space, then the library name.
                var item = new ModelMenuItemViewModel(simulationLibrary.PrimaryKeyInfo.InSimulationNamespace ? simulationLibrary.PrimaryKeyInfo.FirstName + " " + simulationLibrary.Name : simulationLibrary.Name);
                AddSimulationModelsToSubMenu(simulationLibrary, item);
                // Libraries without a matching model are left out, so no empty submenu appears.
                if (item.Children.Count > 0)
                {
                    modelTypesMenu.Add(item);
                }
            }
        }

        private void AddSimulationModelsToSubMenu(ILibrary library, ModelMenuItemViewModel item)
        {
            foreach (IModel simulationModel in library.Models)
            {
                AddModelsToSubMenu(simulationModel, item);
            }
        }


        private void AddModelsToSubMenu(IModel simulationModel, ModelMenuItemViewModel item)
        {
            if (CanAddModelType(simulationModel))
            {
                // The menu item carries the full key name, which contains the '.' that
                // ExecuteSetModelType needs to act.
                var modelMenuItem = new ModelMenuItemViewModel(simulationModel.Name, simulationModel.PrimaryKeyInfo.FullName, simulationModel.Classification, simulationModel.PrimaryKeyInfo);
                item.Children.Add(modelMenuItem);
            }
        }

        /// <summary>
        /// Offers only models of the same classification, and never the model that owns this one.
        /// </summary>
        private bool CanAddModelType(IModel libraryModel)
        {
            return libraryModel.Classification == model.Classification && !Equals(libraryModel.PrimaryKeyInfo, model.Owner.PrimaryKeyInfo);
        }


        public string FullModelType
        {
            get
            {
                return model.FullModelType;
            }
        }

        /// <summary>
        /// The Name and SubmodelName setters assign to the model directly and do not call
        /// UpdateValueOnServer here.
        /// </summary>
        public string Name
        {
            get
            {
                return model.Name;
            }
            set
            {
                if (model.Name != value)
                {
                    model.Name = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        public string SubmodelName
        {
            get
            {
                return model.SubmodelName;
            }
            set
            {
                if (model.SubmodelName != value)
                {
                    model.SubmodelName = value;
                    OnPropertyChanged("SubmodelName");
                }
            }
        }

        /// <summary>
        /// Refreshes the tooltip as a side effect. It is true only when the type still exists and
        /// is valid as a submodel.
        /// </summary>
        public bool SubmodelStatus
        {
            get
            {
                GetErrorToolTip();
                return !model.ModelTypeDeleted && model.IsValidAsSubmodel;
            }
        }

        /// <summary>
        /// The deleted-type message has priority; a valid submodel gives an empty string.
        /// </summary>
        public string SubmodelValidationMsg
        {
            get
            {
                GetErrorToolTip();
                if (model.ModelTypeDeleted)
                {
                    return model.DisconnectedMessage;
                }
                return model.IsValidAsSubmodel ? string.Empty : model.SubmodelValidationMsg;
            }
        }

        public string ConditionName
        {
            get
            {
                // The getter writes an empty string into a null model ConditionName, so reading it
                // can change the model.
                return (model.ConditionName ?? (model.ConditionName = string.Empty));
            }

            set
            {
                if (model.ConditionName != value)
                {
                    model.UpdateValueOnServer("ConditionName", value);
                }
            }

        }

        /// <summary>
        /// Min is OffsetX plus RenderTransformOffsetX, and Max adds Width, each rounded to two
        /// places before snapping. For example, offset 10, render offset 5 and width 40 give Max 55
        /// and Min 15. Any range other than "Max" is treated as Min.
        /// </summary>
        private double GetPortleftBoundaries(string range)
        {
            var renderTransformOffsetX = IconsEditor.GetNodeOffset("RenderTransformOffsetX");
            var leftNodeOffset = IconsEditor.GetNodeOffset("OffsetX");
            var iconWidth = IconsEditor.GetNodeOffset("Width");
            double value;
            if (range == "Max")
            {
                value = Math.Round(iconWidth + (leftNodeOffset + renderTransformOffsetX), 2);
            }
            else
            {
                value = Math.Round(0 + leftNodeOffset + renderTransformOffsetX, 2);
            }

            return CalculateLeftBoundry(renderTransformOffsetX, ref value);
        }

        /// <summary>
        /// The vertical counterpart, using OffsetY, RenderTransformOffsetY and Height.
        /// </summary>
        private double GetPortTopBoundries(string range)
        {
            var renderTransformOffsetY = IconsEditor.GetNodeOffset("RenderTransformOffsetY");
            var topNodeOffset = IconsEditor.GetNodeOffset("OffsetY");
            var height = IconsEditor.GetNodeOffset("Height");
            double value;
            if (range == "Max")
            {
                value = Math.Round(height + (topNodeOffset + renderTransformOffsetY), 2);
            }
            else
            {
                value = Math.Round(0 + topNodeOffset + renderTransformOffsetY, 2);
            }

            return CalculateTopBoundry(renderTransformOffsetY, ref value);
        }

        /// <summary>
        /// The candidate X is snapped to the grid together with the current PortY. The snapped X is
        /// written back through the ref parameter, and the returned limit is derived from it and
        /// rounded to two decimals.
        /// </summary>
        private double CalculateLeftBoundry(double leftDelta, ref double topx)
        {
            var leftNodeOffset = IconsEditor.GetNodeOffset("OffsetX");

            var newValue = PortUtilities.CalculateSnappedCoordinates(PortUtilities.GridOffsetX, PortUtilities.GridOffsetY, topx,
                                                                     PortY);

            topx = newValue.X;

            return Math.Round(((topx - (leftNodeOffset + leftDelta)) / 2 * 2) + (leftNodeOffset + leftDelta), 2);
        }

        /// <summary>
        /// Same as the left case, but snaps the candidate Y together with the current PortX and
        /// reads OffsetY.
        /// </summary>
        private double CalculateTopBoundry(double leftDelta, ref double topy)
        {
            var topNodeOffset = IconsEditor.GetNodeOffset("OffsetY");

            var newValue = PortUtilities.CalculateSnappedCoordinates(PortUtilities.GridOffsetX, PortUtilities.GridOffsetY, PortX, topy);

            topy = newValue.Y;

            return Math.Round(((topy - (topNodeOffset + leftDelta)) / 2 * 2) + (topNodeOffset + leftDelta), 2);
        }

        /// <summary>
        /// All four limits are 0 when the icon editor has no node; otherwise they come from the
        /// boundary helpers above.
        /// </summary>
        public double PortTopMaxLimit
        {
            get
            {
                var leftRange = default(double);
                if (IconsEditor.HasNode())
                {
                    leftRange = GetPortTopBoundries("Max");
                }
                return leftRange;
            }
        }

        public double PortLeftMaxLimit
        {
            get
            {
                var topRange = default(double);
                if (IconsEditor.HasNode())
                {
                    topRange = GetPortleftBoundaries("Max");
                }
                return topRange;
            }
        }

        public double PortTopMinLimit
        {
            get
            {
                var topLimit = default(double);
                if (IconsEditor.HasNode())
                {
                    topLimit = GetPortTopBoundries("Min");
                }
                return topLimit;
            }
        }

        public double PortLeftMinLimit
        {
            get
            {
                var leftLimit = default(double);
                if (IconsEditor.HasNode())
                {
                    leftLimit = GetPortleftBoundaries("Min");
                }

                return leftLimit;
            }
        }

        /// <summary>
        /// Null unless the port constructor was used.
        /// </summary>
        public IEditorIcons IconsEditor
        {
            get
            {
                
                return iconsEditor;
            }
        }

        /// <summary>
        /// Filled from the port in the port constructor; otherwise it stays 0 until assigned.
        /// </summary>
        public long ObjectId { get; set; }

        /// <summary>
        /// Removing a handler that is not attached has no effect, and the null check skips the
        /// command, so a second call does nothing further.
        /// </summary>
        public void RemoveModelTemplateListeners()
        {
            model.PropertyChanged -= ModelPropertyChanged;
            if (SetModelType!= null)
            {
                SetModelType.CleanReferences();
                SetModelType = null;
            }
        }

        /// <summary>
        /// Already called by the constructor; calling it again without removing first subscribes
        /// the handler twice and replaces the command.
        /// </summary>
        public void AddModelDeclarationListeners()
        {
            model.PropertyChanged += ModelPropertyChanged;
            SetModelType = new DelegateCommand(ExecuteSetModelType);
        }

        public override void CleanUp()
        {
            // Detaches from the model before base cleanup runs, so no model event reaches a
            // half-cleaned instance.
            RemoveModelTemplateListeners();
            base.CleanUp();
        }
    }
}
