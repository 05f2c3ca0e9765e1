/*
 * Keeps a model item's list of error entries and ranks them by severity for display. AddError
 * appends to an observable list, and also records the first entry of each error type in a lookup,
 * so HasError and GetErrorInfoAndToolTip test and fetch by type. The ProcessUpdate overloads
 * replace the whole contents, either from message strings or from other error entries. Clear
 * resets the list, the lookup and the cached second-precedence result together. A new collection,
 * or one reset with an empty error array, holds just the shared NoErrorInfo entry.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using Ixvoto.Utilities.Errors;
using SimCentral.Client.DataServices.Interfaces;
using NextGenServices.Proxy.ISimSessionService;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using NextGenServices.Contract.ISimSessionService.Messages;
using System;
using System.Collections;

namespace SimCentral.Client.DataServices.DataModel
{
    public class ErrorInfoCollection : IErrorInfoCollection
    {
        /// <summary>
        /// Shared placeholder entry; HasNoError compares against this exact instance, so another
        /// NoError entry with equal values does not count as "no error".
        /// </summary>
        internal static ErrorInfo<ModelErrorType> NoErrorInfo = new ErrorInfo<ModelErrorType>(ModelErrorType.NoError, "No Error", "") ;

        /// <summary>
        /// The field initializers below run before this body, so the list and lookup already exist;
        /// Count is 1 afterwards.
        /// </summary>
        public ErrorInfoCollection()
        {
            this.AddError(NoErrorInfo);
        }

        /// <summary>
        /// Holds every added entry in insertion order, including several entries of the same type.
        /// </summary>
        private readonly ObservableCollection<IErrorInfo<ModelErrorType>> internalData = new ObservableCollection<IErrorInfo<ModelErrorType>>();
        /// <summary>
        /// Cached result of CalculateSecondPrecedenceErrorInfo; only Clear resets it.
        /// </summary>
        private IErrorInfo<ModelErrorType> secondPrecedenceErrorInfo;

        /// <summary>
        /// Severity ranking from most to least severe; NoError is absent, so it is never reported
        /// as present.
        /// </summary>
        private static readonly ModelErrorType[] precedenceOrder = new ModelErrorType[]
        {
            ModelErrorType.Error,
            ModelErrorType.InputError,
            ModelErrorType.InputWarning,
            ModelErrorType.Warning,
            ModelErrorType.NotSolved,
            ModelErrorType.Stale,
            ModelErrorType.Disconnected,
            ModelErrorType.Information
        };

        /// <summary>
        /// Holds one entry per error type, the first one added, so a later entry of the same type
        /// is in the list but not here.
        /// </summary>
        private IDictionary<ModelErrorType, IErrorInfo<ModelErrorType>> mapping = new Dictionary<ModelErrorType, IErrorInfo<ModelErrorType>>();

        /// <summary>
        /// Returns the first ranked type that is present, e.g. Warning and Stale present gives
        /// Warning; a collection holding only NoErrorInfo gives NoError.
        /// </summary>
        public ModelErrorType CalculatePrecedenceError()
        {
            foreach (var errorType in ErrorInfoCollection.precedenceOrder)
            {
                if (this.HasError(errorType))
                {
                    return errorType;
                }
            }

            return ModelErrorType.NoError;
        }
 


        public IErrorInfo<ModelErrorType> CalculateSecondPrecedenceErrorInfo()
        {
            // With a single entry that entry is returned as is, whatever its type.
            if (Count == 1)
            {
                return this[0];
            }

            // Served from the cache until the next Clear, even if the contents changed some other
            // way.
            if (this.secondPrecedenceErrorInfo != null) return this.secondPrecedenceErrorInfo;
            
            // The chain skips Error and starts at InputError, falling back to NoErrorInfo when no
            // listed type is present.
            this.secondPrecedenceErrorInfo =
                this.GetErrorInfoAndToolTip(ModelErrorType.InputError) ??
                this.GetErrorInfoAndToolTip(ModelErrorType.InputWarning) ??
                this.GetErrorInfoAndToolTip(ModelErrorType.Warning) ??
                this.GetErrorInfoAndToolTip(ModelErrorType.NotSolved) ??
                this.GetErrorInfoAndToolTip(ModelErrorType.Stale) ??
                this.GetErrorInfoAndToolTip(ModelErrorType.Disconnected) ??
                this.GetErrorInfoAndToolTip(ModelErrorType.Information) ??
                NoErrorInfo;

            return this.secondPrecedenceErrorInfo;
        }

        /// <summary>
        /// Walks the ranking once and takes the first two distinct types present: InputWarning and
        /// Stale give (InputWarning, Stale), a lone Error gives (Error, NoErrorInfo).
        /// </summary>
        public ValueTuple<IErrorInfo<ModelErrorType>, IErrorInfo<ModelErrorType>> CalculateFirstAndSecondPrecedenceErrorInfo()
        {
            IErrorInfo<ModelErrorType> firstPrecedenceErrorInfo = null;
            IErrorInfo<ModelErrorType> secondPrecedenceErrorInfo = null;
            foreach (var errorType in ErrorInfoCollection.precedenceOrder)
            {
                if (!this.HasError(errorType)) continue;
                if (firstPrecedenceErrorInfo == null)
                {
                    firstPrecedenceErrorInfo = this.GetErrorInfoAndToolTip(errorType);
                }
                else if (secondPrecedenceErrorInfo == null)
                {
                    secondPrecedenceErrorInfo = this.GetErrorInfoAndToolTip(errorType);
                    break;
                }
            }

            if (firstPrecedenceErrorInfo == null)
            {
                firstPrecedenceErrorInfo = NoErrorInfo;
            }

            if (secondPrecedenceErrorInfo == null)
            {
                secondPrecedenceErrorInfo = NoErrorInfo;
            }

            return (firstPrecedenceErrorInfo, secondPrecedenceErrorInfo);
        }

        public bool HasError(ModelErrorType errorType)
        {
            return this.mapping.ContainsKey(errorType);
        }
        
        public bool HasNoError()
        {
            // True only when the lone entry is the shared placeholder instance, compared by
            // reference.
            return this.Count == 1 && this[0] == NoErrorInfo;
        }

        public IErrorInfo<ModelErrorType> GetErrorInfoAndToolTip(ModelErrorType errorType)
        {
            // Returns null for an absent type; callers chain on that null.
            return this.mapping.TryGetValue(errorType, out IErrorInfo<ModelErrorType> errorInfo) ? errorInfo : null;
        }
 

        /// <summary>
        /// Acts only when the message carries the ErrorsUpdated key, and returns false without
        /// touching the contents otherwise.
        /// </summary>
        public bool ProcessUpdate(ItemMsg itemMsg)
        {
            ModelErrorType FetchErrorType(ItemMsg k, string errorTypeValue)
            {
                // Unparseable values map to NoError instead of failing.
                return Enum.TryParse(errorTypeValue, out ModelErrorType errorType) ? errorType : ModelErrorType.NoError;
            }

            if (itemMsg.Strings.ContainsKey("ErrorsUpdated"))
            {
                // Clearing first means an update naming no error keys leaves the collection empty,
                // not holding NoErrorInfo.
                this.Clear();
                if (itemMsg.Strings.TryGetValue("InputError", out string value))
                {
                    // The entry's type comes from the key's value, not from the key name; the
                    // tooltip is read from the matching Tooltip key.
                    this.AddError(new ErrorInfo<ModelErrorType>(FetchErrorType(itemMsg, value), itemMsg.Strings["InputErrorTooltip"], ""));
                }
 
                if (itemMsg.Strings.TryGetValue("InputWarning", out string errorTypeString1))
                {
                    this.AddError(new ErrorInfo<ModelErrorType>(FetchErrorType(itemMsg, errorTypeString1), itemMsg.Strings["InputWarningTooltip"], ""));
                }

                if (itemMsg.Strings.TryGetValue("NotSolved", out string errorTypeString2))
                {
                    this.AddError(new ErrorInfo<ModelErrorType>(FetchErrorType(itemMsg, errorTypeString2), itemMsg.Strings["NotSolvedTooltip"], ""));
                }

                if (itemMsg.Strings.TryGetValue("Stale", out string errorTypeString3))
                {
                    this.AddError(new ErrorInfo<ModelErrorType>(FetchErrorType(itemMsg, errorTypeString3), itemMsg.Strings["StaleTooltip"], ""));
                }
 
                // this component is not set if there is no disconnect so the fetch method for strings 
                // for this key can not be used.
                if (itemMsg.Strings.ContainsKey("Disconnected"))
                {
                    // The type is fixed here because the key's value is not parsed.
                    this.AddError(new ErrorInfo<ModelErrorType>(ModelErrorType.Disconnected, 
                                                                itemMsg.Strings["DisconnectedTooltip"], 
                                                                ""));
                }
 
                return true;
            }

            return false;
        }
 
        /// <summary>
        /// Returns true when the contents were replaced; an empty or null array on a collection
        /// already holding only NoErrorInfo changes nothing and returns false.
        /// </summary>
        public bool ProcessUpdate(IErrorInfo<ModelErrorType>[] errors)
        {
            if ((errors == null || errors.Length == 0) && this.HasNoError())
            {
                return false;
            }
            else
            {
                this.Clear();
                if (errors != null && errors.Length > 0)
                {
                    foreach (var error in errors)
                    {
                        // Each input is copied into a new entry, so this collection keeps none of
                        // the caller's instances.
                        this.AddError(new ErrorInfo<ModelErrorType>(error.ErrorType, error.Tooltip, ""));
                    }
                }
                else
                {
                    // An empty or null input restores the placeholder, keeping HasNoError true
                    // afterwards.
                    this.AddError(ErrorInfoCollection.NoErrorInfo);
                }

                return true;
            }
        }

        private void AddError(IErrorInfo<ModelErrorType> error)
        {
            this.internalData.Add(error);
            
            // Keeps the first entry of a type in the lookup; later duplicates go only into the
            // list.
            if (!this.mapping.ContainsKey(error.ErrorType))
            {
                this.mapping[error.ErrorType] = error;
            }
        }

        /// <summary>
        /// Replaces all contents with the one given entry.
        /// </summary>
        public void ProcessUpdate(IErrorInfo<ModelErrorType> error)
        {
            this.Clear();
            this.AddError(error);
        }

        public void Clear()
        {
            this.mapping.Clear();
            // Dropping the cache here keeps CalculateSecondPrecedenceErrorInfo in step with the
            // new contents.
            this.secondPrecedenceErrorInfo = null;
            this.internalData.Clear();
        }

        public IEnumerator<IErrorInfo<ModelErrorType>> GetEnumerator()
        {
            return this.internalData.GetEnumerator();
        }

        [ExcludeFromCodeCoverage]
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.internalData.GetEnumerator();
        }

        public int Count => this.internalData.Count;

        public IErrorInfo<ModelErrorType> this[int index] => this.internalData[index];

        /// <summary>
        /// Handlers attach straight to the internal list, so Clear raises a Reset and each added
        /// entry raises an Add.
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged
        {
            add { this.internalData.CollectionChanged += value; } 
            remove { this.internalData.CollectionChanged -= value; }
        }
    }
}
