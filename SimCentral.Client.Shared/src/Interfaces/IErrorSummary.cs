/*
 * Summarizes errors: whether composite, the listed model error types, and solved status text.
 */
using System.Collections.Generic;
using Ixvoto.Utilities.Errors;

namespace SimCentral.Client.Shared.Interfaces
{
    public interface IErrorSummary
    {
        bool IsComposite { get; }
        IEnumerable<ModelErrorType> ErrorList { get; }
        string SolvedStatus { get; }
        
    }
}
