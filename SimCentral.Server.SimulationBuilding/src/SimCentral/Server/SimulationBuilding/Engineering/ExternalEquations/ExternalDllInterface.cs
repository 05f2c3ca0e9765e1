/*
 * Describes a call to an external DLL: the DLL and class names plus a comma-separated "name=value"
 * parameter string, parsed into a case-insensitive dictionary. Validation depends on subscribers:
 * with none it only checks that both names are present, and with subscribers it invokes them and
 * turns a DLL-load exception into the error flag and tooltip. ExternalParameters resolves each
 * parameter value against the owner's parameters and condition instances and returns "name=value"
 * strings, optionally adding serialized XML from a config object and any duplicate entries.
 * Instances can be built from XML, copied, or created from a library definition.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Xml.Linq;

using Ixvoto.RuleEngine;
using Ixvoto.Utilities;

using SimCentral.Server.LibraryManagement.Engineering.ExternalEquations;
using SimCentral.Server.LibraryManagement.Engineering.Visitors;
using SimCentral.Server.LibraryManagement.Interfaces;

using SimCentral.Server.SimulationBuilding.Engineering.Conditions;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Parameters;
using SimCentral.Server.SimulationBuilding.Engineering.Visitors;
using SimCentral.Server.SimulationBuilding.Resources;

using SimCentral.Server.Shared;
using LoadFromXmlVisitor = SimCentral.Server.SimulationBuilding.Engineering.Visitors.LoadFromXmlVisitor;

namespace SimCentral.Server.SimulationBuilding.Engineering.ExternalEquations
{
    [ DebuggerDisplay("{Name}  DLL={DllName}  Class={ClassName}  Pars={Parameters}")]
    [Obsolete("ExternalDllInterface class is deprecated in perf, use either NewCode.Externals.ExternalInstance.cs or SimCentral.Server.LibraryManagement.Engineering.ExternalEquations.ExternalDllInterface ")]
    public class ExternalDllInterface : SimObject, SimCentral.Server.LibraryManagement.Interfaces.IExternalDllInterface
    {
        /// <summary>
        /// Keys compare case-insensitively, so "Config" and "config" are the same key throughout
        /// this class.
        /// </summary>
        private readonly Dictionary<string, string> parameterDictionary = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Filled by ExternalParameters only for entries that resolved to a parameter or condition
        /// instance, and cleared at the start of each call.
        /// </summary>
        private readonly Dictionary<string, string> parameterValueDictionary = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly DuplicatesContainer duplicateParameters;
        private string parameters = string.Empty;
        private string externalErrorMessage;
        private bool externalErrorStatus;
        private string dllName;
        private string className;
        private static bool unitTest;
        /// <summary>
        /// Starts true and is set to true whenever Parameters changes; within this class only the
        /// property setter and the copy constructor change it.
        /// </summary>
        private bool externalParameterDirty = true;


        /// <summary>
        /// The number of subscribers decides which kind of validation Validate runs.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler DllInfoChangedListener;

        /// <summary>
        /// Null names become empty strings before Validate runs; with no subscribers yet, a blank
        /// DLL or class name sets the error flag at once.
        /// </summary>
        public ExternalDllInterface(ISimObject owner, string name, string dllName, string className)
            : base(owner, name, SimObject.ItemTypes.ExternalDllInterface)
        {
            this.dllName = dllName ?? string.Empty;
            this.className = className ?? string.Empty;
            Validate();
        }

        /// <summary>
        /// Builds from a library definition and takes its error flag and tooltip as they are,
        /// without running Validate.
        /// </summary>
        internal ExternalDllInterface(ISimObject owner, string name, SimCentral.Server.LibraryManagement.Engineering.ExternalEquations.ExternalDllInterface source)
            : base(owner, name, source, SimObject.ItemTypes.ExternalDllInterface)
        {
            this.dllName = source.DllName ?? string.Empty;
            this.className = source.ClassName ?? string.Empty;
            this.parameters = source.Parameters ?? string.Empty;
            if (source.ParameterDictionary != null)
            {
                foreach (KeyValuePair<string, string> keyValuePair in source.ParameterDictionary)
                    this.parameterDictionary.Add(keyValuePair.Key, keyValuePair.Value);
            }
            if (source.DuplicateParameters != null)
                this.duplicateParameters = source.DuplicateParameters;
            this.externalErrorMessage = source.ToolTip;
            this.externalErrorStatus = source.Error;
        }

        /// <summary>
        /// Used by CopyItem; subscribers belong to the event of the source and do not carry over to
        /// the new object.
        /// </summary>
        internal ExternalDllInterface(ISimObject owner, string name, ExternalDllInterface source)
            : base(owner, name, source, SimObject.ItemTypes.ExternalDllInterface)
        {
            this.dllName = source.DllName ?? string.Empty;
            this.className = source.ClassName ?? string.Empty;
            this.parameters = source.Parameters ?? string.Empty;
            this.ExternalParametersDirty = source.ExternalParametersDirty;
            if (source.parameterDictionary != null)
            {
                foreach (KeyValuePair<string, string> keyValuePair in source.parameterDictionary)
                    this.parameterDictionary.Add(keyValuePair.Key, keyValuePair.Value);
            }
            if (source.DuplicateParameters != null)
                this.duplicateParameters = source.DuplicateParameters;
            this.externalErrorMessage = source.externalErrorMessage;
            this.externalErrorStatus = source.externalErrorStatus;
        }


        public bool Error => this.externalErrorStatus;


        public string DllName
        {
            get
            {
                return this.dllName;
            }

            set
            {
                // An unchanged value returns without revalidating; null still differs from the
                // stored empty string, so it is stored as empty and triggers validation.
                if (!(value != this.dllName))
                    return;
                this.dllName = value ?? string.Empty;
                this.ValidateAndNotifyListeners();
            }
        }

        public string ClassName
        {
            get
            {
                return this.className;
            }

            set
            {
                if (!(value != this.className))
                    return;
                this.className = value ?? string.Empty;
                this.ValidateAndNotifyListeners();
            }
        }

        /// <summary>
        /// Further parameters are indented to line up under the first; for example, a=1 and b=2
        /// print as "Parameters:  a=1" and then "b=2" below it.
        /// </summary>
        public string Summary
        {
            get
            {
                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.AppendLine("Name:        " + Name);
                stringBuilder.AppendLine("Dll:         " + DllName);
                stringBuilder.AppendLine("Class:       " + ClassName);
                string str = "Parameters:  ";
                foreach (KeyValuePair<string, string> keyValuePair in this.parameterDictionary)
                {
                    stringBuilder.AppendLine(str + keyValuePair.Key + "=" + keyValuePair.Value);
                    str = "             ";
                }
                return stringBuilder.ToString();
            }
        }

        /// <summary>
        /// Validates first so that subscribers see the updated error state, then notifies them with
        /// null event arguments.
        /// </summary>
        private void ValidateAndNotifyListeners()
        {
            this.Validate();
            if (this.DllInfoChangedListener == null)
                return;
            this.DllInfoChangedListener(this, null);
        }

        public string Parameters
        {
            get
            {
                return this.parameters;
            }

            set
            {
                if (!(this.parameters != value))
                    return;
                this.parameters = value;
                // The dictionary is rebuilt from scratch, so keys removed from the string
                // disappear.
                this.parameterDictionary.Clear();
                IEnumerable<string> source = StringUtilities.SplitComma(value);
                if (!IsNullOrEmpty(source))
                {
                    // Only pieces with exactly one '=' are kept; for example, "a=1, b = 2, c,
                    // x=y=z" yields a→1 and b→2, while "c" and "x=y=z" are dropped.
                    var tuples = source
                       .Select((Func<string, string[]>)(parameter => parameter.Trim().Split('=')))
                       .Where(x => x.Length == 2);


                    foreach (var tuple in tuples)
                    {
                        string key = tuple[0].Trim();
                        string str3 = tuple[1].Trim();
                        // Because keys compare case-insensitively, "A=1, a=2" holds a single key
                        // for TryAdd.
                        DictionaryUtilities.TryAdd(this.parameterDictionary, key, str3);
                    }
                }
                // Marks the parameters as changed even when the new string parses to the same
                // dictionary.
                this.ExternalParametersDirty = true;
                this.ValidateAndNotifyListeners();
            }
        }

        /// <summary>
        /// Static, so one value is shared by every instance.
        /// </summary>
        public static bool UnitTest
        {
            get
            {
                return unitTest;
            }

            set
            {
                unitTest = value;
            }
        }

        public Dictionary<string, string> ParameterDictionary
        {
            get
            {
                return this.parameterDictionary;
            }
        }

        public Dictionary<string, string> ParameterValueDictionary
        {
            get
            {
                return this.parameterValueDictionary;
            }
        }

        public DuplicatesContainer DuplicateParameters
        {
            get
            {
                return this.duplicateParameters;
            }
        }

        public string ToolTip
        {
            get
            {
                return this.externalErrorMessage;
            }
        }


        public override ISimObject CopyItem(ISimObject parent, string newName)
        {
            return new ExternalDllInterface(parent, newName, this);
        }

        public override void Accept(ISimObjectBaseVisitor visitor)
        {
            base.Accept(visitor);
            this.VisitExternalDllInterface(visitor as ISimObjectVisitor);
        }

        public void VisitExternalDllInterface(ISimObjectVisitor visitor)
        {
            visitor.VisitExternalDllInterface(this);
        }

        /// <summary>
        /// The early return only skips storing an identical non-null message, so afterwards the
        /// field always equals the argument.
        /// </summary>
        public void SetTooltip(string message)
        {
            if (message != null && message == this.externalErrorMessage)
                return;
            this.externalErrorMessage = message;
        }

        public void SetError(bool status)
        {
            this.externalErrorStatus = status;
        }

        /// <summary>
        /// True for null, or for any object whose ToString gives null or an empty string.
        /// </summary>
        public static bool IsNullOrEmpty(object value)
        {
            if (value == null || string.IsNullOrEmpty(value.ToString()))
                return true;
            else
                return false;
        }


        /// <summary>
        /// Under a model owner, uses the XML name, or a unique "Ext" name when the XML name is
        /// empty or breaks the naming rule. It reuses an existing interface with that name if there
        /// is one, otherwise adds a new one. Other owners get a new unattached instance with the
        /// raw XML name. In both cases the rest of the element is then loaded by
        /// LoadFromXmlVisitor.
        /// </summary>
        public static ExternalDllInterface CreateFromXml(ISimObject owner, XElement element)
        {
            XNamespace xmlNamespace = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
            string str = (string)element.Element(xmlNamespace + "Name");
            string dll = (string)element.Element(xmlNamespace + "DllName");
            string className = (string)element.Element(xmlNamespace + "ClassName");
            ExternalDllInterface externalEquation;
            if (owner is ModelBase modelBase)
            {
                string name = string.IsNullOrEmpty(str) ? modelBase.UniqueName("Ext") : str;
                try
                {
                    ModelBase.ValidateNameRuleByType(name, typeof(ExternalDllInterface));
                }
                catch (RulesValidationException)
                {
                    name = modelBase.UniqueName("Ext");
                }
                // An existing interface with this name is reused, and its DLL and class names are
                // left as they are rather than taken from the XML.
                modelBase.TryGetExternalDllInterface(name, out externalEquation);
                if (externalEquation == null)
                {
                    try
                    {
                        externalEquation = modelBase.AddExternalDllInterface(name, dll, className);
                    }
                    catch (ArgumentException)
                    {
                        name = modelBase.UniqueName("Ext");
                        externalEquation = modelBase.AddExternalDllInterface(name, dll, className);
                    }
                }
            }
            else
                externalEquation = new ExternalDllInterface(owner, str, dll, className);
            if (externalEquation != null)
                LoadFromXmlVisitor.LoadFrom(externalEquation, element);
            return externalEquation;
        }

        /// <summary>
        /// Subscribers turn the object from a template into a live instance, which is why the
        /// presence of listeners selects the check.
        /// </summary>
        public void Validate()
        {
            if (this.ListenerCount > 0)
                this.ValidateInstance();
            else
                this.ValidateTemplate();
        }

        public string[] ThermoParameters()
        {
            return Array.Empty<string>();
        }

        /// <summary>
        /// The DLL name is checked before the class name, so only the first missing name is
        /// reported in the tooltip.
        /// </summary>
        private void ValidateTemplate()
        {
            if (string.IsNullOrWhiteSpace(DllName))
            {
                SetTooltip(Resources.StringResources.ExternalEquationsDLLNameReqToolTip);
                SetError(true);
            }
            else if (string.IsNullOrWhiteSpace(ClassName))
            {
                SetTooltip(Resources.StringResources.ExternalEquationsClassNameReqToolTip);
                SetError(true);
            }
            else
            {
                SetTooltip(string.Empty);
                SetError(false);
            }
        }

        /// <summary>
        /// Clears the error first, so a successful notification leaves no stale error; only the
        /// DLL-load exception is caught, and any other exception from a subscriber propagates.
        /// </summary>
        private void ValidateInstance()
        {
            SetError(false);
            SetTooltip(string.Empty);

            try
            {
                if (DllInfoChangedListener != null)
                    DllInfoChangedListener(this, null);
            }
            catch (ZaldeLinDllLoadException dll)
            {
                SetError(true);
                SetTooltip(dll.Message);
            }
        }

        /// <summary>
        /// Counts delegates in the invocation list; AttachEvent keeps each handler in it only once.
        /// </summary>
        public int ListenerCount
        {
            get
            {
                return DllInfoChangedListener == null ? 0 : DllInfoChangedListener.GetInvocationList().Length;
            }
        }

        /// <summary>
        /// Returns the text before the first ".config", trimmed, or empty when there is no Config
        /// entry or no such suffix; for example, " plant.config" gives "plant", and "A.CONFIG.bak"
        /// gives "A".
        /// </summary>
        public string Config
        {
            get
            {
                string str;
                if (!parameterDictionary.TryGetValue("Config", out str))
                    return string.Empty;
                int num = str.IndexOf(".config", StringComparison.OrdinalIgnoreCase);
                return num < 0 ? string.Empty : str.Substring(0, num).Trim();
            }
        }

        public IFluidType FluidType { get; set; }
        public bool CanNotifyThermo { get; set; }

        public bool IsConfigParameterSpecified
        {
            get
            {
                return parameterDictionary.ContainsKey("Config");
            }
        }

        public ISimObject ConfigSimObject { get; set; }

        public bool ExternalParametersDirty
        {
            get { return externalParameterDirty; }
            set { externalParameterDirty = value; }
        }

        /// <summary>
        /// Works on a copy, so the config override never changes parameterDictionary; duplicate
        /// entries are appended after the regular ones only when the duplicates cache is non-empty.
        /// </summary>
        public string[] ExternalParameters()
        {
            Dictionary<string, string> expandedDictionary = new Dictionary<string, string>(parameterDictionary, StringComparer.OrdinalIgnoreCase);
            if (ConfigSimObject != null)
            {
                LibraryManagement.Engineering.Visitors.AssembleXmlMsgVisitor assembleXmlMsgVisitor = new LibraryManagement.Engineering.Visitors.AssembleXmlMsgVisitor((XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0", Array.Empty<XElement>())
                {
                    FilterComponentsWithIncludedTrue = true
                };
                ConfigSimObject.Accept(assembleXmlMsgVisitor);
                string s = assembleXmlMsgVisitor.element.ToString();
                // Because keys are case-insensitive, this replaces any user-entered Config value
                // with the XML text of the config object.
                expandedDictionary["config"] = s;
            }
            List<string> values = UpdateParameterDictionary(expandedDictionary);
            if (duplicateParameters != null && duplicateParameters.KeyValueCache.Count > 0)
            {
                List<string> strings = UpdateDuplicateParameters(duplicateParameters.Duplicates);
                return values.Concat(strings).ToArray();
            }
            else
                return values.ToArray();
        }

        private List<string> UpdateDuplicateParameters(Dictionary<string, List<string>> duplicateParameter)
        {
            List<string> stringList = new List<string>();
            foreach (KeyValuePair<string, List<string>> keyValuePair in duplicateParameter)
            {
                string key = keyValuePair.Key;
                foreach (string str in keyValuePair.Value)
                    AddValuesToParameterDictionary(str, key, stringList);
            }
            return stringList;
        }

        /// <summary>
        /// Clearing first means parameterValueDictionary reflects only the latest call; duplicate
        /// entries resolved afterwards can overwrite values stored for the same name.
        /// </summary>
        private List<string> UpdateParameterDictionary(Dictionary<string, string> expandedDictionary)
        {
            List<string> stringList = new List<string>();
            parameterValueDictionary.Clear();
            foreach (KeyValuePair<string, string> keyValuePair in expandedDictionary)
            {
                string key = keyValuePair.Key;
                string str = keyValuePair.Value;
                AddValuesToParameterDictionary(str, key, stringList);
            }
            return stringList;
        }

        /// <summary>
        /// Resolves a value in order: first as a parameter of the owner, then as a condition
        /// instance, and otherwise as literal text. Only the first two kinds are recorded in
        /// parameterValueDictionary.
        /// </summary>
        private void AddValuesToParameterDictionary(string value, string name, ICollection<string> externalParameters)
        {
            Parameter parameter = ModelCompileMethods.FindParameter(Owner, value);
            if (parameter != null)
            {
                string str1 = parameter.InstanceValue.ToString();
                externalParameters.Add(name + "=" + str1);
                parameterValueDictionary[name] = str1;
            }
            else
            {
                ConditionInstance conditionInstance = ModelCompileMethods.FindConditionInstance(Owner, value);
                if (conditionInstance != null)
                {
                    string str1 = conditionInstance.Value.ToString();
                    externalParameters.Add(name + "=" + str1);
                    parameterValueDictionary[name] = str1;
                }
                else
                {
                    // A literal loses its surrounding double quotes; for example, "\"abc\""
                    // becomes abc, so the entry is emitted as name=abc.
                    string str1 = value.Trim(new char[1] { '"' });
                    externalParameters.Add(name + "=" + str1);
                }
            }
        }

        /// <summary>
        /// Adds the handler only if it is not already subscribed, so repeated attaches do not raise
        /// ListenerCount or cause repeated notifications.
        /// </summary>
        public void AttachEvent(EventHandler dllInfoChanged)
        {
            if (DllInfoChangedListener == null || !DllInfoChangedListener.GetInvocationList().Contains(dllInfoChanged))
                DllInfoChangedListener += dllInfoChanged;
        }

        public void DetachEvent(EventHandler dllInfoChanged)
        {
            DllInfoChangedListener -= dllInfoChanged;
        }

        public int ConfigSimObjectRevision { get; set; }

        /// <summary>
        /// The explicit interface members below forward directly to the SimObject base
        /// implementations.
        /// </summary>
        string IExternalDllInterface.ErrorHistory
        {
            get
            {
                return base.ErrorHistory;
            }
        }

        void IExternalDllInterface.SetNeedsSolveAnalyzeForTopObject(bool solveRequired, bool analyzeRequired, bool validateFlowsheetEquationsRequired)
        {
            base.SetNeedsSolveAnalyzeForTopObject(solveRequired, analyzeRequired, validateFlowsheetEquationsRequired);
        }

        void IExternalDllInterface.AddErrorMessage(string message)
        {
            AddErrorMessage(message);
        }

        bool IExternalDllInterface.StopIntegratingTopObject()
        {
            return base.StopIntegratingTopObject();
        }

        T IExternalDllInterface.GetDescendent<T>(string path)
        {
            return base.GetDescendent<T>(path);
        }
    }
}
