using Ixvoto.Utilities;
using Ixvoto.Utilities.Errors;
using SimCentral.Client.DataServices.Interfaces;
using System;
using Ixvoto.Utilities.NotificationObjects;
using Newtonsoft.Json.Linq;
using System.Globalization;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.DataModel.Abstract;

namespace SimCentral.Client.DataServices.DataModel
{
    /// <summary>
    /// The EquationElement for the Equation element. 
    ///     Equation
    ///         EquationElement (this calls)
    ///             Formula
    /// This represents the index of the equation array:
    /// comp_list usage shows indexes in equation element name
    /// comp_list = A,B,C
    /// Concentration[A] = ...
    /// Concentration[B] = ...
    /// Concentration[C] = ...
    /// {
    ///     Concentration[A] = ...
    ///     Concentration[B] = ...
    ///     Concentration[C] = ...
    /// }.
    ///             
    /// </summary>
    public sealed class EquationElement : SimObjectElement, IInternalEquationElement, IDataPointsEntity
    {
        #region Constructors
        /// <summary>
        /// create an simulation object element of reference.
        /// </summary>
        /// <param name="owner">Owner of equation.</param>
        /// <param name="index">index of the equation element.</param>
        public EquationElement(IEquation owner, int index) : base(owner, null)
        {
            // The single-argument constructor leaves Name null, so name lookups and comp-list
            // naming never match this element.
            this.owner = owner;
            this.Index = index;
        }
        
        /// <summary>
        /// create an simulation object element of reference.
        /// </summary>
        /// <param name="owner">Owner of equation.</param>
        /// <param name="index">index of the equation element.</param>
        /// <param name="name">Name of equation element.</param>
        public EquationElement(IEquation owner, int index, string name) : base(owner, null)
        {
            this.owner = owner;
            this.Index = index;
            this.Name = name;
        }
        #endregion Constructors

        #region Properties
        /// <summary>
        /// Gets the name of the equation element.
        /// </summary>
        public string EquationElementName
        {
            get
            {
                // A comp-list element is named by its component, e.g. "Eq[A]"; otherwise by its
                // 1-based position, e.g. Index 0 gives "Eq[1]".
                if (Owner.IsCompList)
                {
                    return string.Format(CultureInfo.CurrentCulture, "{0}{1}{2}{3}", Owner.Name, "[", this.Name, "]");
                }
                
                return string.Format(CultureInfo.CurrentCulture, "{0}{1}{2}{3}", Owner.Name, "[", (Index + 1), "]");        
            }
        }

        /// <summary>
        /// Gets the Equation owner of this equation element.
        /// </summary>
        public IEquation Owner
        {
            get
            {
                return owner;
            }
        }

        /// <summary>
        /// Gets or sets the badge color for the equation element in the GUI.
        /// </summary>
        public BadgeColor BadgeColor
        {
            get
            {
                return badgeColor;
            }
            set
            {
                if (badgeColor != value)
                {
                    badgeColor = value;
                    // Notifies only on a real change, so repeated server values cause no UI churn.
                    OnPropertyChanged("BadgeColor");
                }
            }
        }

        /// <summary>
        /// Gets and sets the error Boolean. This must align with the server's equation object error flag.
        /// </summary>
        public bool Error
        {
            get
            {
                return error;
            }
            set
            {
                if (error != value)
                {
                    error = value;
                    // Also raises "IsError" as a notification name, matching the equation.
                    OnPropertyChanged("Error");
                    OnPropertyChanged("IsError");
                }
            }
        }

        /// <summary>
        /// Gets and sets the string reference to the formula
        /// </summary>
        public string Formula
        {
            get
            {
                return formula ?? string.Empty;
            }
            set
            {
                if (formula != value)
                {
                    formula = value;
                    OnPropertyChanged("Formula");
                }
            }
        }

        /// <summary>
        /// Gets and sets the object[] variables names.
        /// </summary>
        public JArray VariableNames
        {
            get
            {
                return variableNames;
            }
            set
            {
                // Compares by reference, so replacing the array with a new array of equal content
                // still raises a notification.
                if (!ReferenceEquals(variableNames, value))
                {
                    variableNames = value;
                    OnPropertyChanged("VariableNames");
                }
            }
        }

        /// <summary>
        /// Gets and sets the ToolTip of the equation element.
        /// </summary>
        public string ToolTip
        {
            get
            {
                return this.tooltip;
            }
            set
            {
                if (tooltip != value)
                {
                    tooltip = value;
                    this.OnPropertyChanged("ToolTip");
                }
            }
        }

        /// <summary>
        /// Gets and sets the ErrorType of the equation element.
        /// </summary>
        public string ErrorType
        {
            get
            {
                return this.errorType;
            }
            set
            {
                if (errorType != value)
                {
                    errorType = value;
                    OnPropertyChanged("ErrorType");
                }
            }
        }

        /// <summary>
        /// Gets/sets the IDataAndIBrowse Get&Set protocol.
        /// </summary>
        public long ObjectKey { get; set; }

        /// <summary>
        /// Gets and sets the index of this equation element.
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Gets the object errors system.
        /// </summary>
        /// <value>
        /// The errors.
        /// </value>
        public IErrorInfoCollection ErrorList
        {
            get
            {
                return this.errorList;
            }
        }

        #endregion Properties
         
        #region Methods

        /// <summary>
        /// Cleans up references.
        /// </summary>
        public override void CleanReferences()
        {
            // Clears the owner before notifying, so handlers for "ReferenceCleanUp" see a null
            // Owner; EquationElementName then throws if read.
            this.owner = null;
            OnPropertyChanged("ReferenceCleanUp");
            base.CleanReferences();
        }

        /// <summary>
        /// Immediately before the sim object is deleted.
        /// </summary>
        public void PreDelete()
        {
            // NOTE Keep this low cost and simple...
            if (errorList != null)
            {
                errorList.Clear();
                // After PreDelete the error list is null, so a later UpdateErrors or ProcessUpdate
                // call throws; PreDelete must come last.
                errorList = null;
            }
        }

        /// <summary>
        /// Updates the errors from confirmation.
        /// </summary>
        /// <param name="errorInfo">The error information.</param>
        public void UpdateErrors(IErrorInfo<ModelErrorType> errorInfo)
        {
            if (errorInfo == null)
            {
                return;
            }

            // Same mapping as the owning equation: any error type other than Valid sets the error
            // flag.
            Error = (errorInfo.ErrorType) != ModelErrorType.Valid;
            ErrorType = errorInfo.ErrorType.ToString();
            ToolTip = errorInfo.Tooltip;
            ErrorList.ProcessUpdate(errorInfo);
            // Raised unconditionally so the error list binding refreshes after every update.
            OnPropertyChanged("ErrorList");
        }

        #endregion Method Functions

        #region Private Data

        /// <summary>
        /// Owner of the equation element.
        /// </summary>
        private IEquation owner;

        /// <summary>
        /// Member variable indicating if the element is in error.
        /// </summary>
        private bool error;

        /// <summary>
        /// This is the string reference to the formula
        /// </summary>
        private string formula;

        /// <summary>
        /// ErrorType of the equation elements.
        /// </summary>
        private string errorType;

        /// <summary>
        /// Gets property to access the equation error informtion.
        /// </summary>
        private IErrorInfoCollection errorList = new ErrorInfoCollection();

        /// <summary>
        /// Badge Color (in a toolbar) used to contain information about the equation 
        /// such as Arrayed,Square,UnderDetermined, OverDetermined, Under-Range,Over-Range,Warning,Invalid.
        /// </summary>
        private BadgeColor badgeColor;

        /// <summary>
        /// Toll Tip for the Equation Element
        /// </summary>
        private string tooltip;

        /// <summary>
        /// Variables that are attached to an equation form a list of variableNames
        /// and are sent to the server in the equaiton
        /// </summary>
        private JArray variableNames;
        #endregion Private Data

    }
}
