using System.Collections.Generic;
using System.Linq;
using Ixvoto.Utilities.Errors;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.LibraryManagement.Managers;
using SimCentral.Server.Shared;
using static SimCentral.Server.Shared.SimObject;

namespace SimCentral.Server.LibraryManagement.Engineering
{
    /// <summary>
    /// Manages models DMFs for the library manager.
    /// </summary>
    public class ModelManager : ILibraryTypeManager
    {
        /// <summary>
        /// Gets the name of the user friendly.
        /// </summary>
        /// <value>
        /// The name of the user friendly.
        /// </value>
        public string UserFriendlyName => "Model";

        /// <summary>
        /// Duplicates the specified library.
        /// </summary>
        /// <param name="library">The library.</param>
        /// <param name="source">The source.</param>
        /// <returns></returns>
        public ISimObject Duplicate(ILibrary library, ISimObject source)
        {
            LmModelBase modelSource = (LmModelBase)source;
            return ModelFactory.CreateModel(library, modelSource.Name, modelSource, modelSource.Implementation, false); 
        }

        /// <summary>
        /// Return the Default name from which Libraries items are created.
        /// </summary>
        /// <value>
        /// The yet unnamed has this name.
        /// </value>
        public string DefaultName => "Custom";

        /// <summary>
        /// Removes the item.
        /// </summary>
        /// <param name="itemMsg">The item MSG.</param>
        /// <param name="library">The library.</param>
        /// <param name="item">The item.</param>
        public void RemoveItem(ItemMsg itemMsg, ILibrary library, ISimObject item)
        {
            WorkInProgress work = new WorkInProgress();
            HashSet<LmModelBase> modelsToValidate = new HashSet<LmModelBase>();
            LibManager.GatherModelsForValidationInLibraries(item.PrimaryKey, work, modelsToValidate);

            ValidateModels(modelsToValidate, work);
            SessionService.SendUpdate(work);
        }

        /// <summary>
        /// Validates the models.
        /// </summary>
        /// <param name="library">The library.</param>
        public void ValidateModels(ILibrary library)
        {
            foreach (var sim in library.Children.OfType<LmModelBase>())
            {
                ModelValidateMethods.Validate(sim);
            }
        }

        /// <summary>
        /// Validates the models.
        /// </summary>
        /// <param name="models">The models.</param>
        /// <param name="work">The context.</param>
        public static void ValidateModels(HashSet<LmModelBase> models, WorkInProgress work)
        {
            // Validated serially to get more consistent compiles.
            foreach (LmModelBase model in models)
            {
                ValidateModel(model, work);
            }
        }

        /// <summary>
        /// Validates the model.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="work">The context.</param>
        private static void ValidateModel(LmModelBase model, WorkInProgress work)
        {
            model.Compile(work, false);
            if (!model.ErrorList.Contains(ModelErrorType.CanNotDetermineData))
            {
                ModelValidateMethods.Validate(model);
                ModelEquationMethods.CheckEquations(model.EquationDictionary, work);
                ModelValidateMethods.ValidateChildTypes(model);
            }
        }

        /// <summary>
        /// Validates the model.
        /// </summary>
        /// <param name="itemMsg">The item message.</param>
        /// <param name="libraryItem">The library item.</param>
        /// <param name="isCopyNotInstantiate">if set to <c>true</c> [is copy not instantiate].</param>
        public void ValidateModel(ItemMsg itemMsg, ISimObject libraryItem, bool isCopyNotInstantiate)
        {
            if (isCopyNotInstantiate)
            {
                var model = libraryItem as LmModelBase;
                if (model != null)
                {
                    HashSet<LmModelBase> modelsToValidate = new HashSet<LmModelBase>();
                    WorkInProgress work = new WorkInProgress();
                    itemMsg.ModelType = model.ModelType;
                    LibManager.GatherModelsForValidationInLibraries(model.PrimaryKey, work, modelsToValidate);
                    ValidateModels(modelsToValidate, work);
                    SessionService.SendUpdate(work);
                }
            }
        }

        /// <summary>
        /// Creates the specified library.
        /// </summary>
        /// <param name="library">The library.</param>
        /// <param name="newName">The new name.</param>
        /// <returns></returns>
        public ISimObject Create(ILibrary library, string newName)
        {
            var model = new ModelType(library, newName);
            if (newName.StartsWith(DefaultName, System.StringComparison.InvariantCultureIgnoreCase))
            {
                model.SetIcon(
                    "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n            <Viewbox xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" Stretch=\"Uniform\">\r\n            <Canvas Width=\"100\" Height=\"100\">\r\n\t\t            <Path StrokeThickness=\"2.5\" Stroke=\"#FF000000\" StrokeLineJoin=\"Round\" StrokeStartLineCap=\"Round\" StrokeEndLineCap=\"Round\" Data=\"m 10 15 c 0 -19 80 -20 80 0 0 22.6 0 44 0 70 0 20 -80 20 -80 0 0 -26 0 -47.6 0 -70 z\">\r\n\t\t\t            <Path.Fill>\r\n\t\t\t\t            <LinearGradientBrush MappingMode=\"Absolute\" StartPoint=\"302.354,-546.078\" EndPoint=\"371.102,-546.078\">\r\n\t\t\t\t\t            <LinearGradientBrush.GradientStops>\r\n\t\t\t\t\t\t            <GradientStop Offset=\"0.00\" Color=\"#ff57585a\"/>\r\n\t\t\t\t\t\t            <GradientStop Offset=\"0.53\" Color=\"#ffffffff\"/>\r\n\t\t\t\t\t\t            <GradientStop Offset=\"1.00\" Color=\"#ff57585a\"/>\r\n\t\t\t\t\t            </LinearGradientBrush.GradientStops>\r\n\t\t\t\t\t            <LinearGradientBrush.Transform>\r\n\t\t\t\t\t\t            <MatrixTransform Matrix=\"1.000,0.000,-0.000,-1.000,-286.729,-485.000\" />\r\n\t\t\t\t\t            </LinearGradientBrush.Transform>\r\n\t\t\t\t            </LinearGradientBrush>\r\n\t\t\t            </Path.Fill>\r\n\t\t            </Path>\r\n\t            </Canvas>\r\n            </Viewbox>");
            }

            return model;
        }

        /// <summary>
        /// Updates the item.
        /// </summary>
        /// <param name="work">The work.</param>
        /// <param name="itemMsg">The item message.</param>
        /// <param name="library">The library.</param>
        /// <param name="item">The item.</param>
        public void UpdateItem(UnitOfWorkMsg work, ItemMsg itemMsg, ILibrary library, ISimObject item)
        {
            var model = item as LmModelBase;
            if (model != null && model.Implementation == LmModelImplementationType.Port)
            {
                if (itemMsg.Strings != null)
                {
                    itemMsg.Strings["PortLineThickness"] = model.PortLineThickness;
                    itemMsg.Strings["PortLineStyle"] = model.PortLineStyle;
                    itemMsg.Strings["PortLineColor"] = model.PortLineColor;
                }

                if (itemMsg.Ints != null)
                {
                    itemMsg.Ints["PortLineThicknessIndex"] = model.PortLineThicknessIndex;
                    itemMsg.Ints["PortLineStyleIndex"] = model.PortLineStyleIndex;
                }
            }
        }

        /// <summary>
        /// Updates the reference.
        /// </summary>
        /// <param name="library">The library.</param>
        /// <param name="child">The child.</param>
        /// <param name="reason">The reason.</param>
        public void UpdateReference(ILibrary library, ISimObject child, SimulationReferenceSupport.PropagationReason reason)
        {
            var model = (ILmModelBase)child;
            switch (reason)
            {
                // These are propagated when switching because when one gets a switch on the subsequent references need to be recalculated.
                case SimulationReferenceSupport.PropagationReason.SwitchModelSourceModelType:
                case SimulationReferenceSupport.PropagationReason.SwitchModelDefaultUnitsDomain:
                case SimulationReferenceSupport.PropagationReason.SwitchModelEngineeringUnits:
                    model.UpdateReference(reason, SimulationReferenceSupport.PropagationTarget.Equations, library.ObjectId);
                    break;
                case SimulationReferenceSupport.PropagationReason.PortPropertyChanged:
                    if (model is IPortType)
                    {
                        model.UpdateReference(
                            reason,
                            SimulationReferenceSupport.PropagationTarget.Property,
                            model.ObjectId);
                    }

                    break;
                default:
                    break;
            }
        }
    }
}
