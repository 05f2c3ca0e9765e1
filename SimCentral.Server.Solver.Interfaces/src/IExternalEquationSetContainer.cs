/*
 * Wraps an IExternalEquationSet as a named, disposable closed-form set, adding parameter-name
 * lookup and per-equation warning updates.
 */
using System;
using System.Collections.Generic;
using SimSci.SimCentral.Interfaces;

namespace SimCentral.Server.Solver.Interfaces
{
    public interface IExternalEquationSetContainer : IClosedFormSolvableEquationSet, IDisposable
    {
        string Name { get; set; }

        void UpdateEquationWarning(Severity severity, int eqnIndex);

        IExternalEquationSet ExternalEquationSet { get; }

        Dictionary<string, int> ExternalParameterNameToIndex { get; }

        IReadOnlyList<string> ExternalParameterNames { get;  }
    }
}
