/*
 * A curve definition. It has one independent variable and dictionaries of dependent variables,
 * parametric variables, curve sets and curve tables. It also offers name-based child lookup,
 * rename, add and remove. Tables are created for a variable, either alone or bound to a curve set.
 * Dependent variables, parametric variables and curve sets are added by name.
 */
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
    public interface ICurveType : IGraphicalContainer, ISimObject, ISimulationReferenceSupport
    {
        ICurveTypeVariable IndependentVariable { get; set; }
        ILmReadOnlySimObjectDictionary<ICurveTypeVariable> DependentVariablesDictionary { get; }
        ILmReadOnlySimObjectDictionary<ICurveTypeVariable> ParametricVariableDictionary { get; }
        ILmReadOnlySimObjectDictionary<ICurveTypeCurveSet> CurveSetDictionary { get; }
        ILmReadOnlySimObjectDictionary<ICurveTypeTable> CurveTables { get; }

        System.Collections.Generic.IEnumerable<ISimObject> Children { get; }

        int NumberOfDependents { get; }

        int NumberOfParameters { get; }

        bool Scaled { get; set; }

        /// <summary>
        /// Use TryGetSimObject when the name may be absent, and HaveSimObject to test without
        /// fetching.
        /// </summary>
        bool TryGetSimObject(string name, out ISimObject simObject);

        /// <summary>
        /// Returns a child object, so callers do not need to look the child up again under its new
        /// name.
        /// </summary>
        ISimObject RenameChild(string oldName, string newName);

        ISimObject GetSimObject(string name);
        
        bool HaveSimObject(string name);

        void AddSimObject(ISimObject simObject);

        void RemoveSimObject(ISimObject simObject);

        /// <summary>
        /// Creates a table for the variable without a curve set. The overload below also links a
        /// curve set.
        /// </summary>
        ICurveTypeTable CreateAndAddCurveTable(ICurveTypeVariable curveVariable);

        ICurveTypeTable CreateAndAddCurveTable(ICurveTypeVariable curveVariable, ICurveTypeCurveSet curveSet);

        ICurveTypeVariable AddDependentCurveVariable(string name);

        ICurveTypeVariable AddParametricCurveVariable(string name);

        ICurveTypeCurveSet AddCurveSet(string name);

        void UpdateNameReferencesForSimSpecificCurveType();
    }
}
