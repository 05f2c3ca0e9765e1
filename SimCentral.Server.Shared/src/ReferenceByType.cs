/*
 * Names the kinds of link by which one tree object can refer to another. The members carry no
 * explicit values, so each one takes its position, counting from zero. Inserting or reordering
 * members changes the numbers of every member after it, which matters wherever a value is stored
 * or sent as a number.
 */
namespace SimCentral.Server.Shared
{
    /// <summary>
    /// How one sim object refers to another (kept in the referenced object's list of referrers).
    /// </summary>
    public enum ReferenceByType
    {
        Condition,
        ConditionChildConditionInstanceReference,
        ConditionConnectionReference,
        ConditionExternalReference,
        ConditionIconImageReference,
        ConditionMergedMultipleExpressionsReference,
        ConditionPortReference,
        ConditionSubmodelReference,
        ConditionVariableReference,
        ConnectedToModelTypeParameter,
        ConnectionIteratorExpression,
        Direct,
        Enumeration,
        Equation,
        Expression,
        ExternalDllInterface,
        Externals,
        FlowsheetEquation,
        FluidTypeLink,
        FullReference,
        Indirect,
        Link,
        LmEquation,
        LmParameterType,
        LmPortConnection,
        LmSubModel,
        LmSubModelType,
        LmUnitConversion,
        LmUomInSlate,
        LmVariable,
        ModelIconPortCondition,
        ModelTypeParam,
        Parameter,
        ReferencedByEquation,
        Submodel,
        Transition,
        Variable,
    }
}
