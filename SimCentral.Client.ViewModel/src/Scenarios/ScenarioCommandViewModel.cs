/*
 * Wraps one scenario command for editing: its command name and up to six string arguments, plus,
 * for each argument, which kind of editor to show and which choices to offer. Getters read
 * straight from the wrapped command. Setters only send changed values through SetEntityData and
 * raise no notification themselves, so the view refreshes when the command raises PropertyChanged.
 * Those events are routed through two static maps that re-raise this type's properties and re-run
 * its DependsOn methods. Choices come from a Keywords table keyed by command name and by (command
 * name, Argument1), and from the simulation's variables, parameters, snapshots, scenarios and
 * units; CleanUp must be called to drop the three event subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.Scenarios;
using Ixvoto.Utilities.ViewModel;

using SimCentral.Client.DataServices;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.Parameters;

namespace SimCentral.Client.ViewModel.Scenarios
{
    public class ScenarioCommandViewModel : IxvotoViewModelBase
    {
        /// <summary>
        /// Shared by all instances and built once in the static constructor;
        /// ScenarioCommandPropertyChanged passes it to MappedPropertyChanged with every change
        /// event of the wrapped command.
        /// </summary>
        private static readonly Dictionary<string, List<string>> PropertiesMapping;
        /// <summary>
        /// Built once alongside PropertiesMapping and passed to MappedMethodInvoke, which is how
        /// the public methods marked DependsOn get re-run when the wrapped command changes.
        /// </summary>
        private static readonly Dictionary<string, List<MethodInfo>> MethodsMapping;

        /// <summary>
        /// Lookup tables for command names and argument layouts; it must be initialized before
        /// Initialize runs, because ResetArg1Type and PopulateArgument1Collection read it straight
        /// away.
        /// </summary>
        private readonly Keywords keywords;
        private readonly IClientDataModel clientDataModel;
        /// <summary>
        /// The CommandName that Argument2Collection was last filled for with variables or
        /// parameters; LoadVariableOrParameter compares it to decide whether the list must be
        /// rebuilt.
        /// </summary>
        private string populatedType;

        public ScenarioCommandViewModel(IScenarioCommand scenarioCommand, IClientDataModel clientDataModel)
        {
            ScenarioCommand = scenarioCommand;
            this.clientDataModel = clientDataModel;
            keywords = new Keywords();
            keywords.Initialize();
            Initialize();

            // Menu items built by GetFluidTypesMenu carry this command, so picking a fluid type
            // writes the item's parameter into Argument3.
            SetFluidTypeCommand = new DelegateCommand(ExecuteSetFluidOrCurveType);
            // Bound to the Argument2 editor so that the variable or parameter list is built only
            // when it is first needed.
            PopulateVariableOrParameterCommand = new DelegateCommand(LoadVariableOrParameter);
        }

        /// <summary>
        /// A plain List raises nothing when changed, so every method that edits it raises
        /// OnPropertyChanged("Argument1Collection") afterwards.
        /// </summary>
        public List<string> Argument1Collection { get; } = new List<string>();

        public List<string> Argument2Collection { get; } = new List<string>();

        /// <summary>
        /// PopulateDisplayUnits replaces this whole collection with the one from GetUnits, which is
        /// why the setter exists and why a notification follows each replacement.
        /// </summary>
        public ObservableCollection<string> DisplayUnits { get; private set; } = new ObservableCollection<string>();

        public ObservableCollection<string> TimeUnits { get; private set; } = new ObservableCollection<string>();

        public DelegateCommand SetFluidTypeCommand { get; }

        public DelegateCommand PopulateVariableOrParameterCommand { get; }

        public IScenarioCommand ScenarioCommand { get; }

        /// <summary>
        /// A null or empty name is never sent, so the command name cannot be cleared from here; the
        /// new value appears only after the server update makes the command raise its own change.
        /// </summary>
        [DependsOn("CommandName")]
        public string CommandName
        {
            get
            {
                return ScenarioCommand.CommandName;
            }

            set
            {
                if (!String.IsNullOrEmpty(value) && ScenarioCommand.CommandName != value)
                {
                    UpdateCommandNameOnServer(value);
                }
            }
        }

        /// <summary>
        /// Unlike CommandName, null and empty values are sent, so Argument1 can be cleared.
        /// </summary>
        [DependsOn("Argument1")]
        public string Argument1
        {
            get
            {
                return ScenarioCommand.Argument1;
            }

            set
            {
                if (ScenarioCommand.Argument1 != value)
                {
                    UpdateArg1OnServer(value);
                }
            }
        }

        [DependsOn("Argument2")]
        public string Argument2
        {
            get
            {
                return ScenarioCommand.Argument2;
            }

            set
            {
                if (ScenarioCommand.Argument2 != value)
                {
                    UpdateArg2OnServer(value);
                }
            }
        }

        [DependsOn("Argument3")]
        public string Argument3
        {
            get
            {
                return ScenarioCommand.Argument3;
            }

            set
            {
                if (Argument3 != value)
                {
                    UpdateArg3OnServer(value);
                }
            }
        }

        /// <summary>
        /// The selected display unit is turned into an internal unit name by UpdateArg4OnServer
        /// before it is stored.
        /// </summary>
        [DependsOn("Argument4")]
        public string Argument4
        {
            get
            {
                return ScenarioCommand.Argument4;
            }

            set
            {
                if (Argument4 != value)
                {
                    UpdateArg4OnServer(value);
                }
            }
        }

        [DependsOn("Argument5")]
        public string Argument5
        {
            get
            {
                return ScenarioCommand.Argument5;
            }

            set
            {
                if (Argument5 != value)
                {
                    UpdateArg5OnServer(value);
                }
            }
        }

        /// <summary>
        /// A "Default (...)" selection is replaced with the time variable's default unit by
        /// UpdateArg6OnServer.
        /// </summary>
        [DependsOn("Argument6")]
        public string Argument6
        {
            get
            {
                return ScenarioCommand.Argument6;
            }

            set
            {
                if (Argument6 != value)
                {
                    UpdateArg6OnServer(value);
                }
            }
        }

        public override ISequencible SequenceIdObject
        {
            get
            {
                return ScenarioCommand;
            }
        }

        /// <summary>
        /// Set only by ResetArg1Type, which runs again whenever the command name changes.
        /// </summary>
        public ArgumentType Argument1Type { get; private set; }

        /// <summary>
        /// Argument types 2 to 6 come from the keyword layout for (CommandName, Argument1) and are
        /// reset to Empty on each change of either; PopulateTimeUnits and
        /// SetArg3Arg4TypeForParameterCommand may then override Argument3Type and Argument4Type.
        /// </summary>
        public ArgumentType Argument2Type { get; private set; }

        public ArgumentType Argument3Type { get; private set; }

        public ArgumentType Argument4Type { get; private set; }

        public ArgumentType Argument5Type { get; private set; }

        public ArgumentType Argument6Type { get; private set; }

        public List<string> CommandNames
        {
            get { return keywords.CommandNames; }
        }

        /// <summary>
        /// True when the wrapped command has no parser error; re-raised through DependsOn when
        /// IsParserError changes.
        /// </summary>
        [DependsOn("IsParserError")]
        public bool Status
        {
            get { return !ScenarioCommand.IsParserError; }
        }

        /// <summary>
        /// Looked up afresh on each access; First throws InvalidOperationException when no
        /// simulation variable is named exactly "t".
        /// </summary>
        private IVariable TimeVariable
        {
            get
            {
                return
                    ScenarioCommand.Sim.AllVariablesInSimulation.First(
                        v => v.Name.Equals("t", StringComparison.Ordinal));
            }
        }

        /// <summary>
        /// For Enumeration parameters the choices are ParameterEnumValues split on commas with no
        /// trimming, so "Low,High" gives Low and High but "Low, High" gives " High". Every other
        /// case returns a snapshot copy of DisplayUnits, which is why PopulateDisplayUnits raises
        /// this property too.
        /// </summary>
        [DependsOn("ParameterEnumValues")]
        public IReadOnlyList<string> Argument3Collection
        {
            get
            {
                if (ScenarioCommand.ParameterDataType != null && ScenarioCommand.ParameterDataType == "Enumeration")
                {
                    return ScenarioCommand.ParameterEnumValues.Split(',');
                }

                return DisplayUnits.ToList();
            }
        }

        /// <summary>
        /// Each read builds a new menu from the currently loaded libraries.
        /// </summary>
        public ObservableCollection<MenuItemViewModel> FluidTypesMenu
        {
            get { return GetFluidTypesMenu(); }
        }
        

        /// <summary>
        /// Only asks the command to delete itself; this view model's state and subscriptions are
        /// not touched.
        /// </summary>
        public void Delete()
        {
            ScenarioCommand.RequestDelete();
        }

        /// <summary>
        /// Hides editors 2 to 6 when the command name or Argument1 changes, so that types left over
        /// from the previous layout do not show until PopulateArgumentsData sets new ones.
        /// </summary>
        [DependsOn("CommandName", "Argument1")]
        public void ResetArg2Arg3Arg4Arg5Arg6TypesOnArgument1Change()
        {
            Argument2Type = ArgumentType.Empty;
            Argument3Type = ArgumentType.Empty;
            Argument4Type = ArgumentType.Empty;
            Argument5Type = ArgumentType.Empty;
            Argument6Type = ArgumentType.Empty;

            NotifyPropertyChangeForArgumentType();
        }

        /// <summary>
        /// Fills the data in a chain: Argument2 data only once Argument1 has a value, and Argument3
        /// to 6 only once Argument2 has one. Each step re-raises the argument values so that the
        /// editors whose choices were just rebuilt show their current values again.
        /// </summary>
        [DependsOn("CommandName", "Argument1")]
        public void PopulateArgumentsData()
        {
            OnPropertyChanged("Argument1");

            if (!String.IsNullOrEmpty(Argument1))
            {
                PopulateArgument2();
                OnPropertyChanged("Argument2");

                if (!String.IsNullOrEmpty(Argument2))
                {
                    PopulateArguments3();
                    PopulateArguments6();

                    OnPropertyChanged("Argument3");
                    OnPropertyChanged("Argument4");
                    OnPropertyChanged("Argument5");
                    OnPropertyChanged("Argument6");
                }
            }

        }

        

        /// <summary>
        /// Passing false does nothing; PopulateArg2Value relies on this so the variable or
        /// parameter list stays empty until LoadVariableOrParameter or a simulation change asks for
        /// it.
        /// </summary>
        public void PopulateVariablesOrParameterCollection(bool canPopulateVariables)
        {
            if (canPopulateVariables)
            {
                Argument2Collection.Clear();

                var activeSim = ScenarioCommand.Sim;
                PopulateVariablesOrParameterCollection(activeSim);

                OnPropertyChanged("Argument2Collection");
            }
        }

        /// <summary>
        /// Chooses Argument3 data by command: VARIABLE with SET or RAMP lists units for the
        /// variable's type and stops there; RUN UNTIL lists time units when the layout marks
        /// Argument3 as "?UOM"; PARAMETER sets editors 3 and 4 from the parameter's data type.
        /// Other commands keep the types set from the keyword layout.
        /// </summary>
        [DependsOn("VariableOrParameterRealType", "DefaultUnit", "ParameterDataType", "Argument2", "IsStaleError")]
        public void PopulateArguments3()
        {
            if (String.IsNullOrEmpty(CommandName) || String.IsNullOrEmpty(Argument1)) // if null or empty..
                return;

            if (CommandName.Equals("VARIABLE", StringComparison.Ordinal))
            {
                if (Argument1.Equals("SET", StringComparison.Ordinal) 
                    || Argument1.Equals("RAMP", StringComparison.Ordinal))
                {
                    PopulateDisplayUnits(ScenarioCommand.VariableOrParameterRealType, ScenarioCommand.DefaultUnit);
                    return;
                }
            }

            if (CommandName.Equals("RUN", StringComparison.Ordinal) && Argument1.Equals("UNTIL", StringComparison.Ordinal))
            {
                var tuple = Tuple.Create(CommandName, Argument1);
                // The layout list holds type names for Argument2 to Argument6 at indexes 0 to 4,
                // so index 1 is the Argument3 type name.
                if (keywords.CommandNameArg2Arg3Arg4Arg5Arg6S.TryGetValue(tuple, out List<string> arg2Arg3))
                    PopulateTimeUnits(arg2Arg3[1]);
            }

            if(CommandName.Equals("PARAMETER", StringComparison.Ordinal))
            {
                SetArg3Arg4TypeForParameterCommand();
            }

        }

        /// <summary>
        /// Detaches the three handlers added in Initialize; without this the command and its
        /// simulation keep this view model reachable and keep calling into it.
        /// </summary>
        public override void CleanUp()
        {
            base.CleanUp();
            ScenarioCommand.PropertyChanged -= ScenarioCommandPropertyChanged;
            ScenarioCommand.Sim.PropertyChanged -= ActiveSimulationPropertyChanged;
            ScenarioCommand.Sim.Scenarios.CollectionChanged -= OnScenariosCollectionChanged;
        }

        /// <summary>
        /// The argument is ignored. The list is rebuilt when it is empty or was built for another
        /// command name; for example, a list built for VARIABLE is rebuilt once the command becomes
        /// PARAMETER, because populatedType "VARIABLE" differs from "PARAMETER".
        /// </summary>
        public void LoadVariableOrParameter(object value)
        {
            if (Argument2Collection.Count == 0 || populatedType != CommandName)
            {
                PopulateVariablesOrParameterCollection(true);
            }
        }

        /// <summary>
        /// SOLVE and names missing from the keyword table hide the Argument1 editor; every other
        /// known command gets an auto-complete combo.
        /// </summary>
        [DependsOn("CommandName")]
        public void ResetArg1Type()
        {
            if (CommandName != "SOLVE" && keywords.CommandNames.Contains(CommandName))
            {
                Argument1Type = ArgumentType.AutoCompleteCombo;
            }
            else
            {
                Argument1Type = ArgumentType.Empty;
            }
            OnPropertyChanged("Argument1Type");
        }

        /// <summary>
        /// SCENARIO lists sibling scenarios instead of keyword values, but only when SCENARIO has
        /// an entry in CommandNameArg1S; an unknown command leaves the list empty and still
        /// notifies.
        /// </summary>
        [DependsOn("CommandName")]
        public void PopulateArgument1Collection()
        {
            Argument1Collection.Clear();

            if (keywords.CommandNameArg1S.TryGetValue(CommandName, out List<string> arg1Values))
            {
                if (CommandName.Equals("SCENARIO", StringComparison.Ordinal))
                {
                    PopulateScenarios();
                }
                else
                {
                    Argument1Collection.AddRange(arg1Values);
                }
            }

            OnPropertyChanged("Argument1Collection");
        }

        /// <summary>
        /// Time units are offered only for RAMP commands, with a "Default (unit)" entry first when
        /// the time variable has a default unit; for any other command the list stays cleared.
        /// </summary>
        [DependsOn("Argument2")]
        public void PopulateArguments6()
        {
            TimeUnits.Clear();

            if (Argument1 != null && Argument1.Equals("RAMP", StringComparison.Ordinal) && TimeVariable != null)
            {
                TimeUnits = clientDataModel.GetUnits(TimeVariable.GuiVarType);
                if (!String.IsNullOrEmpty(TimeVariable.DefaultUnit))
                    TimeUnits.Insert(0, "Default (" + TimeVariable.DefaultUnit + ")");
            }

            OnPropertyChanged("TimeUnits");
        }

        /// <summary>
        /// The initial population runs before the subscriptions, so it cannot trigger the handlers.
        /// </summary>
        private void Initialize()
        {
            PopulateCommandNameAndArgumentsData();

            ScenarioCommand.PropertyChanged += ScenarioCommandPropertyChanged;
            ScenarioCommand.Sim.PropertyChanged += ActiveSimulationPropertyChanged;
            ScenarioCommand.Sim.Scenarios.CollectionChanged += OnScenariosCollectionChanged;
        }

        /// <summary>
        /// Any change to the simulation's scenario list refreshes the Argument1 choices, but only
        /// for SCENARIO commands.
        /// </summary>
        private void OnScenariosCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if(CommandName != null && CommandName.Equals("SCENARIO", StringComparison.Ordinal))
            {
                PopulateScenarios();
            }
        }

        /// <summary>
        /// Changes are ignored while Argument1 is empty. A changed name list rebuilds the VARIABLE
        /// or PARAMETER choices, and a changed snapshot collection rebuilds the SNAPSHOT choices.
        /// </summary>
        private void ActiveSimulationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(Argument1))
            {
                if (e.PropertyName == "AllVariablesAndParametersNamesInSimulation")
                {
                    if (CommandName == "VARIABLE" || CommandName == "PARAMETER")
                    {
                        PopulateVariablesOrParameterCollection(true);
                    }
                }
                else if(e.PropertyName == "IsSnapshotCollectionChanged" && CommandName == "SNAPSHOT")
                {
                    PopulateSnapshots();
                }
            }
        }

        /// <summary>
        /// Property notifications are re-raised first, then the dependent methods run, for each
        /// change on the wrapped command.
        /// </summary>
        private void ScenarioCommandPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            MappedPropertyChanged(PropertiesMapping, e);
            MappedMethodInvoke(MethodsMapping, e);
        }

        /// <summary>
        /// Runs once for the type before first use, so the reflection needed to build both maps is
        /// not repeated for each instance.
        /// </summary>
        static ScenarioCommandViewModel()
        {
            PropertiesMapping = NotificationObjectMapper.GetPropertiesMapping<ScenarioCommandViewModel>();
            MethodsMapping = NotificationObjectMapper.GetMethodsMapping<ScenarioCommandViewModel>();
        }

        /// <summary>
        /// The CommandName notification is always raised; argument data is built only when a
        /// command name is set, since every later step reads it.
        /// </summary>
        private void PopulateCommandNameAndArgumentsData()
        {
            OnPropertyChanged("CommandName");

            if (!String.IsNullOrEmpty(CommandName))
            {
                ResetArg1Type();
                PopulateArgument1Collection();
                PopulateArgumentsData();
            }
        }

        private ObservableCollection<MenuItemViewModel> GetFluidTypesMenu()
        {
            var fluidsMenu = new ObservableCollection<MenuItemViewModel>();
            // Merges the client's library manager libraries with the simulation's libraries into
            // the menu; each item executes SetFluidTypeCommand.
            ParameterHelper.UpdateFluidTypesCollection(fluidsMenu, clientDataModel.LibraryManager.Libraries, ScenarioCommand.Sim.Libraries, SetFluidTypeCommand, true, false);
            return fluidsMenu;
        }

        /// <summary>
        /// A null selection is ignored; otherwise the value goes through the Argument3 setter,
        /// which sends it only if it differs from the current value.
        /// </summary>
        private void ExecuteSetFluidOrCurveType(object value)
        {
            if (value != null)
                Argument3 = value.ToString();
        }

        /// <summary>
        /// Appends without clearing, so callers clear Argument2Collection first. PARAMETER gets
        /// parameter names sorted with the default string comparer; every other command gets
        /// variables. The command name is recorded afterwards for LoadVariableOrParameter.
        /// </summary>
        private void PopulateVariablesOrParameterCollection(ISimulation activeSim)
        {
            if (CommandName == "PARAMETER")
            {
                Argument2Collection.AddRange(activeSim.AllParametersNamesInSimulation.Values.Select(key => key).ToList().OrderBy(key => key).ToList());
            }
            else
            {
                PopulateVariables(activeSim);
            }

            populatedType = CommandName;
        }

        /// <summary>
        /// Variables are all names minus parameter names, and Except also drops duplicates: with
        /// all names {P1, V1, V1} and parameters {P1}, the result is {V1}.
        /// </summary>
        private void PopulateVariables(ISimulation activeSim)
        {
            var allVars = activeSim.AllVariablesAndParametersNamesInSimulation.Select(variable => variable.Value);
            var variableCollection = allVars.Except(activeSim.AllParametersNamesInSimulation.Values);
            Argument2Collection.AddRange(variableCollection.Select(key => key).OrderBy(key => key));
        }

        /// <summary>
        /// A (CommandName, Argument1) pair missing from the keyword table leaves types 2 to 6 as
        /// ResetArg2Arg3Arg4Arg5Arg6TypesOnArgument1Change set them, which is Empty.
        /// </summary>
        private void PopulateArgument2()
        {
            var tuple = Tuple.Create(CommandName, Argument1);
            if (keywords.CommandNameArg2Arg3Arg4Arg5Arg6S.TryGetValue(tuple, out List<string> arg2Arg3))
            {
                SetArg2Arg3Arg4Arg5Arg6Types(arg2Arg3);
                PopulateArg2Value(arg2Arg3[0]);
                PopulateTimeUnits(arg2Arg3[1]);
            }

        }

        /// <summary>
        /// The layout list must hold at least five entries, one for each of Argument2 to Argument6,
        /// or the indexing throws.
        /// </summary>
        private void SetArg2Arg3Arg4Arg5Arg6Types(List<string> argList)
        {
            Argument2Type = GetArgumentType(argList[0]);
            Argument3Type = GetArgumentType(argList[1]);
            Argument4Type = GetArgumentType(argList[2]);
            Argument5Type = GetArgumentType(argList[3]);
            Argument6Type = GetArgumentType(argList[4]);

            NotifyPropertyChangeForArgumentType();
        }

        private void NotifyPropertyChangeForArgumentType()
        {
            OnPropertyChanged("Argument2Type");
            OnPropertyChanged("Argument3Type");
            OnPropertyChanged("Argument4Type");
            OnPropertyChanged("Argument5Type");
            OnPropertyChanged("Argument6Type");
        }

        /// <summary>
        /// Unknown type names, null included, stay Empty, so that argument is hidden.
        /// </summary>
        private static ArgumentType GetArgumentType(string argTypeName)
        {
            var argType = ArgumentType.Empty;
            switch (argTypeName)
            {
                case "?VARIABLE":
                case "?PARAMETER":
                    argType = ArgumentType.AutoComplete;
                    break;
                case "?SNAPSHOT":
                    argType = ArgumentType.AutoCompleteCombo;
                    break;
                case "?UOM":
                    argType = ArgumentType.Selection;
                    break;
                case "VALUE":
                    argType = ArgumentType.Input;
                    break;
            }
            return argType;
        }

        /// <summary>
        /// Variable and parameter lists are only marked for later loading here, while snapshot
        /// lists are filled at once.
        /// </summary>
        private void PopulateArg2Value(string arg2TypeName)
        {
            if (arg2TypeName == "?VARIABLE" || arg2TypeName == "?PARAMETER")
            {
                PopulateVariablesOrParameterCollection(false);
                return;
            }

            if(arg2TypeName == "?SNAPSHOT")
            {
                PopulateSnapshots();
            }
        }

        /// <summary>
        /// SAVE leaves automatic snapshots out of the choices; every other Argument1 lists all
        /// snapshot names.
        /// </summary>
        private void PopulateSnapshots()
        {
            Argument2Collection.Clear();
            if (Argument1.Equals("SAVE", StringComparison.Ordinal))//except IsAutosnapshot
                Argument2Collection.AddRange(ScenarioCommand.Sim.Snapshots.Where(s => !s.IsAutoSnapshot).Select(s => s.Name));
            else
                Argument2Collection.AddRange(ScenarioCommand.Sim.Snapshots.Select(s => s.Name));
            OnPropertyChanged("Argument2Collection");
        }

        /// <summary>
        /// The scenario that owns this command is left out by exact name match, so a scenario never
        /// lists itself.
        /// </summary>
        private void PopulateScenarios()
        {
            Argument1Collection.Clear();
            Argument1Collection.AddRange(ScenarioCommand.Sim.Scenarios.Where(s => !s.Name.Equals(ScenarioCommand.Owner.Name, StringComparison.Ordinal)).Select(s => s.Name));
            OnPropertyChanged("Argument1Collection");
        }

        /// <summary>
        /// Acts only when the Argument3 type name is "?UOM". An empty or numeric Argument2 (parsed
        /// with the current culture) shows time units in DisplayUnits, while text hides the editor:
        /// for example "10" gives a Selection and "abc" gives Empty. A null type name would throw.
        /// </summary>
        private void PopulateTimeUnits(string arg3TypeName)
        {
            if ( arg3TypeName.Equals("?UOM", StringComparison.Ordinal) && TimeVariable != null)
            {
                double value;
                if (String.IsNullOrEmpty(Argument2) || Double.TryParse(Argument2, out value))
                {
                    Argument3Type = ArgumentType.Selection;
                    OnPropertyChanged("Argument3Type");
                    PopulateDisplayUnits(TimeVariable.GuiVarType, TimeVariable.DefaultUnit);
                }
                else
                {
                    Argument3Type = ArgumentType.Empty;
                    OnPropertyChanged("Argument3Type");
                }

            }
        }

        /// <summary>
        /// An unrecognized data type leaves both types unchanged, but they are still re-raised.
        /// </summary>
        private void SetArg3Arg4TypeForParameterCommand()
        {
            switch (ScenarioCommand.ParameterDataType)
            {
                case "Integer":
                    Argument3Type = ArgumentType.Input;
                    Argument4Type = ArgumentType.Empty;
                    break;
                case "Real":
                    Argument3Type = ArgumentType.Input;
                    Argument4Type = ArgumentType.Selection;
                    PopulateDisplayUnits(ScenarioCommand.VariableOrParameterRealType, ScenarioCommand.DefaultUnit);
                    break;
                case "Enumeration":
                    Argument3Type = ArgumentType.Selection;
                    Argument4Type = ArgumentType.Empty;
                    OnPropertyChanged("Argument3Collection");
                    break;
                case "FluidType":
                    Argument3Type = ArgumentType.FlyoutMenu;
                    Argument4Type = ArgumentType.Empty;
                    break;
            }
            OnPropertyChanged("Argument3Type");
            OnPropertyChanged("Argument4Type");
        }
        /// <summary>
        /// The list is cleared first, so a stale command or a missing type leaves no choices.
        /// Otherwise the GetUnits result becomes the list, with "Default (kg)" inserted first when
        /// the default unit is "kg".
        /// </summary>
        private void PopulateDisplayUnits(string objectType, string defaultUnit)
        {
            DisplayUnits.Clear();

            if (!ScenarioCommand.IsStaleError && !String.IsNullOrEmpty(objectType))
            {
                var displayUnits = clientDataModel.GetUnits(objectType);
                if (displayUnits != null)
                {
                    DisplayUnits = displayUnits;
                    if (!String.IsNullOrEmpty(defaultUnit))
                        DisplayUnits.Insert(0, "Default (" + defaultUnit + ")");
                }
            }

            OnPropertyChanged("DisplayUnits");
            OnPropertyChanged("Argument3Collection");
        }

        private void UpdateCommandNameOnServer(string selectedCommand)
        {
            // The string keys here and in the other update methods name the entity fields on the
            // server; the local property changes only once the command reports it.
            ScenarioCommand.SetEntityData("CommandName", selectedCommand);
        }

        private void UpdateArg1OnServer(string arg1Value)
        {
            ScenarioCommand.SetEntityData("Arg1", arg1Value);
        }

        private void UpdateArg2OnServer(string arg2Value)
        {
            ScenarioCommand.SetEntityData("Arg2", arg2Value);
        }

        private void UpdateArg3OnServer(string arg3Value)
        {
            ScenarioCommand.SetEntityData("Arg3", arg3Value);
        }

        /// <summary>
        /// Null passes through unchanged. Any value starting with "Default", in any case, is
        /// replaced by the command's DefaultUnit, which pairs with the "Default (...)" entry added
        /// by PopulateDisplayUnits. Any other display unit is converted to its internal name for
        /// the variable or parameter type.
        /// </summary>
        private void UpdateArg4OnServer(string arg4Value)
        {
            arg4Value =
                arg4Value == null
                    ? null
                    : arg4Value.StartsWith("Default", StringComparison.OrdinalIgnoreCase)
                    ? ScenarioCommand.DefaultUnit
                    : BaseUomConverter.GetUomInternalName(ScenarioCommand.VariableOrParameterRealType, arg4Value);
            ScenarioCommand.SetEntityData("Arg4", arg4Value);
        }

        private void UpdateArg5OnServer(string arg5Value)
        {
            ScenarioCommand.SetEntityData("Arg5", arg5Value);
        }

        private void UpdateArg6OnServer(string arg6Value)
        {
            // The default time unit is read from the variable named "t", and First throws if the
            // simulation has none.
            if (arg6Value != null && arg6Value.StartsWith("Default", StringComparison.OrdinalIgnoreCase))
                arg6Value =
                    ScenarioCommand.Sim.AllVariablesInSimulation.First(
                        v => v.Name.Equals("t", StringComparison.Ordinal)).DefaultUnit;
            ScenarioCommand.SetEntityData("Arg6", arg6Value);
        }

        /// <summary>
        /// GetArgumentType maps layout names to these values: ?VARIABLE and ?PARAMETER to
        /// AutoComplete, ?SNAPSHOT to AutoCompleteCombo, ?UOM to Selection and VALUE to Input.
        /// FlyoutMenu is set only for FluidType parameters.
        /// </summary>
        public enum ArgumentType
        {
            /// <summary>
            /// Not all parameters are shown/editable for a given command for e.g. Arg5, Arg6 are not shown for most
            /// commands. To indicate which arguments are to be shown and which are to be hidden, we have used 
            /// ArgumentType enum
            /// </summary>
            Empty = 0,
            Input = 1,
            Selection = 2,
            AutoComplete = 3,
            FlyoutMenu = 4,
            AutoCompleteCombo = 5
        }
    }
}
