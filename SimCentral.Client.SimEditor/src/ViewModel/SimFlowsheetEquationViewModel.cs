using System.Collections;
using System.ComponentModel;
using Ixvoto.Utilities.Errors;
using Newtonsoft.Json.Linq;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.SimEditor.Interfaces;

namespace SimCentral.Client.SimEditor.ViewModel
{
    /// <summary>
    /// The node on the flowsheet canvas behind a flowsheet equation: its name and formula (each of
    /// which may be hidden), the simulation modes it is active in, and whether it has an input
    /// error.
    /// </summary>
    internal class SimFlowsheetEquationViewModel : SimGraphicalObjectViewModel
    {
        private bool inputError;

        public SimFlowsheetEquationViewModel(IFlowsheetEquation flowsheetEquation, IServerWriter assignedWriter, IClientDataAccess dataAccess, IDictionary resourceDictionary)
            : base(flowsheetEquation, assignedWriter)
        {
            FlowsheetEquation = flowsheetEquation;
            DataAccess = dataAccess;
            ResourceDictionary = resourceDictionary;
            FlowsheetEquation.PropertyChanged += FlowsheetEquationPropertyChanged;
        }

        public IFlowsheetEquation FlowsheetEquation { get; }

        /// <summary>
        /// Gets the data access whose error messages the equation's editors show.
        /// </summary>
        public IClientDataAccess DataAccess { get; }

        protected IDictionary ResourceDictionary { get; }

        public override ISimObject SimObject => FlowsheetEquation;

        public override JObject ItemStatus => JObject.FromObject(new { FlowsheetEquation.Name, FlowsheetEquation.Formula, InputError });

        /// <summary>
        /// Gets or sets the equation's name; a new, non-empty name renames the equation on the server (the
        /// canvas's name editor, on the end of its edit).
        /// </summary>
        public string Name
        {
            get => FlowsheetEquation.Name;
            set
            {
                if (string.IsNullOrWhiteSpace(value) || value == Name)
                {
                    return;
                }

                _ = UowUtilities.RequestChangeViaUnitOfWork(FlowsheetEquation, "Rename", value);
            }
        }

        /// <summary>
        /// Gets or sets the formula; a set value is sent to the server, and the formula shows it once the
        /// equation reports it.
        /// </summary>
        public string Formula
        {
            get => FlowsheetEquation.Formula;
            set => FlowsheetEquation.UpdateValueOnServer(nameof(IEquation.Formula), value);
        }

        public bool IsNameHidden => FlowsheetEquation.IsNameHidden;

        public bool IsFormulaHidden => FlowsheetEquation.IsFormulaHidden;

        public bool IsActiveInProcessMode => FlowsheetEquation.IsActiveInProcessMode;

        public bool IsActiveInFluidFlowMode => FlowsheetEquation.IsActiveInFluidFlowMode;

        public bool IsActiveInDynamicsMode => FlowsheetEquation.IsActiveInDynamicsMode;

        /// <summary>
        /// Gets a value indicating whether the equation's first error is an input error.
        /// </summary>
        public bool InputError
        {
            get => inputError;
            private set => SetProperty(ref inputError, value);
        }

        public void UpdateInputError()
        {
            var errors = FlowsheetEquation.ErrorList;
            InputError = errors != null && errors.Count > 0 && errors[0].ErrorType == ModelErrorType.INPUT;
        }

        public double[] GetAdjustmentsForNameField(string value) => FlowsheetEquation.GetAdjustmentsForNameField(value);

        public double[] GetAdjustmentsForFormulaField(string value) => FlowsheetEquation.GetAdjustmentsForFormulaField(value);

        private void FlowsheetEquationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IEquation.Formula):
                case nameof(ISimObject.Name):
                case nameof(IFlowsheetEquation.IsNameHidden):
                case nameof(IFlowsheetEquation.IsFormulaHidden):
                case nameof(IFlowsheetEquation.IsActiveInProcessMode):
                case nameof(IFlowsheetEquation.IsActiveInFluidFlowMode):
                case nameof(IFlowsheetEquation.IsActiveInDynamicsMode):
                    OnPropertyChanged(e.PropertyName);
                    break;
                case nameof(IEquation.Error):
                case nameof(IEquation.ErrorList):
                    UpdateInputError();
                    break;
            }
        }

        public override void CleanUp()
        {
            FlowsheetEquation.PropertyChanged -= FlowsheetEquationPropertyChanged;
            base.CleanUp();
        }
    }
}
