/*
 * Holds one model's link to an external DLL: a DLL name, a class name and a comma-separated
 * "key=value" parameter string, parsed into a case-insensitive dictionary plus a container for
 * repeated keys. Changing the DLL name, class name or parameters revalidates the object and raises
 * DllInfoChangedListener. With no subscribers, validation only checks that both names are filled
 * in. With subscribers, validation clears the error and invokes them, turning a DLL-load exception
 * into the error state and tooltip. Parameter values and the Config entry are matched against the
 * owning model's parameters and conditions, and this object is registered in their ReferencedBy
 * lists. These registrations are removed again before the parameters change or the object is
 * deleted.
 */
#region UsingStatements
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml.Linq;
using Ixvoto.RuleEngine;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Errors;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Engineering.Visitors;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.LibraryManagement.Resources;
using SimCentral.Server.Shared;
using SimCentral.Thermo.External.Interfaces;
#endregion

namespace SimCentral.Server.LibraryManagement.Engineering.ExternalEquations
{
    /// <summary>
    /// Wraps one external DLL link. Error state comes from two places: the flag and message set by
    /// validation, and a missing-condition tooltip computed from the owner on each read.
    /// </summary>
    [DebuggerDisplay("{Name}  DLL={DllName}  Class={ClassName}  Pars={Parameters}")]
    public class ExternalDllInterface : SimObject, ILmExternalDllInterface
    {
        /// <summary>
        /// Parsed from Parameters with case-insensitive keys, so "Config" and "config" are the same
        /// entry. The first occurrence of a key wins.
        /// </summary>
        private readonly Dictionary<string, string> parameterDictionary = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Receives later occurrences of a key already in parameterDictionary, for example "A=3" in
        /// "A=1, B=2, A=3".
        /// </summary>
        private readonly DuplicatesContainer duplicateParameters = new DuplicatesContainer();

        // Constructors
        public ExternalDllInterface(ISimObject owner, string name, string dllName, string className) : base(owner, name, ItemTypes.ExternalObjects)
        {
            // These go through the property setters, so each setter's name mapping and validation
            // also run before the explicit Validate below.
            DllName = dllName ?? String.Empty;
            ClassName = className ?? String.Empty;
            Validate();
        }
        internal ExternalDllInterface(ISimObject owner, string name, ExternalDllInterface source)
            : base(owner, name, source, ItemTypes.ExternalObjects)
        {
            // Backing fields are assigned directly, so the copy skips the setters' name mapping,
            // validation, listener notification and ReferencedBy registration. The event field is
            // not copied, so a copy starts with no listeners.
            dllName = source.DllName ?? string.Empty;
            className = source.ClassName ?? string.Empty;
            parameters = source.Parameters ?? string.Empty;
            CanNotifyThermo = source.CanNotifyThermo;

            if (source.parameterDictionary != null)
            {
                foreach (KeyValuePair<string, string> keyValuePair in source.parameterDictionary)
                {
                    parameterDictionary.Add(keyValuePair.Key, keyValuePair.Value);
                }
            }

            if (source.duplicateParameters != null)
            {
                duplicateParameters.Copy(source.duplicateParameters);
            }

            // The source's validation result is carried over because no Validate runs in this
            // constructor.
            externalErrorMessage = source.externalErrorMessage;
            externalErrorStatus = source.externalErrorStatus;
        }

        public bool Error
        {
            get
            {
                string missingConditionTooltip = GetMissingConditionTooltip();
                // GetMissingConditionTooltip is evaluated on every read, so the result follows the
                // owner's current conditions.
                return externalErrorStatus || missingConditionTooltip != null;
            }
        }
        public string ToolTip
        {
            get
            {
                // A validation or DLL-load message takes precedence. The missing-condition text is
                // shown only when no such message is set.
                if (!string.IsNullOrEmpty(externalErrorMessage))
                {
                    return externalErrorMessage;
                }
                              
                return GetMissingConditionTooltip();
            }     
        }

        public string DllName
        {
            get { return dllName; }
            set 
            {
                // The comparison is made against the raw value, before mapping. Assigning the
                // mapped alias again therefore still revalidates and notifies.
                if (value != dllName)
                {
                    // One specific DLL name, compared case-insensitively, is stored as a fixed
                    // replacement path. Null is stored as an empty string.
                    if (string.Equals(value, "ThermoActivator.dll", StringComparison.OrdinalIgnoreCase))
                    {
                        dllName = "Thermo\\ThermoServer.dll";
                    }
                    else
                    {
                        dllName = value ?? String.Empty;
                    }

                    ValidateAndNotifyListeners();
                }
            }
        }
        public string ClassName
        {
            get { return className; }
            set
            {
                if (value != className)
                {
                    // Mirrors DllName: one class name is replaced by a fixed one, and null becomes
                    // empty.
                    if (string.Equals(value, "Thermo.Main", StringComparison.OrdinalIgnoreCase))
                    {
                        className = "Thermo.Server";
                    }
                    else
                    {
                        className = value ?? String.Empty;
                    }

                    ValidateAndNotifyListeners();
                }
            }
        }

        /// <summary>
        /// With subscribers, Validate goes to ValidateInstance, which already invokes them.
        /// Subscribers are therefore called twice per change, and only the first call is inside the
        /// load-exception handler.
        /// </summary>
        private void ValidateAndNotifyListeners()
        {
            Validate();

            EventHandler listener = DllInfoChangedListener;
            if (listener != null)
            {
                listener(this, null);
            }
        }

        public string Parameters
        {
            get { return parameters; }
            set 
            {
                if (parameters != value)
                {
                    // References must be removed while the old dictionary and old Config value are
                    // still in place. After Clear they can no longer be found.
                    RemoveConfigParameterReferencedBy();
                    RemoveParameterOrConditionReferencedBy();

                    parameters = value;
                    parameterDictionary.Clear();
                    duplicateParameters.Clear();

                    IEnumerable<string> splitComma = parameters.SplitComma();
                    // The test is on the ToString text of the split result, not on how many
                    // entries it contains.
                    if (!IsNullOrEmpty(splitComma))
                    {
                        // Only entries with exactly one '=' are kept. "C" and "x=y=z" are dropped,
                        // while " A = 1 " becomes key "A" with value "1".
                        foreach (string[] parameter in splitComma.Select(parameter => parameter.Trim().Split('='))
                                                                  .Where(x => x.Length == 2))
                        {
                            string key = parameter[0].Trim();
                            string parameterValue = parameter[1].Trim();
                            if (!parameterDictionary.TryAdd(key, parameterValue))
                            {
                                duplicateParameters.Add(key, parameterValue);
                            }
                        }

                        duplicateParameters.MakePairs();
                    }

                    // Marks that the new parameters may be passed on to listeners.
                    CanNotifyThermo = true;
                    ValidateAndNotifyListeners();

                    // Registration runs after parsing so that it uses the new dictionary and the
                    // new Config value.
                    AddConfigParameterReferencedBy();
                    AddParameterOrConditionReferencedBy();
                }
            }
        }

        /// <summary>
        /// Add ReferencedBy to parameter if this parameter is being used as an input to the dynamic export.
        /// </summary>
        private void AddParameterOrConditionReferencedBy()
        {
            // Looks items up by the entry's value, not its key. A model parameter with that name
            // takes priority over a condition with the same name.
            foreach (KeyValuePair<string, string> keyValuePair in parameterDictionary)
            {
                // When the owner is not a model, the loop ends on its first entry and nothing is
                // registered.
                ILmModelBase model = Owner as ILmModelBase;
                if (model == null)
                {
                    return;
                }

                IParameter parameter;
                if (model.ParameterDictionary.TryGetSimObject(keyValuePair.Value, out parameter))
                {
                    parameter.AddReferencedBy(ObjectId, ReferenceByType.ExternalDllInterface);
                    continue;
                }

                IAbstractCondition arbitraryFunction;
                if (model.ConditionDictionary.TryGetSimObject(keyValuePair.Value, out arbitraryFunction))
                {
                    arbitraryFunction.AddReferencedBy(ObjectId, ReferenceByType.ExternalDllInterface);
                }
            }
        }

        /// <summary>
        /// Removes ReferencedBy from parameter that is no more used as an input to the external DLL interface.
        /// </summary>
        private void RemoveParameterOrConditionReferencedBy()
        {
            // Must match AddParameterOrConditionReferencedBy's lookup order so that exactly what
            // was registered is removed.
            foreach (KeyValuePair<string, string> keyValuePair in parameterDictionary)
            {
                ILmModelBase model = Owner as ILmModelBase;
                if (model == null)
                {
                    return;
                }

                IParameter parameter;
                if (model.ParameterDictionary.TryGetSimObject(keyValuePair.Value, out parameter))
                {
                    parameter.RemoveReferencedBy(ObjectId);
                    continue;
                }

                IAbstractCondition arbitraryFunction;
                if (model.ConditionDictionary.TryGetSimObject(keyValuePair.Value, out arbitraryFunction))
                {
                    arbitraryFunction.RemoveReferencedBy(ObjectId);
                }
            }
        }

        private void AddConfigParameterReferencedBy()
        {
            IParameter parameter = GetConfigParameter();
            if (parameter != null)
            {
                parameter.AddReferencedBy(ObjectId, ReferenceByType.ExternalDllInterface);
            }
        }

        private void RemoveConfigParameterReferencedBy()
        {
            IParameter parameter = GetConfigParameter();
            if (parameter != null)
            {
                parameter.RemoveReferencedBy(ObjectId);
            }
        }

        /// <summary>
        /// Get the Config parameter of the external DLL interface.
        /// </summary>
        /// <returns>Parameter object if exists else return null</returns>
        private IParameter GetConfigParameter()
        {
            string config = Config;
            // Config has already stripped the ".config" suffix. An entry without that suffix
            // yields empty text, so no parameter is looked up.
            if (!string.IsNullOrEmpty(Config))
            {
                ILmModelBase model = Owner as ILmModelBase;
                if (model == null)
                {
                    return null;
                }

                IParameter parameter;
                // When no parameter has that name, TryGetSimObject leaves parameter null, and
                // callers skip it.
                model.ParameterDictionary.TryGetSimObject(config, out parameter);
                return parameter;
            }

            return null;
        }

        public override bool HasTemplateError
        {
            // Template errors include both validation failures and missing conditions.
            get { return Error; }
        }

        public static bool UnitTest
        {
            // A static flag shared by every instance.
            get { return unitTest; }
            set { unitTest = value; }
        }
        public Dictionary<string, string> ParameterDictionary
        {
            get { return parameterDictionary; }
        }

        public override ISimObject CopyItem(ISimObject parent, String newName)
        {
            return new ExternalDllInterface(parent, newName, this);
        }

        public override void Accept(ISimObjectBaseVisitor visitor)
        {
            // The visitor must also implement ILmSimObjectVisitor. Otherwise null reaches
            // VisitExternalDllInterface and the call on it fails.
            base.Accept(visitor);

            VisitExternalDllInterface(visitor as ILmSimObjectVisitor);
        }

        public void VisitExternalDllInterface(ILmSimObjectVisitor visitor)
        {
            visitor.VisitExternalDllInterface(this);
        }

        public bool IsConfigParameterSpecified
        {
            get
            {
                // The key lookup is case-insensitive because of the dictionary's comparer.
                return parameterDictionary.ContainsKey("Config");
            }
        }

        public void SetTooltip(string message)
        {
            // An unchanged message returns early, so repeating the same error does not add it to
            // the owner's ErrorList again.
            if (message == externalErrorMessage)
            {
                return;
            }

            externalErrorMessage = message;

            LmModelBase modelBase = Owner as LmModelBase;
            // Only non-empty messages are logged. Clearing with an empty string resets the tooltip
            // but leaves earlier ErrorList entries in place.
            if (modelBase != null && message.Length > 0)
            {
                modelBase.ErrorList.Add(ModelErrorType.Error, message);
            }
        }

        public void SetError(bool status)
        {
            externalErrorStatus = status;
        }

        public static bool IsNullOrEmpty(object value)
        {
            if (value == null)
            {
                return true;
            }
            // For a non-null object, this tests its ToString text rather than its contents.
            if (String.IsNullOrEmpty(value.ToString()))
            {
                return true;
            }

            return false;
        }

        public static ExternalDllInterface CreateFromXml(ISimObject owner, XElement element)
        {
            XNamespace ns = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
            // Missing elements give null through the explicit string conversion.
            string extName = (string)element.Element(ns + "Name");
            string dllName = (string)element.Element(ns + "DllName");
            string className = (string)element.Element(ns + "ClassName");

            ExternalDllInterface newSimObject;

            LmModelBase modelOwner = owner as LmModelBase;
            if (modelOwner != null)
            {
                // A missing name is replaced by a unique name built from "Ext".
                extName = String.IsNullOrEmpty(extName) ? modelOwner.UniqueName("Ext") : extName;
                
                // If name rule validation fails, then try giving it another name
                try
                {
                    // A name that fails the type's naming rule is replaced by a unique name rather
                    // than rejected.
                    LmModelBase.ValidateNameRuleByType(extName, ModelKernel.TypeId.GetKeyType(typeof(ExternalDllInterface)), null);
                }
                catch (RulesValidationException)
                {
                    extName = modelOwner.UniqueName("Ext");
                }
                // An existing interface with this name is reused, and the XML is then loaded into
                // it instead of creating a duplicate.
                modelOwner.TryGetExternalDllInterface(extName, out newSimObject);
                if (newSimObject == null)
                {
                    try
                    {
                        newSimObject = modelOwner.AddExternalDllInterface(extName, dllName, className);
                    }
                    catch (ArgumentException)
                    {
                        // If adding throws ArgumentException, the add is retried once with a fresh
                        // unique name. A second failure propagates to the caller.
                        extName = modelOwner.UniqueName("Ext");
                        newSimObject = modelOwner.AddExternalDllInterface(extName, dllName, className);
                    }
                }
            }
            else
            {
                // Without a model owner there is no uniqueness or name-rule handling. The name is
                // used as read, even when it is null.
                newSimObject = new ExternalDllInterface(owner, extName, dllName, className);
            }

            if (newSimObject != null)
            {
                // Loads the remaining XML content into either the reused or the new object.
                LoadFromXmlVisitor.LoadFrom(newSimObject, element);
            }

            return newSimObject;
        }
        
        public void Validate()
        {
            // Subscribers decide which kind of validation runs. Without them only the presence of
            // the names can be checked.
            if (ListenerCount > 0)
            {
                ValidateInstance();
            }
            else
            {
                ValidateTemplate();
            }
        }

        private void ValidateTemplate()
        {
            // DllName is checked first, so when both names are blank only the DLL-name message is
            // shown.
            if (string.IsNullOrWhiteSpace(DllName))
            {
                SetTooltip(StringResources.ExternalEquationsDLLNameReqToolTip);
                SetError(true);
            }
            else if (String.IsNullOrWhiteSpace(ClassName))
            {
                SetTooltip(StringResources.ExternalEquationsClassNameReqToolTip);
                SetError(true);
            }
            else
            {
                // An empty message clears the tooltip without adding an ErrorList entry.
                SetTooltip(string.Empty);
                SetError(false);
            }
        }

        private void ValidateInstance()
        {
            // The error is reset before subscribers run, so an invocation that does not throw
            // leaves the object error-free.
            SetError( false);
            SetTooltip(string.Empty);
            try
            {
                EventHandler listener = DllInfoChangedListener;
                if (listener != null)
                {
                    listener(this, null);
                }
            }
            catch (ZaldeLinDllLoadException ssdlException)
            {
                // Only the DLL-load exception type is caught here. Any other exception from a
                // subscriber propagates.
                SetError(true);
                SetTooltip(ssdlException.Message);
            }
        }

        public int ListenerCount
        {
            get
            {
                if (DllInfoChangedListener == null) { return 0; }
                // Counts every delegate in the invocation list. AttachEvent keeps the same handler
                // from being counted twice.
                return DllInfoChangedListener.GetInvocationList().Length;
            }
        }

        public string Config
        {
            get
            {
                string config;
                if (!parameterDictionary.TryGetValue("Config", out config))
                {
                    return String.Empty;
                }
                // Example: "Water.config" gives "Water", and "Water.config.xml" also gives
                // "Water". A value without ".config" gives empty text.
                int idx = config.IndexOf(".config", StringComparison.OrdinalIgnoreCase);
                if (idx < 0)
                {
                    return String.Empty;
                }
                return config.Substring(0, idx).Trim();
                }
            }

        public IFluidType FluidType { get; set; }
        
        public ISimObject ConfigSimObject { get; set; }
        
        public bool CanNotifyThermo { get; set; }

        public DuplicatesContainer DuplicateParameters
        {
            get { return duplicateParameters; }
        }

        public bool ExternalParametersDirty
        {
            // Both accessors always throw, so callers must not use this property.
            get { throw new InvalidOperationException(); }
            set { throw new InvalidOperationException(); }
        }
        public string[] ThermoParameters()
        {
            // We need to create a copy of the dictionary since we will be adding config to it.
            Dictionary<string, string> paramDictionary = new Dictionary<string, string>(parameterDictionary, StringComparer.OrdinalIgnoreCase);
            // When a fluid type is set, its assembled XML replaces the Config entry's value in the
            // copy. Because the comparer ignores case, the existing key keeps its spelling. The
            // stored dictionary is left unchanged.
            if (FluidType != null)
            {
                XNamespace ns = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
                string configMessage = AssembleXmlMsgVisitor.AssembleXmlMsg(FluidType, ns).ToString();
                paramDictionary["config"] = configMessage;
            }

            // Write User Defined Parameters list value as strings to Thermo.
            return paramDictionary.Select(parameter => parameter.Key + "=" + parameter.Value).ToArray();
        }
        public string[] ExternalParameters()
        {
            // Returns the same strings as ThermoParameters.
            return ThermoParameters();
        }

        public void AttachEvent(EventHandler dllInfoChanged)
        {
            // Delegate equality prevents the same handler from being subscribed twice. Without
            // this check, ListenerCount and the number of notifications would grow with each
            // attach.
            if (DllInfoChangedListener == null || !DllInfoChangedListener.GetInvocationList().Contains(dllInfoChanged))
            {
                DllInfoChangedListener += dllInfoChanged;
            }
        }

        public void DetachEvent(EventHandler dllInfoChanged)
        {
            // Removing a handler that was never attached has no effect.
            DllInfoChangedListener -= dllInfoChanged;
        }

        public override void PreDelete()
        {
            base.PreDelete();
            // References are removed before the dictionary is cleared, because they are found
            // through its entries.
            RemoveConfigParameterReferencedBy();
            RemoveParameterOrConditionReferencedBy();
            parameterDictionary.Clear();

            // Clear reference in equation and highest priority target if exist.
            ILmModelBase modelExt = (ILmModelBase)Owner;
            if (modelExt.NeedPropagation)
            {
                modelExt.UpdateReference(SimulationReferenceSupport.PropagationReason.DeletePropertyMethod, SimulationReferenceSupport.PropagationTarget.Property, ObjectId);
            }
        }

        public override string ConditionName
        {
            get { return base.ConditionName; }
            set
            {
                // Moves the ReferencedBy entry from the old condition to the new one before the
                // name is stored. The old name must still be readable through the getter at this
                // point.
                this.UpdateConditionReferencedBy(ConditionName, value, ReferenceByType.ExternalDllInterface);
                base.ConditionName = value;
            }
        }

        private string GetMissingConditionTooltip()
        {
            string conditionTooltip = null;
            if (Owner != null)
            {
                // Returns null when there is no owner, which Error and ToolTip treat as no missing
                // condition.
                conditionTooltip = Owner.GetConditionMissingTooltip(ConditionName);
            }

            return conditionTooltip;
        }
        #region Qualifier
        /// <summary>
        /// Qualifier for unittest
        /// </summary>        
        private static bool unitTest;
        /// <summary>
        /// Event triggered when a dll property change. Integration of Thermo is triggered by this event.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler DllInfoChangedListener;
        /// <summary>
        /// Set by SetTooltip. It is either a validation message or the text of a DLL-load
        /// exception.
        /// </summary>
        private string externalErrorMessage;
        private bool externalErrorStatus;
        private string dllName;
        private string className;
        /// <summary>
        /// Starts empty rather than null, so the first non-empty assignment to Parameters is seen
        /// as a change.
        /// </summary>
        private string parameters = string.Empty;

        #endregion

        #region Explicit interface implementation
        /// <summary>
        /// These explicit members forward to the base class members of the same name, exposing them
        /// through IExternalDllInterface.
        /// </summary>
        string IExternalDllInterface.ErrorHistory
        {
            get { return ErrorHistory; }
        }

        void IExternalDllInterface.SetNeedsSolveAnalyzeForTopObject(bool solveRequired, bool analyzeRequired, bool validateFlowsheetEquationsRequired)
        {
            SetNeedsSolveAnalyzeForTopObject(solveRequired, analyzeRequired, validateFlowsheetEquationsRequired);
        }

        void IExternalDllInterface.AddErrorMessage(string message)
        {
            AddErrorMessage(message);
        }

        bool IExternalDllInterface.StopIntegratingTopObject()
        {
            return StopIntegratingTopObject();
        }

        T IExternalDllInterface.GetDescendent<T>(string path)
        {
           return GetDescendent<T>(path);
        }
        #endregion
    }
}
