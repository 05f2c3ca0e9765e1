using System;
using System.Collections.Generic;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Engineering.Models
{
    /// <summary>
    /// A model type of a library (a model template), as the server reaches it.
    /// </summary>
    public interface IModelType : ILmModelBase
    {
        System.Func<IDictionary<string, ISimObjectInConditionExpressions>, int> DimensionExpressionCompiledCode { get; }

        List<string> ParameterNames { get; set; }
    }
}
