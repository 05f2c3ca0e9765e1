namespace SimCentral.Server.SimulationBuilding.Engineering.Parameters {
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.Logging;
    
    using SimCentral.Server.LibraryManagement.Interfaces;
    using SimCentral.Server.LibraryManagement.Shared;
    using SimCentral.Server.LibraryManagement.Engineering.Models;
    using SimCentral.Server.Solver.Interfaces;
    
    using SimCentral.Server.LibraryManagement.Engineering.Parameters;
    
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using IModelType = SimCentral.Server.LibraryManagement.Engineering.Models.IModelType;
    
    /// <summary>
    /// Defines the <see cref="ParameterStateModelType"/> class, which is the state object for parameters
    /// that are of type <see cref="ParameterDataType.ModelType"/>.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.StyleCop.CSharp.ReadabilityRules", "SA1649:FileNameMustMatchTypeName", Justification = "File name and type name are as required.")]
    public class ParameterStateModelType : ParameterStateCommon {
        #region Fields

        /// <summary>Parent data item.</summary>
        private IParameterInstance parent;

        #endregion Fields

        #region Construction and Finalizing

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterStateModelType"/> class. Creates a model type 
        /// parameter state.
        /// </summary>
        /// <param name="parent">Parent parameter</param>
        public ParameterStateModelType(IParameterInstance parent)
            : base(parent) {
            if (parent == null) {
                throw new System.ArgumentException("Parent pointer shall not be null.");
            }

            this.parent = parent;
            this.IsSetByUser = false;
            this.SetupStateAndBadgeColorManager(this);
        } // End constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterStateModelType"/> class. Copies a model type 
        /// parameter state.
        /// </summary>
        /// <param name="parent">parent parameter</param>
        /// <param name="source">data item to copy from</param>
        public ParameterStateModelType(IParameterInstance parent, ParameterStateModelType source)
            : base(parent, source) {
            if (parent == null) {
                throw new System.ArgumentException("Parent pointer shall not be null.");
            }

            this.parent = parent;

            // Reference comparison of implementations. When they match, only the value fields and
            // the user flag are copied.
            if (parent.Implementation == source.parent.Implementation) {
                this.defaultValue = source.defaultValue;
                this.instanceValue = source.instanceValue;
                this.IsSetByUser = source.IsSetByUser;
            } else {
                this.IsSetByUser = false;
                this.IsMaxSetByUser = false;
                this.IsMinSetByUser = false;
                // When the implementations differ, the source's current min/max become the
                // defaults through the setters, and its current value becomes the default.
                this.DefaultMaxValue = source.MaxValue;
                this.DefaultMinValue = source.MinValue;
                this.defaultValue = source.instanceValue;
                this.instanceValue = source.instanceValue;
            }

            this.SetupStateAndBadgeColorManager(this);
        } // End constructor

       
        public ParameterStateModelType(IParameterInstance parent, LibraryManagement.Engineering.Parameters.ParameterStateModelType source)
            : base(parent)
        {
            if (parent == null)
            {
                throw new System.ArgumentException("Parent pointer shall not be null.");
            }

            this.parent = parent;

            // Library-state variant: the implementations are compared by their string forms.
            if (parent.Implementation.ToString() == source.Parent.Implementation.ToString())
            {
                this.defaultValue = source.defaultValue;
                this.instanceValue = source.instanceValue;
                this.IsSetByUser = source.IsSetByUser;
            }
            else
            {
                this.IsSetByUser = false;
                this.IsMaxSetByUser = false;
                this.IsMinSetByUser = false;
                this.DefaultMaxValue = source.MaxValue;
                this.DefaultMinValue = source.MinValue;
                this.defaultValue = source.instanceValue;
                this.instanceValue = source.instanceValue;
            }

            this.SetupStateAndBadgeColorManager(this);
        }

        #endregion Construction and Finalizing

        #region Properties

        /// <summary>
        /// Gets data type of parameter.
        /// </summary>
        public override ParameterDataType ParameterDataType {
            get {
                return ParameterDataType.ModelType;
            }
        }

        /// <summary>
        /// Gets or sets the ParameterType of this ParameterState.
        /// </summary>
        public override string ParameterType {
            get {
                return "Model Type";
            }

            set {
            }
        }

        /// <summary>
        /// Gets or sets the InvariantType.
        /// </summary>
        public override InvariantType InvariantType {
            get;
            set;
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Compile updates into parameter parent
        /// </summary>
        /// <param name="state">parameter to compile updates from</param>
        public override void CompileUpdates(ILmParameterState state) {
            var ps = (LibraryManagement.Engineering.Parameters.ParameterStateModelType)state;
            // The library's current instance value becomes the new default. The setter updates the
            // instance value when the user has not overridden it, and refreshes the badge.
            this.DefaultValue = ps.InstanceStringValue;
            this.ModelTypeChanged = true;
        }

        /// <summary>
        /// Sets the instance value.
        /// </summary>
        /// <param name="value">Model type value to be assigned</param>
        public override void SetInstanceValue(object value) {
            this.InstanceValue = (string)value;
        }

        /// <summary>
        /// Gets or sets the instance value, which is the value in use immediately before
        /// the model is compiled and run.
        /// </summary>
        public override object InstanceValue {
            get {
                return this.InstanceStringValue;
            }

            set {
                // The value counts as user-set only when it differs from the default, so assigning
                // the default clears the flag.
                this.IsSetByUser = !value.Equals(this.defaultValue);
                this.instanceValue = (string)value;
                this.ModelTypeChanged = true;
                this.UpdateBadgeColor();
            }
        }

        /// <summary>
        /// Gets or sets the default value.
        /// </summary>
        public override object DefaultValue {
            get {
                return this.defaultValue;
            }

            set {
                this.defaultValue = (string)value;
                // The instance value follows the new default only while the user has not
                // overridden it.
                if(!this.IsSetByUser) {
                    this.instanceValue = this.defaultValue;
                }

                this.ModelTypeChanged = true;
                this.UpdateBadgeColor();
            }
        }

        /// <summary>
        /// Test the model type for equivalence.
        /// </summary>
        /// <param name="expression">Ignored string -logic may be used for filtering strings.</param>
        /// <param name="obj">String to be tested against</param>
        /// <returns>True if the model types are the same</returns>
        public override bool TestEqual(string expression, string obj) {
            // The comparison is delegated to the parent's type-equivalence check rather than plain
            // string equality.
            return this.parent.TestSimObjectTypeEquivalence(this.InstanceStringValue, obj);
        }

        /// <summary>
        /// Test the model type for non-equivalence.
        /// </summary>
        /// <param name="expression">Ignored string - usage determined by derived classes.</param>
        /// <param name="obj">String to be tested against</param>
        /// <returns>True if the model types are not the same.</returns>
        public override bool TestNotEqual(string expression, string obj) {
            return !this.parent.TestSimObjectTypeEquivalence(this.InstanceStringValue, obj);
        }

        /// <summary>
        /// Gets the local string representation of this item.
        /// </summary>
        /// <returns>Local path value</returns>
        public override string GetLocalValue()
        {
            IParameterInstance instanceParam = this.Owner;

            // The short model name is returned only when neither the owner nor the resolved type
            // sits in the top library namespace. Otherwise the stored path is returned unchanged.
            if (!instanceParam.IsTopObjectLibraryNameSpace)
            {
                var modelType = SimObjectHelperMethods.FindLibrarySimObjectTypeFromRelativePath<IModelType>(instanceParam, (string)this.InstanceValue, null);

                if (modelType != null && !modelType.IsTopObjectLibraryNameSpace)
                {
                    return modelType.Name;
                }
            }

            return this.InstanceStringValue;
        }

        #endregion Methods
    } // End class
} // End namespace
