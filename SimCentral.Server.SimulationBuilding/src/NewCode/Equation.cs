/*
 * Builds one equation instance from its equation template inside a model and keeps its
 * solver-facing state. The constructor takes a new object id from the simulation and registers the
 * instance there. SetType then binds the template and owning model, resets error state, evaluates
 * iterator bounds into a container size, collects pseudo parameters, and records this equation's
 * id on every variable, parameter, submodel or port its formula names. Name, Formula, IsScalar,
 * ElementSize and similar members dereference the template, so SetType must run before them.
 * GetVariables resolves the variables the equation uses through the simulation's object-id
 * dictionaries, and it does so lazily.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixvoto.Math;
using SimCentral.Server.LibraryManagement.Engineering.Equations;
using SimCentral.Server.LibraryManagement.Engineering.Parameters;
using SimCentral.Server.LibraryManagement.Engineering.Parser;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.Solver.Interfaces;
using SimCentral.Server.SimulationBuilding.Engineering.Equations;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using Ixvoto.Utilities;

namespace NewCode
{
    public partial class Equation : IEquation, ISimObject, ISolnEquation, IErrorState, IErrorReport
    {
        /// <summary>
        /// Drawn from the simulation's object counter in the constructor. It is the key this
        /// equation is registered under and the id passed to every AddReferencedByEquation and
        /// AddReferencedBy call below.
        /// </summary>
        private readonly long objectId;

        /// <summary>
        /// Maps an equation-local variable key to an object handle; only scalar equations read it
        /// in GetVariables. The key is also matched against FixVariableIndex entries. The handle
        /// may be negative: its absolute value is used for the variable dictionary lookup, while
        /// the raw value goes to PrimaryKeyDictionary.
        /// </summary>
        private readonly Dictionary<int, long> variableObjectIdMap = new Dictionary<int, long>();

        public int ReferenceEquationIndex { get; set; } = int.MaxValue;

        public Dictionary<int, FunctionFormula> Derivative { get; private set; } = new Dictionary<int, FunctionFormula>();

        /// <summary>
        /// The id is reserved and registered before any template exists, so members that read the
        /// template are unusable until SetType has run.
        /// </summary>
        public Equation(ISimulation sim)
        {
            this.Revision = 0;
            this.objectId = sim.GetNextObjectCount();
            ((ISimulationInternal)sim).PrimaryKeyEquationDictionary.Add(this.objectId, this);
        }

        public bool IsPruned { get; set; }

        /// <summary>
        /// Set by SetType from the template's start expression. After the swap there, it is never
        /// greater than endIteratorValue.
        /// </summary>
        private short startIteratorValue;

        private short endIteratorValue;

        private Dictionary<string, VariableXHandle> verticalInfo;

        private Dictionary<string, VariableXHandle> horizontalInfo;

        /// <summary>
        /// Integer parameters by name, used to evaluate the iterator bounds. SetType rebuilds it
        /// only when it evaluates iterators; otherwise the previous contents stay.
        /// </summary>
        private ParameterDictionary iteratorParamDictionary;

        private IntegerParameter iteratorParameter;

        /// <summary>
        /// Keyed by the template's pseudo parameter names. A value is null when no matching
        /// parameter was found, and the key is kept anyway so the name still appears in checks such
        /// as HasPseudoParameterAsMissingVariable.
        /// </summary>
        private Dictionary<string, FluidTypeParameter> pseudoParameterInfo;

        /// <summary>
        /// Difference endIteratorValue - startIteratorValue, set only when SetType evaluates
        /// iterators; ElementSize returns it for expanded equations.
        /// </summary>
        private short containerSize;

        private List<string> commonIndices;

        /// <summary>
        /// Own part of the revision only; the Revision getter adds the template's revision on top.
        /// </summary>
        private int revision;

        private const int ScalarIndex = 0;

        private List<ISolnEquationElement> solnEquationElements;

        protected IEquationTemplate type;

        ///<summary>Gets the common indices that are shared by all elements of the equation.</summary>
        public IReadOnlyList<string> CommonIndices => this.commonIndices;

        private ModelKernel owner;

        #region ISIMOBJECT

        public string Name
        {
            get
            {
                return this.type.Name;
            }
        }

        public int SequenceId
        {
            get { return this.type.SequenceId; }
        }

        public ISimObject Owner
        {
            get { return this.owner; }
        }

        public int Revision
        {
            get
            {
                // Example: own revision 2 and template revision 5 read as 7. The setter stores
                // only the own part, so setting 2 and reading back gives 7 while the template is
                // at 5.
                int val = this.revision;
                if (this.type != null)
                {
                    val += this.type.Revision;
                }
                return val;
            }
            set
            {
                this.revision = value;
            }
        }

        public long ObjectId
        {
            get { return this.objectId; }
        }

        public SimObject.ItemTypes ItemType
        {
            get { return SimObject.ItemTypes.Equation; }
        }

        /// <summary>Called just before the Simulation object is deleted.</summary>
        public void PreDelete()
        {
            // Clears this equation's error state before deletion; nothing else is released here.
            this.ClearErrors();
        }

        #endregion ISIMOBJECT

        // IEquation

        public string ItemTypeString
        {
            get
            {
                return "Equation";
            }
        }

        public bool SystemGenerated { get; }

        public bool IsConnectorEquation
        {
            get { return false; }
        }

        public virtual string Formula
        {
            // Always delegates to the template; an equation holds no formula text of its own.
            get { return this.type.Formula; }

            // An equation takes its formula from its equation type; the type is edited instead.
            set { throw new NotSupportedException(StringUtilities.FormatWith("The formula of {0} comes from its equation type.", this.Name)); }
        }

        internal Dictionary<string, VariableXHandle> VerticalInfo
        {
            get { return this.verticalInfo; }
        }

        internal Dictionary<string, VariableXHandle> HorizontalInfo
        {
            get { return this.horizontalInfo; }
        }

        internal Dictionary<string, FluidTypeParameter> PseudoParameterInfo
        {
            get { return this.pseudoParameterInfo; }
        }

        /// <summary>Determines whether any pseudo parameter of the equation is reported as a missing variable.</summary>
        internal bool HasPseudoParameterAsMissingVariable
        {
            get
            {
                if (this.pseudoParameterInfo == null || this.missingVariables == null)
                {
                    return false;
                }

                // True as soon as one pseudo parameter key is listed as missing. For example, keys
                // {a, b} with missing {b} give true. This includes keys whose parameter search
                // found nothing.
                return this.pseudoParameterInfo.Keys.Any(key => this.missingVariables.Contains(key));
            }
        }

        public bool IsPseudoParamWithScalarVariable
        {
            // True when pseudo parameters were collected but no vertical expansion info exists.
            get { return this.PseudoParameterInfo != null && this.VerticalInfo == null; }
        }

        /// <summary>
        /// Both branches return deferred LINQ queries, so nothing is looked up until the result is
        /// enumerated, and the dictionaries' contents at that moment decide the output. Entries
        /// that resolve to nothing become (null, null) pairs and are dropped by the final Where, so
        /// the result can be shorter than the map or element list.
        /// </summary>
        public IEnumerable<Tuple<IVariableInstance, string>> GetVariables(ISimulationInternal sim)
        {
            // scalar flowsheet equations can create the variableObjectIdMap
            if (this.IsScalar)
            {
                // Check the cached local map first 
                return this.variableObjectIdMap
                    .Select(kvp =>
                    {
                        // The absolute value is used for the variable dictionary, while the raw,
                        // possibly negative handle is used for the general object lookup below.
                        var key = Math.Abs(kvp.Value);
                        // Try to lookup global dictionary if simulation level variable, physical properties and flowsheet property is set, it will be registered in this
                        if (sim.PrimaryKeyVariableDictionary.TryGetValue(key, out var kvpValue))
                        {
                            // Item1 is the model that owns the variable and Item2 its index in
                            // that model's variable array; the name is read from that slot.
                            var variableKernel = (ModelKernel)kvpValue.Item1;
                            return new Tuple<IVariableInstance, string>(new VariableWrapper(variableKernel, kvpValue.Item2),
                                variableKernel.Variables.A[kvpValue.Item2].Name);
                        }
                        // Fallback for handles that are not registered as variables: the object is
                        // looked up by handle without taking a lock.
                        if (sim.PrimaryKeyDictionary.TryGetValueFromHandleWithoutLock(kvp.Value, out var simObject) == false)
                        {
                            return new Tuple<IVariableInstance, string>(null, null);
                        }

                        // subcomponents of BlockOperation can set the variableObjectIdMap during NameBinding step.
                        // model might be low level type of Port or null if something wrong with the ObjectId in script, model might be null
                        ModelKernel m = null;
                        // Only the first array element of a submodel or port is used. Any other
                        // object type leaves m null, and the entry is dropped.
                        if (simObject is Submodel s)
                        {
                            m = s.Arr.Element?[0]; // BlockOperation can have a array as subcomponent, but this prevent user from creating array
                        }
                        else if (simObject is Port p)
                        {
                            m = p.Arr.Element?[0];
                        }

                        // the owner model will create FixVariableIndex in FinishVariable phase
                        if (m != null && this.FixVariableIndex != null)
                        {
                            // subcomponent might have fewer variables, when applying parameter mod, it will cause index out of range for that component's model. 
                            // Example: initialize block operation (NRTL3), then we change it to (NRTL2). Depends on timing, model will have out of range index because NRTL2 has fewer variables
                            var fixIndices = this.FixVariableIndex.Find(e => e.Item1 == kvp.Key);
                            // The variable index comes from the FixVariableIndex entry whose Item1
                            // equals this map key, applied to the first element's model.
                            var variableKernel = new VariableWrapper(m, fixIndices.Item2);
                            return new Tuple<IVariableInstance, string>(variableKernel, variableKernel.Name);
                        }
                        return new Tuple<IVariableInstance, string>(null, null);
                    }).Where(item => item.Item1 != null);
            }

            // The cached local map is not possible for non-scalar equations. need to update
            // the map for scalar equations at variable matching time
            return this.GetSolnEquationElements(sim).SelectMany(e => e.VarIdsAndIndexes).Select(v =>
            {
                // Non-scalar path: each element's ids are looked up directly, with no absolute
                // value taken. Nothing removes duplicates, so a variable used by several elements
                // is returned once per use.
                if (sim.PrimaryKeyVariableDictionary.TryGetValue(v.Item1, out var kp))
                {
                    var variableKernel = (ModelKernel)kp.Item1;
                    return new Tuple<IVariableInstance, string>(new VariableWrapper(variableKernel, kp.Item2),
                        variableKernel.Variables.A[kp.Item2].Name);
                }
                return new Tuple<IVariableInstance, string>(null, null);
            }).Where(item => item.Item1 != null);
        }

        ///<summary>Gets the variable names of the equation.</summary>
        public System.Collections.Generic.HashSet<string> VariableNames => this.OriginalVarNamesInEquation;

        /// <summary>Determines whether the equation is of the type specified.</summary>
        public bool IsOfType(long typeObjectId)
        {
            // Compares only the template's object id, so every equation built from the same
            // template matches.
            return this.type.ObjectId == typeObjectId;
        }

        ///<summary>Gets the element size of the equation.  For example, a scalar equation has an element size of 1.
        /// A horizontal equation of with 1000 trays would have an array equation size of 1000.</summary>
        public int ElementSize
        {
            get
            {
                // Example: with solnEquationElements built and containerSize 9 the size is 9. It
                // is also 9 for a vertically expanded equation with no iterator parameters. A
                // horizontally expanded equation without elements built reports 1.
                var needsVExp = this.type.NeedsVerticalExpansion();
                var size = this.solnEquationElements != null ||
                           (needsVExp && (this.type.IteratorParameters == null || this.type.IteratorParameters.Count == 0))
                    ? this.containerSize
                    : 1;
                return size;
            }
        }

        ///<summary>Gets a value indicating whether the equation is scalar.</summary>
        public bool IsScalar
        {
            get
            {
                // Any iterator parameter makes the equation non-scalar, even when the template
                // needs neither kind of expansion.
                return !this.type.NeedsVerticalExpansion() && !this.type.NeedsHorizontalExpansion() &&
                       (this.type.IteratorParameters == null || this.type.IteratorParameters.Count == 0);
            }
        }

        /// <summary>
        /// Starts true; IsEquationPartOfSolution returns it unless the container-size rule there
        /// applies.
        /// </summary>
        private bool isEquationPartOfSolution = true;

        /// <summary>Gets a base class solution equation</summary>
        public ISolnEquation GetBaseSolnEquation()
        {
            return this;
        }

        /// <summary>
        ///     Determines whether this equation is part of the overall plant solution.  The ContainerSize
        ///     or the ChildElementsSize of each expandable equation must be greater than 0 to have any expansion
        ///     elements.
        /// </summary>
        public bool IsEquationPartOfSolution()
        {
            // Example: a vertically expanded equation with containerSize 0 counts only if the
            // template has iterator parameters. A scalar equation, or one with a positive size,
            // returns the flag unchanged.
            if (isEquationPartOfSolution && (this.type.NeedsVerticalExpansion() || this.type.NeedsHorizontalExpansion()))
            {
                if (this.containerSize <= 0)
                {
                    return this.type.IteratorParameters != null && this.type.IteratorParameters.Count > 0;
                }
            }

            return isEquationPartOfSolution;
        }

        /// <summary>Gets the equation type.</summary>
        public IEquationTemplate GetTemplate()
        {
            return this.type;
        }

        private int childrenWithSolverErrors = 0;

        private int childrenWithParserErrors = 0;

        private int childrenWithSpecificationErrors = 0;

        private int childrenWithStaleErrors = 0;

        protected List<string> missingVariables = null;

        /// <summary>
        /// Returns the full names of the arrayed variables the template's variable map reaches from
        /// m; scalar and unresolved names are left out. SetType passes the result to the template's
        /// SetVariableExpansionInfo for flowsheet models.
        /// </summary>
        private string[] GetArrayVariables(ModelKernel m)
        {
            List<string> arrayVariableNames = new List<string>();

            foreach (KeyValuePair<int, string> item in this.type.SolnEquation.VariableMaps)
            {
                // Index parts parsed from the name narrow the search to the named array element.
                List<int> indexes = SimObjectNameParser.NameSplitterIndex(item.Value);
                List<VariableXHandle> foundVariables = m.FindVariables(item.Value, indexes, null, null);

                if (foundVariables.Count > 0)
                {
                    // the first search result is the nearest one, since it search current node first
                    // and then evaluate children from left to right
                    ModelKernel variableLocatedAt = foundVariables[0].model;

                    // The variable is read in place through a ref to its slot in the owning
                    // model's array.
                    ref Variable vr = ref (variableLocatedAt.Variables.A[foundVariables[0].varIndex]);

                    // check if the variable is Arrayed
                    if(vr.IsScalar == false)
                        // convert to full name
                        arrayVariableNames.Add(string.Concat(variableLocatedAt.GetSubmodelFullName(), '.', vr.Name));
                }
            }

            // Names come out in variable-map order; a name repeated in the map is added once per
            // occurrence.
            return arrayVariableNames.ToArray();
        }

        /// <summary>Sets the equation type and associated data.</summary>
        public virtual void SetType(ILmEquation equationType, ModelKernel m, Simulation s)
        {
            // reset the pseudoParameterInfo settings

            this.pseudoParameterInfo = null;
            // Template, tooltip and owner are assigned before the error check, so an equation that
            // returns early below still has Name, Formula and Owner.
            this.type = (IEquationTemplate)equationType;

            this.ToolTip = this.type.ToolTip;
            this.owner = m;

            // With a template error, setup stops here unless the error is a key or setup error
            // whose tooltip starts with "Missing variables".
            if (this.type.HasTemplateError)
            {
                var isErrorAllowed = true;
                switch (this.type.EquationErrorType)
                {
                    case ErrorType.KeyError:
                    case ErrorType.SetupError:
                        {
                            // Both key and setup errors are recorded as SetupError, with the
                            // template's tooltip as the message.
                            var error = this.type.ToolTip;
                            this.SetSolvedStatus(ErrorType.SetupError, error);
                            if (this.type.ToolTip.StartsWith("Missing variables"))
                            {
                                // Setup continues past this block. The code below then sets the
                                // status to NoError and clears missingVariables.
                                isErrorAllowed = false;
                            }
                            break;
                        }
                }
                // Template error types other than key or setup leave isErrorAllowed true and
                // return without changing the solved status.
                if (isErrorAllowed)
                {
                    return;
                }
            }

            this.SetSolvedStatus(ErrorType.NoError, string.Empty);
            this.missingVariables = null;

            // SolnEquationInfo should not contain updated proto values so equations are updated here
            if (m.container is Flowsheet)
            {
                // Only equations of flowsheet models hand their arrayed variable names to the
                // template.
                var additionalArrayInfo = GetArrayVariables(m);
                type.SetVariableExpansionInfo(additionalArrayInfo);
            }

            // Iterator bounds are evaluated only when the template has a start expression and
            // variable expansion info. Otherwise startIteratorValue, endIteratorValue,
            // containerSize and iteratorParamDictionary keep their earlier values.
            if (this.type.StartIteratorExpression != null && ((EquationTemplate)this.type).VariableExpansionInfo != null)
            {
                this.iteratorParamDictionary = new ParameterDictionary();
                // Collects every integer parameter of the owning model by name, as the environment
                // for the iterator expressions.
                foreach (var prototype in m.Parameters)
                {
                    if (prototype is IntegerParameter ip)
                    {
                        this.iteratorParamDictionary.Add(prototype.Name, ip);
                    }
                }

                // Iterator names the model lacks get a new integer parameter set up on the
                // flowsheet model. Because of the break, only the first missing name is added per
                // call.
                foreach (var key in this.type.IteratorParameters)
                {
                    if (!this.iteratorParamDictionary.ContainsKey(key))
                    {
                        var parameter = LmParameterShared.CreateLmParameter(null, key);
                        parameter.ParameterDataType = LmParameterDataType.Integer;
                        this.iteratorParameter = new IntegerParameter(s, null, parameter);
                        this.iteratorParameter.SetupArrayInfo(string.Empty, s.Flowsheet.Model, s);
                        iteratorParamDictionary.Add(key, this.iteratorParameter);
                        break;
                    }
                }
                var fsParam = iteratorParamDictionary;

                // The compiled bound expressions take the parameter dictionary. Their int results
                // are cast to short, which is the range the bounds are kept in.
                this.startIteratorValue = (short)this.type.StartIteratorInfo.Item2(fsParam);
                this.endIteratorValue = (short)this.type.EndIteratorInfo.Item2(fsParam);

                // reverse the start and end value where neccessary
                if (this.endIteratorValue < this.startIteratorValue)
                {
                    var temp = this.endIteratorValue;
                    this.endIteratorValue = this.startIteratorValue;
                    this.startIteratorValue = temp;
                }

                // Example: start 10 and end 1 are swapped to 1 and 10, giving a size of 9. Equal
                // bounds give 0, which IsEquationPartOfSolution then treats as having no elements
                // unless iterator parameters exist.
                this.containerSize = (short)(this.endIteratorValue - this.startIteratorValue);
            }

            this.UpdateDimension(m);

            if (this.type.ParameterNamesWithPseudoAttribute != null)
            {
                foreach (KeyValuePair<string, Tuple<string, string>> element in this.type
                             .ParameterNamesWithPseudoAttribute)
                {
                    string full = element.Value.Item1;
                    List<int> indexes = SimObjectNameParser.NameSplitterIndex(full);
                    List<AbstractParameterXHandle> foundParameters =
                        m.FindParameters(full, indexes, null, null);

                    // The dictionary is created only when the template declares pseudo parameters,
                    // so it stays null otherwise. It was reset at the top of SetType, so repeated
                    // calls do not add duplicate keys.
                    if (pseudoParameterInfo == null)
                    {
                        pseudoParameterInfo = new Dictionary<string, FluidTypeParameter>();
                    }
                    if (foundParameters.Count > 0)
                    {
                        // The first search result is taken and cast to FluidTypeParameter. A
                        // parameter of another type would make the cast throw.
                        pseudoParameterInfo.Add(element.Key, (FluidTypeParameter)foundParameters[0].Param);
                    }
                    else
                    {
                        // still track the empty search result, so it will report error, no reference by or has no template error in equation
                        pseudoParameterInfo.Add(element.Key, null);
                    }
                }
            }

            // Reads verticalInfo and horizontalInfo as they stand after UpdateDimension, and
            // records references in the model graph.
            SetupReferenceInformation(m);

            // assign Derivative dictionary according to equation template
            this.Residual = this.type.SolnEquation.Residual;
            // Derivative is the template's own dictionary instance, not a copy, so entries are
            // shared with every equation built from the template.
            this.Derivative = this.type.SolnEquation.Derivative;
        }

        /// <summary>
        /// Each variable-map name is handled by the first matching rule. Names with expansion info
        /// go first. Then come names with a dot after position 0 (for example Feed.T or Feed.x[1])
        /// and names with a bracket after position 0 (for example x[2]). Plain names are looked up
        /// only on flowsheet-level models.
        /// </summary>
        private void SetupReferenceInformation(ModelKernel m)
        {
            // Iterates and setup variables and parameter's reference by equation
            foreach (KeyValuePair<int, string> kvPair in this.type.SolnEquation.VariableMaps)
            {
                VariableXHandle variableInfo = default(VariableXHandle);

                var forVerticalExpansion = this.verticalInfo != null && this.verticalInfo.TryGetValue(kvPair.Value, out variableInfo);
                VariableXHandle horizontalVariableInfo = default(VariableXHandle);
                // When a name has both vertical and horizontal info, the horizontal handle is the
                // one used.
                var forHorizontalExpansion = this.horizontalInfo != null && this.horizontalInfo.TryGetValue(kvPair.Value, out horizontalVariableInfo);
                if (forHorizontalExpansion)
                {
                    variableInfo = horizontalVariableInfo;
                }
                if (forVerticalExpansion || forHorizontalExpansion)
                {
                    SetupEquationReferenceForVariableThatDoHorizOrVertExpansion(m, kvPair, variableInfo,
                        forVerticalExpansion, forHorizontalExpansion);
                    continue;
                }

                // The dot test runs before the bracket test, so a name like Tray.x[3] goes down
                // the submodel or port path.
                var lastIndexOfDot = kvPair.Value.LastIndexOf('.');
                if (lastIndexOfDot > 0)
                {
                    SetupEquationReferenceForVariableOrParameterOfSubmodelOrPort(m, kvPair, lastIndexOfDot);
                    continue;
                }

                var indexOfBracket = kvPair.Value.IndexOf('[');
                if (indexOfBracket > 0)
                {
                    SetupEquationReferenceForExplicitVariableElement(m, kvPair, indexOfBracket);
                    continue;
                }

                // Plain names on a model whose owner is not the simulation record no reference.
                if (m.Owner is ISimulationInternal)
                {
                    FindFlowsheetVariableAndUpdateReferencedBy(m, kvPair);
                    FindFlowsheetParameterAndUpdateReferencedBy(m, kvPair);
                }
            }

            // Container variables are handled once, after all variable-map names.
            SetupEquationReferenceForVariablesContainer(m);
        }

        private void SetupEquationReferenceForVariablesContainer(ModelKernel m)
        {
            // Only the segment before the first dot is searched. A submodel match wins, and ports
            // are searched only when no submodel matched.
            foreach (var cv in this.type.ContainerVariableNames)
            {
                var sm = cv.Split('.');
                var subm = m.FindSubmodels(sm[0], null).FirstOrDefault();
                if (subm.Submodel != null)
                {
                    subm.Submodel.AddReferencedByEquation(cv, this.objectId);
                    continue;
                }

                var port = m.FindPorts(sm[0], null, null, null).FirstOrDefault();
                port.Port?.AddReferencedByEquation(cv, this.objectId);
            }
        }

        /// <summary>
        /// Receives the position of the first '['. Example: x[2] gives the name x, and the
        /// reference is recorded under the full x[2].
        /// </summary>
        private void SetupEquationReferenceForExplicitVariableElement(ModelKernel m, KeyValuePair<int, string> v,
            int lastIndexOfBracket)
        {
            var varName = v.Value.Substring(0, lastIndexOfBracket);
            // There is no break, so every variable whose name matches, ignoring case, gets the
            // reference.
            for (int i = 0; i < m.VariableCount; i++)
            {
                ref Variable variable = ref (m.Variables.A[i]);
                if (variable.Name.Equals(varName, System.StringComparison.OrdinalIgnoreCase))
                {
                    variable.AddReferencedByEquation(v.Value, this.objectId);
                }
            }
        }

        private void SetupEquationReferenceForVariableOrParameterOfSubmodelOrPort(ModelKernel m,
            KeyValuePair<int, string> v, int lastIndexOfDot)
        {
            // The part before the last dot is reduced to its first array root, whose index parts
            // (if any) select submodel elements. No index parts means null, which searches without
            // an index filter.
            var firstArrayRoot = SimObjectNameParser.GetFirstArrayRoot(v.Value.Substring(0, lastIndexOfDot));
            var indexes = SimObjectNameParser.NameSplitterIndex(firstArrayRoot);
            var s = m.FindSubmodels(firstArrayRoot, (indexes.Count == 0) ? null : indexes).FirstOrDefault();
            ModelKernel[] elements = null;
            if (s.Submodel != null)
            {
                s.Submodel.AddReferencedByEquation(v.Value, this.objectId);
                // The reference is recorded on the submodel or port by its full name before its
                // individual elements are examined.
                elements = s.Submodel.Arr.Element;
            }
            else
            {
                var found = m.FindPorts(firstArrayRoot, null, null, null).FirstOrDefault();
                if (found.Port != null)
                {
                    found.Port.AddReferencedByEquation(v.Value, this.objectId);
                    elements = found.Port.Arr.Element;
                }
            }

            if (elements != null)
            {
                // Example: Feed.x[1] leaves x once the trailing indexer is removed.
                var varOrParam = v.Value.Substring(lastIndexOfDot + 1);
                varOrParam = SimObjectNameParser.RemoveLastIndexerIfAny(varOrParam);
                foreach (var element in elements)
                {
                    bool found = false;
                    for (int i = 0; i < element.VariableCount; i++)
                    {
                        ref Variable variable = ref (element.Variables.A[i]);

                        // Only arrayed variables, or array variables with no elements, match here;
                        // scalar variables of the element are skipped.
                        if (variable.IsScalar == false ||
                            variable.IsArrayVariableWithNoElements)
                        {
                            if (variable.Name.Equals(varOrParam, System.StringComparison.OrdinalIgnoreCase))
                            {
                                variable.AddReferencedByEquation(v.Value, this.objectId);
                                found = true;
                                break;
                            }
                        }

                    }

                    // Parameters are searched only in elements where no variable matched, and the
                    // reference goes to the parameter's library type.
                    if (found == false)
                    {
                        for (int i = 0; i < element.ParameterCount; i++)
                        {
                            var parameter = (element.Parameters[i]);
                            if (parameter.Name.Equals(varOrParam, System.StringComparison.OrdinalIgnoreCase))
                            {
                                parameter.LmParameterType.AddReferencedBy(this.objectId, ReferenceByType.Equation);
                                break;
                            }
                        }
                    }
                }
            }
        }

        private void SetupEquationReferenceForVariableThatDoHorizOrVertExpansion(ModelKernel m,
            KeyValuePair<int, string> v, VariableXHandle varInfo, bool forVerticalExpansion, bool forHorizontalExpansion)
        {
            // A handle with no model is resolved from the name's dot segments, with -1 meaning the
            // variable is not found. Example: T uses m itself, and Tray.T looks up model Tray.
            // With three or more segments, the second and third segments are used and the rest are
            // ignored.
            if (varInfo.model == null)
            {
                var nm = v.Value.Split('.');
                if (nm.Length == 1)
                {
                    varInfo.model = m;
                    varInfo.varIndex = m.GetVariableIndex(nm[0]);
                }
                else if (nm.Length == 2)
                {
                    varInfo.model = m.GetModelKernelByName(nm[0]);
                    if (varInfo.model == null)
                    {
                        varInfo.varIndex = -1;
                    }
                    else
                    {
                        varInfo.varIndex = varInfo.model.GetVariableIndex(nm[1]);
                    }
                }
                else if (nm.Length > 2)
                {
                    varInfo.model = m.GetModelKernelByName(nm[1]);
                    if (varInfo.model == null)
                    {
                        varInfo.varIndex = -1;
                    }
                    else
                    {
                        varInfo.varIndex = varInfo.model.GetVariableIndex(nm[2]);
                    }
                }

                // The resolved handle is written back so later reads of verticalInfo and
                // horizontalInfo get the resolved model and index.
                if (forVerticalExpansion)
                {
                    this.verticalInfo[v.Value] = varInfo;
                }

                if (forHorizontalExpansion)
                {
                    this.horizontalInfo[v.Value] = varInfo;
                }
            }

            if (varInfo.model != null)
            {
                // A resolved variable on a port model or an untyped model gets only the
                // variable-level reference.
                var isPortOrUntypedModel = varInfo.model.container is Port || string.IsNullOrEmpty(varInfo.model.ModelType);
                if (varInfo.varIndex != -1 && isPortOrUntypedModel)
                {
                    varInfo.model.Variables.A[varInfo.varIndex].AddReferencedByEquation(v.Value, this.objectId);
                    return;
                }

                if (varInfo.varIndex != -1)
                {
                    varInfo.model.Variables.A[varInfo.varIndex].AddReferencedByEquation(v.Value, this.objectId);
                }

                // A port is reached here only when the variable index is -1, because ports with a
                // valid index returned above. Submodels get the reference in addition to their
                // variable.
                if (varInfo.model.container is Submodel submodel)
                {
                    submodel.AddReferencedByEquation(v.Value, this.objectId);
                }
                else if (varInfo.model.container is Port port)
                {
                    port.AddReferencedByEquation(v.Value, this.objectId);
                }
            }
        }

        private void FindFlowsheetParameterAndUpdateReferencedBy(ModelKernel modelKernel, KeyValuePair<int, string> kvPair)
        {
            // A model without a parameter list records nothing.
            if (modelKernel.Parameters == null)
            {
                return;
            }

            // Only the first parameter whose name matches, ignoring case, is referenced.
            foreach (var parameter in modelKernel.Parameters)
            {
                if (parameter.Name.Equals(kvPair.Value, System.StringComparison.OrdinalIgnoreCase))
                {
                    parameter.LmParameterType.AddReferencedBy(this.objectId, ReferenceByType.Equation);
                    return;
                }
            }
        }

        private void FindFlowsheetVariableAndUpdateReferencedBy(ModelKernel modelKernel, KeyValuePair<int, string> kvPair)
        {
            // Unlike the explicit-element case, the search stops at the first variable whose name
            // matches, ignoring case.
            for (int i = 0; i < modelKernel.VariableCount; i++)
            {
                ref Variable variable = ref (modelKernel.Variables.A[i]);
                if (variable.Name.Equals(kvPair.Value, System.StringComparison.OrdinalIgnoreCase))
                {
                    variable.AddReferencedByEquation(kvPair.Value, this.objectId);
                    return;
                }
            }
        }
    }
}
