/*
 * Describes a library model as the server sees it: keyed collections of parameters, conditions,
 * connections, equations and groups, plus flags that set which kinds of children the model allows
 * and how its ports are drawn. Children are added, renamed and removed through the model's own
 * methods, while the collections are exposed as read-only dictionaries or enumerables. Compile
 * takes a WorkInProgress, and CompileAndValidateForTypePropagation sits beside the NeedPropagation
 * and AlreadyCompileForPropagation flags. AddReferencedBy, RemoveReferencedBy and UpdateReference
 * track which simulations and model instances use the model.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using Ixvoto.Utilities.Errors;

namespace SimCentral.Server.LibraryManagement.Engineering.Models
{
    /// <summary>
    /// A library model (model template or type) as the server reaches it; <c>LmModelBase</c> and <c>ExtensionModelType</c> implement it.
    /// </summary>
    public interface ILmModelBase : ISimObject, IGraphicalContainer, IHelpContainer
    {
        string Dimension { get; set; }

        string NamePrefix { get; set; }

        /// <summary>
        /// Nullable, so a model can have a NamePrefix without a starting number.
        /// </summary>
        int? NameStartingNumber { get; set; }

        /// <summary>
        /// Members of this dictionary are added through AddParameter; the other dictionaries
        /// likewise have their own Add methods.
        /// </summary>
        ILmReadOnlySimObjectDictionary<IParameter> ParameterDictionary { get; }

        ILmReadOnlySimObjectDictionary<IAbstractCondition> ConditionDictionary { get; }

        ILmReadOnlySimObjectDictionary<IConnection> ConnectionDictionary { get; }

        ILmReadOnlySimObjectDictionary<ILmEquation> EquationDictionary { get; }

        ILmReadOnlySimObjectDictionary<IGroup> GroupsDictionary { get; }

        IEnumerable<string> SimObjectNames { get; }

        string ValidationMsg { get; set; }

        bool IsValidAsSubmodel { get; set; }

        bool AllowSubmodels { get; set; }

        bool AllowPorts { get; set; }

        bool AllowLineStyles { get; set; }

        bool AllowEquations { get; set; }

        bool AllowExternals { get; set; }

        bool AllowVariables { get; set; }

        string PortLineStyle { get; set; }

        string PortLineThickness { get; set; }

        string PortLineColor { get; set; }

        /// <summary>
        /// The thickness and style indexes are separate settable members next to the string forms
        /// PortLineThickness and PortLineStyle.
        /// </summary>
        int PortLineThicknessIndex { get; set; }

        int PortLineStyleIndex { get; set; }

        LmModelImplementationType Implementation { get; }

        IEnumerable<ISimObject> Children { get; }

        LmModelDirectionType Direction { get; set; }

        bool IsMultiple { get; set; }

        int ConnectionCount { get; set; }

        bool IsConnectionModel { get; set; }

        bool IsReplaceableModel { get; set; }

        IEnumerable<ILmEquation> Equations { get; }

        IList<IConnection> ConnectionsRecursive { get; }

        bool IsChildErrorStatusChanged { get; set; }

        string ModelType { get; set; }

        NameKey ModelTypeKey { get; set; }

        NameKey ModelTypePrimaryKey { get; set; }

        string SubmodelName { get; }

        RelativeKey FromPort { get; set; }

        RelativeKey ToPort { get; set; }

        string CanvasBackgroundColor { get; set; }

        bool NeedPropagation { get; set; }

        bool AlreadyCompileForPropagation { get; set; }

        bool HasFluidParameter { get; }

        bool ModelTypeDeleted { get; set; }

        string ModelTypeParameter { get; set; }

        ModelErrorCollection ErrorList { get; }

        IEnumerable<IGraphicalObject> GraphicalObjects { get; }

        /// <summary>
        /// Unlike the read-only dictionaries, this is a ConcurrentDictionary and can be changed
        /// directly by callers; GraphicalObjects lists the same kind of object as an enumerable.
        /// </summary>
        ConcurrentDictionary<string, IGraphicalObject> GraphicalObjectsDictionary { get; }

        bool HideLibraryObject { get; set; }

        IConditionTemplate AddConditionTemplate(string name);

        /// <summary>
        /// Both endpoints are given here; the overload below takes only the name and type.
        /// </summary>
        IConnection AddConnection(string name, string connectionType, RelativeKey connectionFrom, RelativeKey connectionTo);

        IConnection AddConnection(string name, string connectionType);

        ILmEquation AddEquation(string name, string formula);

        /// <summary>
        /// The two-argument overload above has no runChecks flag.
        /// </summary>
        ILmEquation AddEquation(string name, string formula, bool runChecks);

        IGraphicalObject AddGraphicalObject(string name);

        IGraphicalObject AddGraphicalObject(string name, string prefix);

        IGroup AddGroup(string name);

        void AddHiddenSimObject(ISimObject simObject);

        IConnection AddInternalConnection(string name, string connectionType, RelativeKey connectionFrom, RelativeKey connectionTo);

        IParameter AddParameter(string name);

        /// <summary>
        /// The index is optional and defaults to -1 when the caller leaves it out;
        /// RemoveReferencedBy takes the same arguments.
        /// </summary>
        void AddReferencedBy(long simId, long modelInstanceId, short index = -1);

        void RemoveReferencedBy(long simId, long modelInstanceId, short index = -1);

        /// <summary>
        /// The objectId is optional and defaults to -1.
        /// </summary>
        void UpdateReference(SimulationReferenceSupport.PropagationReason reason, SimulationReferenceSupport.PropagationTarget targetType, long objectId = -1);

        ILmShape AddShape(string name, string prefix);

        void AddSimObject(ISimObject simObject);

        IVariable AddVariable(string name);

        IVariable AddVariable(string name, string varType);

        /// <summary>
        /// The source model is given by handle here and by name in the overload below; both take
        /// the target type as a NameKey and return an ISimObject.
        /// </summary>
        ISimObject ChangeModelType(long handle, NameKey targetModelType);

        ISimObject ChangeModelType(string sourceModelName, NameKey targetModelType);

        /// <summary>
        /// isLibNameChange defaults to false, so ordinary callers pass only the work item.
        /// </summary>
        void Compile(WorkInProgress work, bool isLibNameChange = false);

        void CompileAndValidate();

        void CompileAndValidateForTypePropagation();

        void CreateExternals();

        string GetConditionMissingTooltip(string conditionName);

        List<string> GetDimensionChoices();

        List<IParameter> GetFluidParameters();

        IGraphicalObject GetGraphicalObject(string name);

        IList<long> GetModelInstancesId(long simulationId);

        ISimObject GetSimObject(string name);

        ISimObject GetSimObject(long objectId);

        bool HaveSimObject(string name);

        bool IsInstance();

        bool IsPort();

        bool IsTemplate();

        HashSet<string> ListFluidTypes();

        void LoadGraphicData();

        /// <summary>
        /// The name-only and name-plus-id overloads return the removed object; the overload that
        /// takes the child returns nothing.
        /// </summary>
        ISimObject RemoveChild(string name);

        ISimObject RemoveChild(string name, long objectId);

        void RemoveChild(ISimObject child);

        void RemoveHiddenSimObject(ISimObject simObject);

        void RemoveSimObject(string name);

        void RemoveSimObject(ISimObject simObject);

        ISimObject RenameChild(ISimObject child, string newName);

        void SetupConditionsReferencedByPorts();

        void SetupConditionsReferencedBySubmodels();

        /// <summary>
        /// The Try methods return a bool with the result as an out value, in contrast to
        /// GetSimObject, which returns the object directly.
        /// </summary>
        bool TryGetConnection(string name, out IConnection connection);

        bool TryGetSimObject(string name, out ISimObject simObject);

        string UniqueName(string root);

        void UpdateFluidTypeAvailability();

        /// <summary>
        /// T is limited to reference types.
        /// </summary>
        T FindTypeInLibrary<T>(string typeName) where T : class;

        bool HaveSimObjects();

        bool HaveParameter(string name);

        bool TryGetCondition(string name, out IAbstractCondition abstractCondition);

        IVariable AddSystemVariable(string name, string varType);

        bool HasCurveParameter { get; }
    }
}
