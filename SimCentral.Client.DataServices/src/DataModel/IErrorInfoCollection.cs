/*
 * Declares a read-only, observable list of model error infos that can be queried by error type. It
 * can be updated from an array, a single error or a session-service item message. Precedence
 * queries return the top error type, the second error info, or both together as a pair.
 */
using Ixvoto.Utilities.Errors;
using NextGenServices.Proxy.ISimSessionService;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace SimCentral.Client.DataServices.DataModel
{
    public interface IErrorInfoCollection : 
        IReadOnlyList<IErrorInfo<ModelErrorType>>, INotifyCollectionChanged
    {
        bool HasError(ModelErrorType errorType);

        ModelErrorType CalculatePrecedenceError();

        IErrorInfo<ModelErrorType> CalculateSecondPrecedenceErrorInfo();

        ValueTuple<IErrorInfo<ModelErrorType>, IErrorInfo<ModelErrorType>> CalculateFirstAndSecondPrecedenceErrorInfo();

        IErrorInfo<ModelErrorType> GetErrorInfoAndToolTip(ModelErrorType errorType);

        /// <summary>
        /// The array and item-message overloads return a bool, whereas the single-error overload
        /// returns nothing.
        /// </summary>
        bool ProcessUpdate(IErrorInfo<ModelErrorType>[] errors);

        void ProcessUpdate(IErrorInfo<ModelErrorType> error);

        bool ProcessUpdate(Messages.ItemMsg itemMsg);

        void Clear();
    }
}
