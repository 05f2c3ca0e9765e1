/*
 * Defines the rows shown in the error list, where each row watches one model for one kind of
 * problem. The abstract base stores the model and error type and subscribes to the model's
 * PropertyChanged. Each subclass then forwards those notices through its own static property map,
 * so its display properties refresh. GetErrors is the factory the flowsheet state uses: it yields
 * one row per check, whether or not the check currently fails, and HasError says whether the row
 * applies. Most subclasses read a flag and a message straight from the model; the fluid row
 * instead searches the flowsheet's ErrorList.
 */
using System;
using Ixvoto.Utilities;
using Ixvoto.Utilities.NotificationObjects;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Helpers;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using ErrorType = Ixvoto.Utilities.Errors.ModelErrorType;

namespace SimCentral.Client.View.AlarmPanel
{
    public abstract class ErrorViewModel : NotificationObjectMapper
    {
        #region Constructors

        /// <summary>
        /// The subscription is made here, before the subclass constructor body runs. The subclass
        /// handler reads only its static map, which its static constructor has already built by
        /// then.
        /// </summary>
        protected ErrorViewModel( IModel model, ErrorType errorType)
        {
            this.ErrorType = errorType;
            this.Model = model;
            model.PropertyChanged += this.GenericPropertyChanged;
        }

        #endregion

        #region Public Properties

        public IModel Model { get; private set; }

        protected ErrorType ErrorType { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Compares with ==, which for an interface type is reference equality, so ErrorListState
        /// removes only the rows built for that exact model instance.
        /// </summary>
        public bool IsModel(IModel relatedModel)
        {
            return this.Model == relatedModel;
        }

        #endregion

        #region Protected Methods

        protected abstract void GenericPropertyChanged(object sender, PropertyChangedEventArgs args);

        #endregion

        #region Display Properties

        /// <summary>
        /// DependsOn ties Name and Type to the model properties they read, so a rename or a type
        /// change refreshes them.
        /// </summary>
        [DependsOn(nameof(IContainerObject.Name))]
        public string Name => this.Model.Name;

        [DependsOn(nameof(SimObject.ModelType))]
        public string Type => this.Model.ModelType;

        /// <summary>
        /// Defaults to the string value of the error type; the fluid row overrides it with a
        /// resource text.
        /// </summary>
        public virtual string MessageType => this.ErrorType.StringValueOf();

        public abstract string IconType { get; }

        public abstract string Message { get; }

        public abstract bool HasError { get; }

        #endregion

        #region Public Static Methods

        /// <summary>
        /// Lazy iterator: every enumeration builds fresh rows, and each new row subscribes to the
        /// model again. ErrorListState enumerates it once per model through AddRange. A plain model
        /// yields eight rows: the six shared checks plus custom warning and custom error. A
        /// flowsheet yields seven: the six plus the fluid row.
        /// </summary>
        public static IEnumerable<ErrorViewModel> GetErrors(IModel model)
        {

            yield return new ModelInputErrorViewModel(model);
            yield return new ModelInputWarningViewModel(model);
            yield return new ModelNotSolvedViewModel(model);
            yield return new ModelStaleViewModel(model);
            yield return new ModelDisconnectedViewModel(model);
            yield return new ModelThermoWarningViewModel(model);
            // Flowsheets get the fluid check in place of the two custom checks.
            if (!(model is IFlowsheet))
            {
                yield return new ModelCustomWarningViewModel(model);
                yield return new ModelCustomErrorViewModel(model);
            }
            else
            {
                yield return new FluidErrorViewModel((IFlowsheet)model);
            }
        }

        #endregion
    }

    public class ModelInputErrorViewModel : ErrorViewModel
    {
        /// <summary>
        /// Built once per type in the static constructor and shared by every instance of that type.
        /// </summary>
        private static readonly Dictionary<string, List<string>> PropertiesMapping;

        static ModelInputErrorViewModel()
        {
            PropertiesMapping = GetPropertiesMapping<ModelInputErrorViewModel>();
        }

        /// <summary>
        /// Each subclass repeats this forwarding with its own map, since PropertiesMapping is
        /// private to each type.
        /// </summary>
        protected override void GenericPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            this.MappedPropertyChanged(PropertiesMapping, args);
        }

        public ModelInputErrorViewModel(IModel model) : base(model, ErrorType.InputError)
        {
        }

        [DependsOn(nameof(IModel.InputError))]
        public override bool HasError => this.Model.InputError;

        [DependsOn(nameof(IModel.InputErrorMessage))]
        public override string Message => this.Model.InputErrorMessage;

        /// <summary>
        /// InputError, InputWarning and NotSolved rows use the error type name as the icon name;
        /// the other rows below pick a fixed name.
        /// </summary>
        public override string IconType => this.ErrorType.ToString();
    }

    public class ModelInputWarningViewModel : ErrorViewModel
    {
        private static readonly Dictionary<string, List<string>> PropertiesMapping;

        static ModelInputWarningViewModel()
        {
            PropertiesMapping = GetPropertiesMapping<ModelInputWarningViewModel>();
        }

        protected override void GenericPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            this.MappedPropertyChanged(PropertiesMapping, args);
        }

        public ModelInputWarningViewModel(IModel model) : base(model, ErrorType.InputWarning)
        {
        }

        [DependsOn(nameof(IModel.InputWarning))]
        public override bool HasError => this.Model.InputWarning;

        [DependsOn(nameof(IModel.InputWarningMessage))]
        public override string Message => this.Model.InputWarningMessage;

        public override string IconType => this.ErrorType.ToString();
    }

    public class ModelNotSolvedViewModel : ErrorViewModel
    {
        private static readonly Dictionary<string, List<string>> PropertiesMapping;
        static ModelNotSolvedViewModel()
        {
            PropertiesMapping = GetPropertiesMapping<ModelNotSolvedViewModel>();
        }

        protected override void GenericPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            this.MappedPropertyChanged(PropertiesMapping, args);
        }

        public ModelNotSolvedViewModel(IModel model) : base(model, ErrorType.NotSolved)
        {
        }

        [DependsOn(nameof(IModel.NotSolved))]
        public override bool HasError => this.Model.NotSolved;

        [DependsOn(nameof(IModel.NotSolvedMessage))]
        public override string Message => this.Model.NotSolvedMessage;

        public override string IconType => this.ErrorType.ToString();
    }

    public class FluidErrorViewModel : ErrorViewModel
    {
        private static readonly Dictionary<string, List<string>> PropertiesMapping;
        static FluidErrorViewModel()
        {
            PropertiesMapping = GetPropertiesMapping<ErrorViewModel>();
        }

        protected override void GenericPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            this.MappedPropertyChanged(PropertiesMapping, args);
        }

        /// <summary>
        /// Reports under the NotSolved type, so its icon name is NotSolved. The collection handler
        /// is attached only when ErrorList exists at construction, and each change in that
        /// collection raises HasError and Message.
        /// </summary>
        public FluidErrorViewModel(IFlowsheet model) : base(model, ErrorType.NotSolved)
        {
            if (this.Model.ErrorList != null)
            {
                this.Model.ErrorList.CollectionChanged += (sender, args) =>
                {
                    this.OnPropertyChanged(nameof(this.HasError));
                    this.OnPropertyChanged(nameof(this.Message));
                };
            }
        }

        /// <summary>
        /// True when any ErrorList entry has a Tooltip starting with the fluid prefix, compared
        /// ordinally. Null tooltips count as no match, and a null ErrorList gives false. For the
        /// tooltips "Other" and "Fluid or External equation errors: x" the result is true.
        /// </summary>
        public override bool HasError
        {
            get
            {
                var e = this.Model.ErrorList;

                if (e == null)
                {
                    return false;
                }

                return e.Any(c =>
                    c.Tooltip?.StartsWith("Fluid or External equation errors:", StringComparison.Ordinal) ?? false);
            }
        } 
            

        /// <summary>
        /// Returns the whole tooltip of the first matching entry, prefix included, or null when no
        /// entry matches or ErrorList is null; in the example above that is the second tooltip.
        /// </summary>
        public override string Message
        {
            get
            {
                var e = this.Model.ErrorList;

                if (e == null)
                {
                    return null;
                }

                return e.FirstOrDefault(c =>
                        c.Tooltip?.StartsWith("Fluid or External equation errors:", StringComparison.Ordinal) ?? false)?
                    .Tooltip;
            }
        }

        public override string IconType => this.ErrorType.ToString();
        /// <summary>
        /// Uses a resource text instead of the NotSolved string value, so fluid rows are labelled
        /// apart from not-solved rows.
        /// </summary>
        public override string MessageType => AlarmPanelResources.FluidErrors;
    }

    public class ModelStaleViewModel : ErrorViewModel
    {
        private static readonly Dictionary<string, List<string>> PropertiesMapping;
        static ModelStaleViewModel()
        {
            PropertiesMapping = GetPropertiesMapping<ModelStaleViewModel>();
        }

        protected override void GenericPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            this.MappedPropertyChanged(PropertiesMapping, args);
        }

        public ModelStaleViewModel(IModel model) : base(model, ErrorType.Stale)
        {
        }

        [DependsOn(nameof(IModel.Stale))]
        public override bool HasError => this.Model.Stale;

        [DependsOn(nameof(IModel.StaleMessage))]
        public override string Message => this.Model.StaleMessage;

        /// <summary>
        /// Stale rows show the InputWarning icon, as do disconnected, thermo warning and custom
        /// warning rows.
        /// </summary>
        public override string IconType => "InputWarning";
    }

    public class ModelDisconnectedViewModel : ErrorViewModel
    {
        private static readonly Dictionary<string, List<string>> PropertiesMapping;

        static ModelDisconnectedViewModel()
        {
            PropertiesMapping = GetPropertiesMapping<ModelDisconnectedViewModel>();
        }

        protected override void GenericPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            this.MappedPropertyChanged(PropertiesMapping, args);
        }

        public ModelDisconnectedViewModel(IModel model) : base(model, ErrorType.Disconnected)
        {
        }

        /// <summary>
        /// The row fails when the model is disconnected or has any unpropagated fluid, curve or
        /// model type error, so a connected model with only an unpropagated curve error still shows
        /// here.
        /// </summary>
        [DependsOn(nameof(IModel.Disconnected), nameof(IModel.UnPropagatedFluidTypeError), nameof(IModel.UnPropagatedCurveTypeError), nameof(IModel.UnPropagatedModelTypeError))]
        public override bool HasError => this.Model.Disconnected || this.Model.UnPropagatedFluidTypeError || this.Model.UnPropagatedCurveTypeError || this.Model.UnPropagatedModelTypeError;

        /// <summary>
        /// The text comes only from DisconnectedMessage, but the three unpropagated flags are also
        /// listed, so Message is refreshed on the same notices as HasError.
        /// </summary>
        [DependsOn(nameof(IModel.DisconnectedMessage), nameof(IModel.UnPropagatedFluidTypeError), nameof(IModel.UnPropagatedCurveTypeError), nameof(IModel.UnPropagatedModelTypeError))]
        public override string Message => this.Model.DisconnectedMessage;

        public override string IconType => "InputWarning";
    }

    public class ModelThermoWarningViewModel : ErrorViewModel
    {
        private static readonly Dictionary<string, List<string>> PropertiesMapping;

        static ModelThermoWarningViewModel()
        {
            PropertiesMapping = GetPropertiesMapping<ModelThermoWarningViewModel>();
        }

        protected override void GenericPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            this.MappedPropertyChanged(PropertiesMapping, args);
        }

        public ModelThermoWarningViewModel(IModel model) : base(model, ErrorType.ThermoWarning)
        {
        }

        [DependsOn(nameof(IModel.ThermoWarning))]
        public override bool HasError => this.Model.ThermoWarning;

        [DependsOn(nameof(IModel.ThermoWarningMessage))]
        public override string Message => this.Model.ThermoWarningMessage;

        public override string IconType => "InputWarning";
    }

    public class ModelCustomWarningViewModel : ErrorViewModel
    {
        private static readonly Dictionary<string, List<string>> PropertiesMapping;

        static ModelCustomWarningViewModel()
        {
            PropertiesMapping = GetPropertiesMapping<ModelCustomWarningViewModel>();
        }

        protected override void GenericPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            this.MappedPropertyChanged(PropertiesMapping, args);
        }

        public ModelCustomWarningViewModel(IModel model) : base(model, ErrorType.CustomWarning)
        {
        }

        [DependsOn(nameof(IModel.CustomWarning))]
        public override bool HasError => this.Model.CustomWarning;

        [DependsOn(nameof(IModel.CustomWarningMessage))]
        public override string Message => this.Model.CustomWarningMessage;

        public override string IconType => "InputWarning";
    }

    public class ModelCustomErrorViewModel : ErrorViewModel
    {
        private static readonly Dictionary<string, List<string>> PropertiesMapping;

        static ModelCustomErrorViewModel()
        {
            PropertiesMapping = GetPropertiesMapping<ModelCustomErrorViewModel>();
        }

        protected override void GenericPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            this.MappedPropertyChanged(PropertiesMapping, args);
        }

        public ModelCustomErrorViewModel(IModel model) : base(model, ErrorType.CustomError)
        {
        }

        [DependsOn(nameof(IModel.CustomError))]
        public override bool HasError => this.Model.CustomError;

        [DependsOn(nameof(IModel.CustomErrorMessage))]
        public override string Message => this.Model.CustomErrorMessage;

        /// <summary>
        /// Custom errors share the NotSolved icon name rather than one of their own.
        /// </summary>
        public override string IconType => "NotSolved";
    }
}
