/*
 * Wraps one solver-side equation object for an owning Equation, and keeps the formula text, an
 * optional library template, index names and a leaf error state in step with it. Each constructor
 * first records the owner and any structural error carried by its source. It then builds the
 * solver equation either from the formula through SetupSolnEquation, or through a
 * SolutionEngineFactory overload followed by EquationDataInitializer. Error changes in the solver
 * equation reach the LeafErrorState through a callback, which is rewired each time the solver
 * equation is replaced. Parser failures are recorded as state rather than thrown, and child error
 * notifications are forwarded to the owner's error report.
 */
namespace SimCentral.Server.SimulationBuilding.Engineering.Equations
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using EquationStructure = SimCentral.Server.LibraryManagement.Engineering.Equations.EquationTemplate;
    using Ixvoto.Math;
    using Ixvoto.Utilities;
    using NextGenServices.Contract.ISimSessionService.Messages;
    using Shared;
    using SimCentral.Server.SimulationBuilding.Engineering.Errors;
    using SimCentral.Server.SimulationBuilding.Engineering.Visitors;
    using SimCentral.Server.LibraryManagement.Engineering.Equations;
    using SimCentral.Server.LibraryManagement.Interfaces;
    using SimCentral.Server.Solver.Interfaces;
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using SolutionEngine.Factory;
    using Ixvoto.WWTG.Objects;

    /// <summary>
    /// Defines the <see cref="EquationData" />
    /// </summary> 
    [DebuggerDisplay("{Name} {Formula} Equation Data")]
    public class EquationData : IErrorReport
    {
        
        /// <summary>Defines the owner</summary>
        private Equation owner;

        /// <summary>Defines the formula</summary>
        private string formula;

        #region Serialized Properties
        
        /// <summary>Defines the solnEquation</summary>
        [NonSerialized]
        private ISolnEquation solnEquation;
        
        /// <summary>Defines the solutionEquationError</summary>
        private bool solutionEquationError;
        
        /// <summary>Defines the solutionEquationMessage</summary>
        private string solutionEquationMessage;
        
        /// <summary>Defines the equationTemplate</summary>
        private readonly EquationStructure equationTemplate;

        /// <summary>Defines the errorState</summary>
        [NonSerialized]
        private LeafErrorState errorState;

        /// <summary>Defines the solutionEngineFactory</summary>
        [NonSerialized]
        private ISolutionEngineFactory solutionEngineFactory;
        #endregion

        /// <summary>Defines the hasSyntaxError</summary>
        private bool hasSyntaxError;

        /// <summary>Initializes a new instance of the <see cref="EquationData"/> class.</summary>
        /// <param name="owner">The owner<see cref="Equation"/></param>
        /// <param name="formula">The formula<see cref="string"/></param>
        /// <param name="source">The source<see cref="EquationStructure"/></param>
        public EquationData(Equation owner, string formula, EquationStructure source)
            : this(owner, formula, source, SolutionEngineFactory.Instance)
        {
        }

        // Called when adding an equation
        /// <summary>Initializes a new instance of the <see cref="EquationData"/> class.</summary>
        /// <param name="owner">The owner<see cref="Equation"/></param>
        /// <param name="formula">The formula<see cref="string"/></param>
        /// <param name="source">The source<see cref="EquationStructure"/></param>
        /// <param name="solutionEngineFactory">The solutionEngineFactory<see cref="ISolutionEngineFactory"/></param>
        private EquationData(Equation owner, string formula, EquationStructure source, ISolutionEngineFactory solutionEngineFactory)
        {
            // The error state must exist first, because setting ParserErrorStatus during
            // SetupSolnEquation writes into it.
            this.errorState = new LeafErrorState(this);
            this.solutionEngineFactory = solutionEngineFactory;
            this.owner = owner;
            this.formula = formula;
            // -1 is kept when no index is given; the copy constructor below takes an explicit
            // index instead.
            this.Index = -1;
            this.equationTemplate = source;
            // The template's structural error and message are captured before SetupSolnEquation
            // runs. Since no solver equation exists yet, its reset block is skipped and these
            // values are applied to the newly built equation.
            if ((source != null) && (((LmEquation)source).SolnEquation != null))
            {
                this.solutionEquationError = ((LmEquation)source).SolnEquation.HasStructuralError;
                this.solutionEquationMessage = ((LmEquation)source).SolnEquation.ErrorMessage;
            }

            this.SetupSolnEquation();
        }

        /// <summary>Initializes a new instance of the <see cref="EquationData"/> class. Called when downloading and updating the server model</summary>
        /// <param name="owner">The owner<see cref="Equation"/></param>
        /// <param name="index">The index<see cref="int"/></param>
        /// <param name="source">The source<see cref="EquationData"/></param>
        public EquationData(Equation owner, int index, EquationData source)
            : this(owner, index, source, SolutionEngineFactory.Instance)
        {
        }

        // Called when downloading and updating the server model
        /// <summary>Initializes a new instance of the <see cref="EquationData"/> class.</summary>
        /// <param name="owner">The owner<see cref="Equation"/></param>
        /// <param name="index">The index<see cref="int"/></param>
        /// <param name="source">The source<see cref="EquationData"/></param>
        /// <param name="solutionEngineFactory">The solutionEngineFactory<see cref="ISolutionEngineFactory"/></param>
        public EquationData(Equation owner, int index, EquationData source, ISolutionEngineFactory solutionEngineFactory)
        {
            this.errorState = new LeafErrorState(this);
            this.solutionEngineFactory = solutionEngineFactory;
            this.owner = owner;
            // The field is set first, so the Formula assignment below finds an equal value and
            // returns early; the solver equation is built once, by SetupSolnEquation at the end.
            this.formula = source.formula;
            this.Index = index;
            this.IndexName = source.IndexName;
            this.Formula = source.Formula;
            this.equationTemplate = source.equationTemplate;
            // Copies the source's current structural error so the rebuilt equation starts with the
            // same solved status.
            if (source.SolnEquation != null)
            {
                this.solutionEquationError = source.SolnEquation.HasStructuralError;
                this.solutionEquationMessage = source.SolnEquation.ErrorMessage;
            }

            this.SetupSolnEquation();
        }
      
        /// <summary>Initializes a new instance of the <see cref="EquationData"/> class.</summary>
        /// <param name="owner">The owner<see cref="Equation"/></param>
        /// <param name="name">The name<see cref="string"/></param>
        /// <param name="baseEquation">The baseEquation<see cref="ISolnEquation"/></param>
        /// <param name="indexName">The indexName<see cref="string"/></param>
        /// <param name="iteratorVarNames">The iteratorVarNames<see cref="Dictionary{string, Tuple{string, bool}}"/></param>
        public EquationData(Equation owner, string name, ISolnEquation baseEquation, string indexName, Dictionary<string, Tuple<string, bool>> iteratorVarNames)
        {
            // Initialize sets the owner, the index name and the base equation's error flags, so
            // Owner is usable on the next line.
            var solnFactory = this.Initialize(owner, baseEquation, indexName);
            
            // The factory builds the solver equation directly, so SetupSolnEquation is not used
            // here; EquationDataInitializer then wires the error callback and shares the formula
            // string.
            this.solnEquation = solnFactory.SolnEquationFactory(Owner.EquationPrefix, name, baseEquation, indexName, iteratorVarNames);
            this.EquationDataInitializer();
        }

        // Creates an equation data for replacing containerized variable
        /// <summary>Initializes a new instance of the <see cref="EquationData"/> class.</summary>
        /// <param name="owner">The owner<see cref="Equation"/></param>
        /// <param name="name">The name<see cref="string"/></param>
        /// <param name="baseEquation">The baseEquation<see cref="ISolnEquation"/></param>
        /// <param name="varData">The varData<see cref="Dictionary{string, IVariableInfo}"/></param>
        /// <param name="indexName">The indexName<see cref="string"/></param>
        /// <param name="equationExpansionType">The equationExpansionType<see cref="int"/></param>
        /// <param name="multiPortConnectors">The multiPortConnectors<see cref="Dictionary{string, List{string}}"/></param>
        /// <param name="iteratorVarNames">The iteratorVarNames<see cref="Dictionary{string, Tuple{string, bool}}"/></param>
        public EquationData(Equation owner, string name, ISolnEquation baseEquation, Dictionary<string, IVariableInfo> varData, string indexName, int equationExpansionType, Dictionary<string, List<string>> multiPortConnectors, Dictionary<string, Tuple<string, bool>> iteratorVarNames = null)
        {
            var solnFactory = this.Initialize(owner, baseEquation, indexName);

            bool hasError;

            (this.solnEquation, hasError) =
                solnFactory.SolnEquationFactory(Owner.EquationPrefix, name, baseEquation, varData, indexName, equationExpansionType, multiPortConnectors, iteratorVarNames);
            // The boolean returned alongside the equation by the factory is stored on the owner as
            // it comes.
            owner.CanEquationBePartOfSolution = hasError;
            this.EquationDataInitializer();
        }

        /// <summary>Initializes a new instance of the <see cref="EquationData"/> class.</summary>
        /// <param name="owner">The owner<see cref="Equation"/></param>
        /// <param name="baseEquation">The baseEquation<see cref="ISolnEquation"/></param>
        /// <param name="totalizedVarNames">The totalizedVarNames<see cref="IDictionary{string, IList{string}}"/></param>
        public EquationData(Equation owner, ISolnEquation baseEquation, IDictionary<string, IList<string>> totalizedVarNames)
        {
            var solnFactory = this.Initialize(owner, baseEquation, null);
            // The owner must be an EquationInstance here, otherwise the cast throws
            // InvalidCastException.
            var owningEquationInstance = (EquationInstance)Owner;

            this.solnEquation = solnFactory.SolnEquationFactory(owningEquationInstance.EquationPrefix, baseEquation, totalizedVarNames);
            // The template comes from the owning instance rather than from a parameter, so
            // TemplateSolnEquation matches the owner.
            this.equationTemplate = owningEquationInstance.EquationTemplate;
            owner.CanEquationBePartOfSolution = true;
            this.EquationDataInitializer();
        }
        /// <summary>Gets a value indicating whether EquationError</summary>
        public bool EquationError
        {
            // True when parsing failed, when no solver equation exists, or when the solver
            // equation has a message and its error type is anything except IncorrectEntryFromUser;
            // a user-entry message alone does not count.
            get { return ParserErrorStatus || SolnEquation == null || (SolnEquation.EquationErrorType != ErrorType.IncorrectEntryFromUser && (!string.IsNullOrEmpty(SolnEquation.ErrorMessage))); }
        }
        /// <summary>The EquationDataInitializer</summary>
        private void EquationDataInitializer()
        {
            try
            {
                // Parser state is cleared first; the ParserErrorStatus setter reports NoError only
                // when no solution equation error is stored.
                ParserErrorMessage = string.Empty;
                ParserErrorStatus = false;

                UpdateTheErrorStateOfSolutionEquation();
                // The formula string is swapped for the one returned by the strings manager, and
                // the same instance is given to the solver equation, so equal formulas share one
                // string.
                var returnedString = owner.GetStringsManager().AddOrGetFormula(solnEquation.Formula);
                this.formula = returnedString;
                this.solnEquation.SetFormulaToAvoidDuplicateString(returnedString);

                owner.SetNeedsSolveAnalyzeForTopObject(true);
            }
            catch (Ixvoto.Math.Parser.ParserException e)
            {
                // A parse failure here leaves the solver equation in place but marks the top
                // object as not needing a solve analysis.
                owner.SetNeedsSolveAnalyzeForTopObject(false);

                ParserErrorMessage = e.ToSummaryString();
                ParserErrorStatus = true;
            }
        }

        /// <summary>The UpdateTheErrorStateOfSolutionEquation</summary>
        private void UpdateTheErrorStateOfSolutionEquation()
        {
            // Routing the solver equation's error changes into the leaf error state keeps this
            // object's reported errors current after construction.
            this.solnEquation.ErrorStateChangedCallback = errorState.SetError;
            solnEquation.HasStructuralError = solutionEquationError;
            // A stored error is reported as LpFailure with the stored message; otherwise NoError
            // with an empty message.
            SetSolvedStatus(solutionEquationError, solutionEquationMessage);
        }

        /// <summary>The Initialize</summary>
        /// <param name="owner">The owner<see cref="Equation"/></param>
        /// <param name="baseEquation">The baseEquation<see cref="ISolnEquation"/></param>
        /// <param name="indexName">The indexName<see cref="string"/></param>
        /// <returns>The <see cref="SolutionEngineFactory"/></returns>
        private SolutionEngineFactory Initialize(Equation owner, ISolnEquation baseEquation, string indexName)
        {
            // Always uses the singleton factory, so these constructors cannot be given a different
            // factory as the first ones can.
            var solnFactory = SolutionEngineFactory.Instance;

            this.errorState = new LeafErrorState(this);
            this.solutionEngineFactory = solnFactory;
            this.owner = owner;
            this.Index = -1;
            this.IndexName = indexName;
            // Without a base equation the error flag stays false and the message null.
            if (baseEquation != null)
            {
                this.solutionEquationError = baseEquation.HasStructuralError;
                this.solutionEquationMessage = baseEquation.ErrorMessage;
            }

            return solnFactory;
        }

        /// <summary>Sets the solved status</summary>
        /// <param name="hasError">True if has error</param>  
        /// <param name="msg">The msg<see cref="string"/></param> 
        private void SetSolvedStatus(bool hasError, string msg)
        {
            if (hasError)
            {
                this.solnEquation.SetSolvedStatus(ErrorType.LpFailure, msg);
            }
            else
            {
                this.solnEquation.SetSolvedStatus(ErrorType.NoError, string.Empty);
            }
        }

        /// <summary>The PreDelete</summary>
        public void PreDelete()
        {
            // The callback is detached before PreDelete so later state changes in the solver
            // equation no longer reach this error state.
            if (solnEquation != null)
            {
                solnEquation.ErrorStateChangedCallback = null;
                solnEquation.PreDelete();
            }
        }

        /// <summary>Gets or sets the BadgeColor</summary>
        public string BadgeColor { get; set; }

        /// <summary>Gets the IndexName</summary>
        public string IndexName { get; private set; }

        /// <summary>Gets or sets the TargetIndexName</summary>
        public string TargetIndexName { get; set; }

        /// <summary>Gets the EquationErrorType</summary>
        public ErrorType EquationErrorType
        {
            get 
            {
                // Incompatibility is reported for parse failures and for a missing solver
                // equation, before the solver equation is consulted.
                return ParserErrorStatus || solnEquation == null ? ErrorType.Incompatibility : solnEquation.EquationErrorType;
            }
        }
        
        /// <summary>Gets the FlattenName</summary>
        public string FlattenName 
        { 
            get
            {
                // Without an owner the name falls back to the solver equation's own name, or to
                // empty.
                if (owner == null)
                {
                    return solnEquation == null ? string.Empty :  solnEquation.Name;
                }
                string innerName = owner.FlattenName();

                // For container and iterator vector types the index is appended in brackets, with
                // TargetIndexName taking priority over IndexName. For example, owner name "E1"
                // with an empty TargetIndexName and IndexName "2" gives "E1[2]", and with both
                // empty gives "E1".
                switch (VarDataVectorType)
                {
                    case ArraySupportVectorType.ContainerEquation:
                    case ArraySupportVectorType.VariableHavingContainerizedVariable:
                    case ArraySupportVectorType.VariableHavingIteratorVariable:
                        if (!string.IsNullOrEmpty(this.TargetIndexName))
                        {
                            return innerName + "[" + TargetIndexName + "]";
                        }
                        else if (!string.IsNullOrEmpty(this.IndexName))
                        {
                            return innerName + "[" + IndexName + "]";
                        }
                        else
                        {
                            return innerName;
                        }
                }

                // Basic variables with no index keep the owner's flattened name.
                if (string.IsNullOrEmpty(IndexName))
                {
                    return innerName;
                }

                // The owner must be an EquationInstance here; the bracketed name is built only
                // when it has container or iterator variables.
                var equationInstance = (EquationInstance)owner;
                if (equationInstance.HasContainerVariables || equationInstance.HasIteratorVariables)
                {
                    if (!string.IsNullOrEmpty(this.TargetIndexName))
                    {
                        return innerName + "[" + TargetIndexName + "]";
                    }
                    else if (!string.IsNullOrEmpty(this.IndexName))
                    {
                        return innerName + "[" + IndexName + "]";
                    }
                }

                // Otherwise the solver equation's name is used, which is empty when no solver
                // equation exists.
                return Name;
            }
        }

        /// <summary>Gets the UniqueIndexName</summary>
        public string UniqueIndexName
        {
            get
            {

                // The target index, when set, replaces the ordinary index, matching the choice
                // made in FlattenName.
                if (!string.IsNullOrEmpty(this.TargetIndexName))
                {
                    return TargetIndexName;
                }
                return IndexName;
            }
        }   
     
        /// <summary>Gets or sets the Formula</summary>
        public string Formula
        {
            get
            {
                return formula;
            }

            set
            {
                // Skipping equal values avoids rebuilding an unchanged formula and resetting its
                // error state.
                if (formula == value)
                {
                    return;
                }

                formula = value;
                // The rebuild records parse errors in ParserErrorStatus instead of throwing; only
                // ArgumentNullException escapes.
                SetupSolnEquation();
            }
        }
        
        /// <summary>Gets or sets the Index</summary>
        public int Index { get; set; }
        
        /// <summary>Gets the Name</summary>
        public string Name
        {
            get 
            {
                if (SolnEquation == null)
                {
                    return string.Empty;
                }
                return SolnEquation.Name;
            }
        }

        /// <summary>Gets the Owner</summary>
        public Equation Owner
        {
            get
            {
                return owner;
            }
        }
        
        /// <summary>Gets the ParentOwner</summary>
        public ISimObject ParentOwner
        {
            get 
            { 
               // Requires Owner to be set; returns the owner's own owner.
               return Owner.Owner;
            }
        }

        /// <summary>Gets the ParserErrorMessage</summary>
        public string ParserErrorMessage { get; private set; }

        /// <summary>Gets or sets the ParserErrorStatus</summary>
        public bool ParserErrorStatus
        {
            get 
            { 
                return this.hasSyntaxError; 
            }

            set
            {
                hasSyntaxError = value;

                // Clearing a parser error reports NoError only when no solution equation error is
                // stored, so a structural error is not hidden.
                if (value)
                {
                    errorState.SetError(SolutionEngineErrorState.FormulaParsingError);
                }
                else if (!this.SolutionEquationError)
                {
                    errorState.SetError(SolutionEngineErrorState.NoError);
                }
            }
        }
        
        /// <summary>Gets or sets the SolnEquation</summary>
        public ISolnEquation SolnEquation
        {
            get { return solnEquation; }
            set 
            {
                // The value must not be null, since it is dereferenced right away to apply the
                // stored structural flag and the error callback.
                solnEquation = value;
                this.solnEquation.HasStructuralError = solutionEquationError;
                this.solnEquation.ErrorStateChangedCallback = errorState.SetError;
            }
        }

        /// <summary>Gets or sets a value indicating whether SolutionEquationError</summary>
        public bool SolutionEquationError
        {
            get { return solutionEquationError; }
            set { solutionEquationError = value; }
        }

        /// <summary>Gets or sets the SolutionEquationMessage</summary>
        public string SolutionEquationMessage
        {
            get
            {
                return solutionEquationMessage;
            }
            set
            {
                solutionEquationMessage = value;
            }
        }

        /// <summary>Gets the ToolTip</summary>
        public string ToolTip
        {
            get
            {
                // A parser message takes priority over the solver equation's message.
                // Whitespace-only solver messages are ignored, and null is returned when neither
                // applies.
                if (!string.IsNullOrEmpty(ParserErrorMessage))
                {
                    return ParserErrorMessage;
                }
                else if (solnEquation != null && !string.IsNullOrWhiteSpace(((ISolnEquation)solnEquation).ErrorMessage))
                {
                    return ((ISolnEquation)solnEquation).ErrorMessage;
                }
                return null;
            }
        }

        /// <summary>Gets the VarDataVectorType</summary>
        public ArraySupportVectorType VarDataVectorType
        {
            get
            {
                // Only variables whose second item is empty count, and the checks run in priority
                // order. For example, with both a VariableHavingContainerizedVariable and a
                // VariableHavingIteratorVariable entry, VariableHavingContainerizedVariable is
                // returned.
                if (owner.Variables.Any(itemVar => itemVar.Item1.VariableVectorType == ArraySupportVectorType.ContainerEquation && string.IsNullOrEmpty(itemVar.Item2)))
                {
                    return ArraySupportVectorType.ContainerEquation;
                }
                else if (owner.Variables.Any(itemVar => itemVar.Item1.VariableVectorType == ArraySupportVectorType.VariableHavingContainerizedVariable && string.IsNullOrEmpty(itemVar.Item2)))
                {
                    return ArraySupportVectorType.VariableHavingContainerizedVariable;
                }
                else if (owner.Variables.Any(itemVar => itemVar.Item1.VariableVectorType == ArraySupportVectorType.VariableHavingIteratorVariable && string.IsNullOrEmpty(itemVar.Item2)))
                {
                    return ArraySupportVectorType.VariableHavingIteratorVariable;
                }
                else
                {
                    return ArraySupportVectorType.BasicVariable;
                }
            }
        }

        /// <summary>The GetVariableNames</summary>
        /// <returns>The <see cref="List{string}"/></returns>
        public List<string> GetVariableNames()
        {
            List<string> names = new List<string>();
            if (this.SolnEquation != null)
            {
                var rootPrefix = Owner.EquationPrefix;
                int prefixLength = 0;
                if (rootPrefix != null)
                {
                    // The extra 1 also removes the separator after the prefix, so with prefix
                    // "FS1", "FS1.T1" becomes "T1". With no prefix the whole name is kept.
                    prefixLength = rootPrefix.Length + 1;
                }
                foreach (string variableName in SolnEquation.OriginalVarNamesInEquation)
                {
                    //Remove variables which don't have root prefix
                    if (variableName.Contains(".", StringComparison.OrdinalIgnoreCase))
                    {
                        names.Add(variableName.Substring(prefixLength));
                    }
                }
            }
            return names;
        }

        /// <summary>The ClearParserError</summary>
        /// <returns>The <see cref="bool"/></returns>
        public bool ClearParserError()
        {
            // Returns the status before clearing, so the caller can tell whether anything changed.
            bool result = ParserErrorStatus;
            ParserErrorStatus = false;
            return result;
        }

        /// <summary>The ProcessRename</summary>
        public void ProcessRename()
        {
            // Dropping the reference first makes SetupSolnEquation skip its reset block, so the
            // stored structural error and message carry over, and FlattenName's last fallback
            // yields an empty name.
            solnEquation = null;
            SetupSolnEquation();
        }

        /// <summary>The SetParserError</summary>
        /// <param name="message">The message<see cref="string"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public bool SetParserError(string message)
        {
            // Returns the status before setting, so the caller can tell whether the error is new.
            bool ret = ParserErrorStatus;
            ParserErrorMessage = message;
            ParserErrorStatus = true;
            return ret;
        }

        /// <summary>The AddErrorForParserException</summary>
        private void AddErrorForParserException()
        {
            errorState.SetError(SolutionEngineErrorState.FormulaParsingError);
        }

        /// <summary>The SetupSolnEquation</summary>
        private void SetupSolnEquation()
        {
            // An empty formula records a parse error and leaves no solver equation.
            if (this.CheckFormulaVaidation(formula))
            {
                try
                {
                    ParserErrorMessage = string.Empty;
                    ParserErrorStatus = false;

                    // When an existing solver equation is replaced, the error state and stored
                    // error are reset and its callback is detached so it no longer reports here.
                    if (solnEquation != null)
                    {
                        errorState.Clear();
                        solutionEquationError = false;
                        solutionEquationMessage = "";
                        solnEquation.ErrorStateChangedCallback = null;
                    }

                    // The formula is parsed only when there is no template, the template has no
                    // solver equation, or the formula differs from the template's; otherwise the
                    // template's solver equation is reused. The last argument tells whether the
                    // owner's owner is a flowsheet.
                    if ((equationTemplate == null) || (((LmEquation)equationTemplate).SolnEquation == null) || (formula != ((LmEquation)equationTemplate).Formula))
                    {
                        solnEquation = solutionEngineFactory.GetSolnEquation(owner.EquationPrefix, FlattenName, formula, ((Owner.Owner as IFlowsheet) != null));
                    }
                    else
                    {
                        solnEquation = solutionEngineFactory.GetSolnEquation(owner.EquationPrefix, FlattenName, ((LmEquation)equationTemplate).SolnEquation);
                    }

                    solnEquation.ErrorStateChangedCallback = errorState.SetError;
                    solnEquation.HasStructuralError = solutionEquationError;
                    SetSolvedStatus(solutionEquationError, solutionEquationMessage);
                    // A successful build marks the top object as needing a solve analysis.
                    owner.SetNeedsSolveAnalyzeForTopObject(true);
                }
                catch (ArgumentNullException)
                {
                    // The reference is cleared before rethrowing so no half-built solver equation
                    // remains.
                    solnEquation = null;
                    throw;
                }
                catch (Ixvoto.Math.Parser.ParserException e)
                {
                    // On a parse failure the solver equation is dropped and the summary text
                    // becomes the message shown by ToolTip.
                    solnEquation = null;
                    owner.SetNeedsSolveAnalyzeForTopObject(false);

                    ParserErrorMessage = e.ToSummaryString();
                    ParserErrorStatus = true;
                    AddErrorForParserException();
                }                
            }
        }

        /// <summary>The CheckFormulaVaidation</summary>
        /// <param name="formulaString">The formulaString<see cref="string"/></param>
        /// <returns>The <see cref="bool"/></returns>
        private bool CheckFormulaVaidation(string formulaString)
        {
            // Null and empty formulas are treated alike, with a fixed message.
            if (string.IsNullOrEmpty(formulaString))
            {
                solnEquation = null;
                owner.SetNeedsSolveAnalyzeForTopObject(false);
                ParserErrorMessage = "Equation formula is empty.";
                ParserErrorStatus = true;
                AddErrorForParserException();
                return false;
            }

            return true;
        }

        #region IErrorReport Members
        
        /// <summary>Gets the DebugName</summary>
        public string DebugName
        {
            get { return Name; }
        }

        /// <summary>Gets the ErrorState</summary>
        public IErrorState ErrorState
        {
            get { return errorState; }
        }

        /// <summary>Gets the ErrorStateOwner</summary>
        public IErrorReport ErrorStateOwner
        {
            // Null when the owner does not implement IErrorReport; the forwarding methods below
            // require it.
            get { return owner as IErrorReport; }
        }

        /// <summary>Gets the TemplateSolnEquation</summary>
        public EquationStructure TemplateSolnEquation
        {
            get
            {
                return equationTemplate;
            }
        }

        /// <summary>The ChildInputErrorChanged</summary>
        /// <param name="hasError">The hasError<see cref="bool"/></param>
        public void ChildInputErrorChanged(bool hasError)
        {
            // Each child notification is passed to the owner unchanged.
            ErrorStateOwner.ChildInputErrorChanged(hasError);
        }

        /// <summary>The ChildParserErrorChanged</summary>
        /// <param name="hasError">The hasError<see cref="bool"/></param>
        public void ChildParserErrorChanged(bool hasError)
        {
            ErrorStateOwner.ChildParserErrorChanged(hasError);
        }

        /// <summary>The ChildInputOutOfRangeErrorChanged</summary>
        /// <param name="hasError">The hasError<see cref="bool"/></param>
        public void ChildInputOutOfRangeErrorChanged(bool hasError)
        {
            ErrorStateOwner.ChildInputOutOfRangeErrorChanged(hasError);
        }

        /// <summary>The ChildCorrOutOfRangeErrorChanged</summary>
        /// <param name="hasError">The hasError<see cref="bool"/></param>
        public void ChildCorrOutOfRangeErrorChanged(bool hasError)
        {
            ErrorStateOwner.ChildCorrOutOfRangeErrorChanged(hasError);
        }

        /// <summary>The ChildSpecificationErrorChanged</summary>
        /// <param name="hasError">The hasError<see cref="bool"/></param>
        public void ChildSpecificationErrorChanged(bool hasError)
        {
            ErrorStateOwner.ChildSpecificationErrorChanged(hasError);
        }

        /// <summary>The ChildStaleErrorChanged</summary>
        /// <param name="hasError">The hasError<see cref="bool"/></param>
        public void ChildStaleErrorChanged(bool hasError)
        {
            ErrorStateOwner.ChildStaleErrorChanged(hasError);
        }

        /// <summary>The ChildSolverErrorChanged</summary>
        /// <param name="hasError">The hasError<see cref="bool"/></param>
        public void ChildSolverErrorChanged(bool hasError)
        {
            ErrorStateOwner.ChildSolverErrorChanged(hasError);
        }
        #endregion

        /// <summary>The ForceFormula</summary>
        /// <param name="forcedFormula">The forcedFormula<see cref="string"/></param>
        public void ForceFormula(string forcedFormula)
        {
            // Writes the field directly, bypassing the setter, so the solver equation is not
            // rebuilt and may still reflect the previous formula until SetupSolnEquation runs
            // again.
            formula = forcedFormula;
        }
    }
}
