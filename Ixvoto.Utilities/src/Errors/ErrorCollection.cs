using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ixvoto.Utilities.Utilities;

namespace Ixvoto.Utilities.Errors
{
    /// <summary>
    /// This class manages the collections of errors that can be associated with a model
    /// </summary>
    /// <typeparam name="T">Type of error between ModelErrorType, SpyErrorType, etc</typeparam>
    [Serializable]
    public class ErrorCollection<T> : System.Collections.Generic.IList<IErrorInfo<T>>
    {
        // used to check if an item was added to the array, this is used to avoid invalidating the model when an item is already present
        private bool isItemAdded;
        /// <summary>
        /// Only the most recent NotifyStatus value is kept here. Every non-null value assigned also
        /// stays in notifyStatusList until it is removed.
        /// </summary>
        private IAnalyzeStatus notifyStatus;

        protected readonly List<IErrorInfo<T>> errors = new List<IErrorInfo<T>>();

        private readonly List<IAnalyzeStatus> notifyStatusList = new List<IAnalyzeStatus>();

        /// <summary>
        /// this is used during errors and warnings initialization. All modelVariables call this property and the errors gets
        /// added to the model at the end of the initialization to save time and avoid firing models a number of times during initialization
        /// </summary>
        public IAnalyzeStatus NotifyStatus
        {
            // Reads the last value assigned to NotifyStatus, which may be null.
            get { return this.notifyStatus; }

            set
            {
                this.notifyStatus = value;
                // Setting null leaves the list unchanged.
                AddNotifyStatusModel(value);
            }
        }

        /// <summary>
        /// Represents a list of notifystatus, parantmodels
        /// </summary>
        public IEnumerable<IAnalyzeStatus> NotifyStatusList
        {
            get { return notifyStatusList.AsReadOnly(); }
        }

        /// <summary>
        /// Gets or sets the SetErrorStatus
        /// </summary>
        public Action SetErrorStatus { get; set; }

        /// <summary>
        /// Returns the index of the errorInfo
        /// </summary>
        /// <param name="item">error info you want to find</param>
        /// <returns>index of error info</returns>
        public int IndexOf(IErrorInfo<T> item)
        {
            return this.errors.IndexOf(item);
        }

        /// <summary>
        /// Insert, the indexer setter and CopyTo bypass the one-per-error-type rule that Add
        /// enforces.
        /// </summary>
        public void Insert(int index, IErrorInfo<T> item)
        {
            this.errors.Insert(index, item);
        }

        /// <summary>
        /// Remove error info at the specified index
        /// </summary>
        /// <param name="index">index of error info you want to remove</param>
        public void RemoveAt(int index)
        {
            this.errors.RemoveAt(index);
        }

        /// <summary>
        /// Set or retrieve the error info
        /// </summary>
        /// <param name="index">index of the error info</param>
        /// <returns>error info</returns>
        public IErrorInfo<T> this[int index]
        {
            get
            {
                return this.errors[index];
            }

            set
            {
                this.errors[index] = value;
            }
        }

        /// <summary>
        /// Silently ignores an item whose error type is already present, even if its tooltip
        /// differs, and sends no notification.
        /// </summary>
        public void Add(IErrorInfo<T> item)
        {
            if (!Contains(item.ErrorType))
            {
                this.errors.Add(item);
            }
        }

        /// <summary>
        /// Removes all the error in the error collection
        /// </summary>
        public void Clear()
        {
            this.errors.Clear();
        }

        /// <summary>
        /// Check if the collection contains the error
        /// </summary>
        /// <param name="item">error info</param>
        /// <returns>true if it contains, false if not</returns>
        public bool Contains(IErrorInfo<T> item)
        {
            return this.errors.Contains(item);
        }

        public void CopyTo(IErrorInfo<T>[] array, int arrayIndex)
        {
            this.errors.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Gets the total number of error
        /// </summary>
        public int Count
        {
            get { return this.errors.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(IErrorInfo<T> item)
        {
            return this.errors.Remove(item);
        }

        public IEnumerator<IErrorInfo<T>> GetEnumerator()
        {
            return this.errors.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        /// <summary>
        /// Clears all the errors in the collection and invokes the set error status method. This is required when the model wants to lock the controls
        /// </summary>
        public void ClearAndInvokeSetErrorStatus()
        {
            // Nothing is notified when the collection was already empty.
            if (this.Count > 0)
            {
                this.Clear();
                this.SetErrorStatus?.Invoke();
            }
        }

        public void ClearAndNotifyStatus()
        {
            if (this.Count > 0)
            {
                this.Clear();
                foreach (var notifyStatus in notifyStatusList)
                {
                    notifyStatus.SetErrorStatusOnOwner();
                }
            }
        }

        /// <summary>
        /// Adds the parentModel to the notifyStatusList
        /// </summary>
        /// <param name="parentModel">model you want to add</param>
        public void AddNotifyStatusModel(IAnalyzeStatus parentModel)
        {
            // Duplicates and null values are ignored, so each owner is notified at most once per
            // change.
            if (parentModel != null && !notifyStatusList.Contains(parentModel))
            {
                notifyStatusList.Add(parentModel);
            }
        }

        /// <summary>
        /// Removes the parentModel from the notifyStatusList
        /// </summary>
        /// <param name="parentModel">model you want to remove</param>
        public void RemoveNotifyStatusModel(IAnalyzeStatus parentModel)
        {
            notifyStatusList.Remove(parentModel);
        }

        /// <summary>
        /// Clears the error and returns true if the error is cleared
        /// </summary>
        /// <param name="errorType">error you want to clear</param>
        /// <returns>True if the error is cleared, false if not</returns>
        public bool ClearError(T errorType)
        {
            // Removes only the first match. Add keeps at most one entry per error type.
            var index = this.errors.FindIndex(v => v.ErrorType.Equals(errorType));

            if (index != -1)
            {
                this.errors.RemoveAt(index);
                return true;
            }

            return false;
        }

        public void ClearErrorAndNotifyStatus(T errorType)
        {
            if (ClearError(errorType))
            {
                foreach (var notifyStatus in notifyStatusList)
                {
                    notifyStatus.SetErrorStatusOnOwner();
                }
            }
        }

        public void ClearErrorAndInvokeSetErrorStatus(T errorType)
        {
            if (ClearError(errorType))
            {
                SetErrorStatus?.Invoke();
            }
        }

        /// <summary>
        /// The isItemAdded flag is set as a side effect so the wrappers below can notify only when
        /// a new entry was created. This is not thread-safe.
        /// </summary>
        public void Add(T errorType, string tooltip)
        {
            this.isItemAdded = false;
            if (!this.Contains(errorType))
            {
                this.Add(new ErrorInfo<T>(errorType, tooltip));
                this.isItemAdded = true;
                return;
            }

            // An existing entry only has its tooltip updated, which is not treated as a change.
            this.GetErrorInfo(errorType).Tooltip = tooltip;
        }

        public void AddAndNotifyStatus(T errorType, string tooltip)
        {
            Add(errorType, tooltip);
            if (isItemAdded)
            {
                foreach (var notifyStatus in notifyStatusList)
                {
                    notifyStatus.SetErrorStatusOnOwner();
                }
            }
        }

        public void AddAndInvokeSetErrorStatus(T errorType, string tooltip)
        {
            Add(errorType, tooltip);
            if (isItemAdded && SetErrorStatus != null)
            {
                SetErrorStatus();
            }
        }

        public override string ToString()
        {
            // The pooled builder is returned to the pool by ToStringAndFree.
            PooledStringBuilder psb = PooledStringBuilder.GetInstance();

            StringBuilder sb = psb.Builder;
            sb.Append("ErrorCollection\r\n");
            foreach (var error in this)
            {
                sb.AppendLine("     {0}  {1}".FormatWith(error.ErrorType, error.Tooltip));
            }

            return psb.ToStringAndFree();
        }

        /// <returns>error information</returns>
        public IErrorInfo<T> GetErrorInfo(T errorType)
        {
            // Returns null when the type is absent.
            return errors.FirstOrDefault(errorInfo => errorInfo.ErrorType.Equals(errorType));
        }

        /// <returns>tooltip string</returns>
        public string GetTooltipString(T errorType)
        {
            if (!this.Contains(errorType))
            {
                return string.Empty;
            }

            return this.GetErrorInfo(errorType).Tooltip;
        }

        /// <returns>True if error exists, otherwise false</returns>
        public bool Contains(T errorType)
        {
            return errors.Any(errorInfo => errorInfo.ErrorType.Equals(errorType));
        }
    }
}
