using System.Linq;
using System.Xml.Linq;

using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Engineering.Visitors;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.Solver.Interfaces;

namespace SimCentral.Server.LibraryManagement.Engineering.Curves
{
    /// <summary>
    /// A Curve Type
    /// </summary>
    public class CurveTypeVariable : SimObject, ICurveTypeVariable
    {
        /// <summary>
        /// The curve type tooltip
        /// </summary>
        private const string InvalidVarTypeTooltip = "Invalid Variable Type";

        /// <summary>
        /// variable type reference
        /// </summary>
        /// <remarks>This is a fleeting reference used in conjuction with StyleType. (No logic should be added)</remarks>
        private string dataType;
        /// <summary>
        /// Starts as the invalid-type text; AssignVarTypeDefaults clears it only when DataType
        /// names a known variable type, so a non-empty value marks an unresolved DataType.
        /// </summary>
        private string varTypeStatusToolTip;

        /// <summary>
        /// Initializes a new instance of the CurveTypeVariable class
        /// </summary>
        public CurveTypeVariable(ISimObject owner, string name, CurveVariableType variableType)
            : base(owner, name, ItemTypes.Variable)
        {
            // A new variable counts as being in error until a recognised DataType is assigned,
            // because VarTypeError is true whenever this text is non-empty.
            varTypeStatusToolTip = InvalidVarTypeTooltip;
            this.CurveVariableType = variableType;
        }

        /// <summary>
        /// Clone constructor
        /// </summary>
        /// <param name="owner">the new owner</param>
        /// <param name="name">the new name</param>
        /// <param name="source">the source property</param>
        internal CurveTypeVariable(ISimObject owner, string name, CurveTypeVariable source)
            : base(owner, name, source, ItemTypes.Variable)
        {
            CurveVariableType = source.CurveVariableType;
            // Assigning through the property runs AssignVarTypeDefaults, which can overwrite
            // DisplayUnits and the tooltip, so the copies of those two fields must come after this
            // line.
            DataType = source.dataType;
            DisplayUnits = source.DisplayUnits;
            InterpolationType = source.InterpolationType;
            // Copied after DataType so the clone keeps the source's status, including an invalid
            // state, rather than the one the setter just computed.
            varTypeStatusToolTip = source.varTypeStatusToolTip;
            this.CommonImage = source.CommonImage;
            this.ShowCurveSet = source.ShowCurveSet;
        }

        #region Public Properties

        /// <summary>
        /// Gets or sets the Variable Type style as a string this is used for Xml serialize and de-sererialize
        /// </summary>
        public string DataType
        {
            get
            {
                return dataType;
            }

            set
            {
                // Defaults are applied only when the value changes, so setting the same type again
                // keeps DisplayUnits the user may have edited.
                if (dataType != value)
                {
                    dataType = value;
                    AssignVarTypeDefaults();
                }
            }
        }

        /// <summary>
        /// Gets or sets the style to group the range information for the variable
        /// </summary>
        public string DisplayUnits { get; set; }

        /// <summary>
        /// Gets or sets the Interpolation Method for this variable type
        /// </summary>
        public InterpolationType InterpolationType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the related variables of the curves for this curve type should share a common image
        /// </summary>
        public bool CommonImage { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to show all the curves in this type on the generated set
        /// </summary>
        public bool ShowCurveSet { get; set; }
        #endregion

        /// <summary>
        /// Gets the curve variable type of this variable
        /// </summary>
        public CurveVariableType CurveVariableType
        {
            get;
            private set;
        }

        public string VarTypeStatusToolTip 
        {
            get
            {
                return varTypeStatusToolTip;
            }
            set
            {
                varTypeStatusToolTip = value;
            }
        }

        /// <summary>
        /// Gets the units of all the curves for this CurveType.
        /// </summary>
        public string InternalUnit
        {
            get
            {
                // Returns null when the data type is unknown or unset, so callers must handle a
                // missing unit.
                VariableType vt = SystemVariableTypes.GetVariableTypeObject(dataType);

                if (vt == null)
                {
                    return null;
                }

                return vt.InternalUnit;
            }
        }

        /// <summary>
        /// Gets whether the CurveTypeVariable has a Variable Type Style error.
        /// </summary>
        /// <returns> true if VarTypeStatusToolTip is not empty, else false</returns>
        public bool VarTypeError
        {
            get 
            { 
                // An empty string means no error; null counts as no error too.
                return !string.IsNullOrEmpty(VarTypeStatusToolTip); 
            }
        }

        /// <summary>
        /// A template error here comes only from the variable type status.
        /// </summary>
        public override bool HasTemplateError
        {
            get 
            { 
                return VarTypeError; 
            }
        }

        #region IO

        /// <summary>
        /// Creates an instance of CurveTypeVariable from the xml element.
        /// </summary>
        /// <param name="owner">Should be an instance of ICurveType</param>
        /// <param name="element">The xml element.</param>
        /// <returns>A new instance of CurveTypeVariable</returns>
        public static CurveTypeVariable CreateFromXml(ISimObject owner, XElement element, CurveVariableType curveVariableType)
        {
            XNamespace ns = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
            string name = (string)element.Element(ns + "Name");

            // If the owner is not an ICurveType this stays null and a null goes to LoadFrom and
            // back to the caller.
            CurveTypeVariable returnMe = null;
            if (owner is ICurveType)
            {
                returnMe = new CurveTypeVariable(owner, name, curveVariableType);
                // Setting an empty string from the initial null goes through the setter, but
                // AssignVarTypeDefaults treats empty types as invalid, so the tooltip stays invalid until
                // the XML load supplies a type.
                returnMe.DataType = string.Empty;
            }

            LoadFromXmlVisitor.LoadFrom(returnMe, element);

            return returnMe;
        }

        #endregion

        #region Notification

        internal void AssignVarTypeDefaults()
        {
            VariableType varType;
            // A lookup that fails leaves DisplayUnits as they were and marks the type as invalid.
            if (!string.IsNullOrEmpty(DataType) && SystemVariableTypes.VariableTypes != null && SystemVariableTypes.VariableTypes.TryGetValue(DataType, out varType))
            {
                // Selecting a type resets the display units to that type's internal unit.
                DisplayUnits = varType.InternalUnit;
                varTypeStatusToolTip = string.Empty;
            }
            else
            {
                varTypeStatusToolTip = InvalidVarTypeTooltip;
            }
        }
        #endregion

        #region Visitor Pattern

        /// <summary>
        /// Accepts an instance of <see cref="ISimObjectBaseVisitor"/> and visits the CurveTypeVariable.
        /// </summary>
        /// <param name="visitor">Visitor object.</param>
        public override void Accept(ISimObjectBaseVisitor visitor)
        {
            base.Accept(visitor);
            // The visitor is cast with "as", so a visitor that is not an ILmSimObjectVisitor
            // becomes null before VisitCurveTypeVariable uses it.
            this.VisitCurveTypeVariable(visitor as ILmSimObjectVisitor);
        }

        /// <summary>
        /// Visits this instance.
        /// </summary>
        /// <param name="visitor">Visitor instance.</param>
        public void VisitCurveTypeVariable(ILmSimObjectVisitor visitor)
        {
            visitor.VisitCurveTypeVariable(this);
        }

        #endregion

        /// <summary>
        /// Will create an instance copy of this
        /// </summary>
        /// <param name="parent">The owner of the created object</param>
        /// <param name="newName">The name of the created object</param>
        /// <returns>The copy</returns>
        public override ISimObject CopyItem(ISimObject parent, string newName)
        {
            return new CurveTypeVariable(parent, newName, this);
        }

        #region ICurveTypeVariable Explicit Members
        string ICurveTypeVariable.ErrorHistory 
        { 
            get 
            { 
                return base.ErrorHistory; 
            } 
        }

        /// <summary>
        /// The explicit members below forward to the base class so the interface can reach these
        /// members without making them public on the class.
        /// </summary>
        void ICurveTypeVariable.SetNeedsSolveAnalyzeForTopObject(bool solveRequired, bool analyzeRequired, bool validateFlowsheetEquationsRequired)
        {
            base.SetNeedsSolveAnalyzeForTopObject(solveRequired, analyzeRequired, validateFlowsheetEquationsRequired);
        }

        void ICurveTypeVariable.AddErrorMessage(string message)
        {
            base.AddErrorMessage(message);
        }

        bool ICurveTypeVariable.StopIntegratingTopObject()
        {
            return base.StopIntegratingTopObject();
        }

        T ICurveTypeVariable.GetDescendent<T>(string path)
        {
            return base.GetDescendent<T>(path);
        }
        #endregion
    }
}
