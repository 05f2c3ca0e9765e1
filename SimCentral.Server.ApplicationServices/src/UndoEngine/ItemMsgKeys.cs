namespace SimCentral.Server.ApplicationServices.UndoEngine
{
    // The keys of the item messages the undo engine writes back, as the unit-of-work processor
    // reads them (ParseChangeVariableMessage, ChangeParameter, the flowsheet equation parsers).

    /// <summary>The changeset entries: the state before a change and the state after it.</summary>
    internal static class UndoAtomicActionChangesetKeys
    {
        public const string Old = Changeset.OldSnapshot;
        public const string New = Changeset.NewSnapshot;
    }

    /// <summary>The keys of a variable's item message.</summary>
    internal static class VariableInstance
    {
        public const string VarType = "VarType";
        public const string IsSetByUser = "IsSetByUser";
        public const string Value = "Value";
        public const string Process = "Process";
        public const string FluidFlow = "FluidFlow";
        public const string Dynamics = "Dynamics";
        public const string MinValue = "MinValue";
        public const string MaxValue = "MaxValue";
        public const string DisplayUnits = "DisplayUnits";
    }

    /// <summary>The keys of a parameter's item message.</summary>
    internal static class ParameterInstance
    {
        public const string ServerParameterType = UoWProcessor.ChangeParameterData.ServerParameterType;
        public const string IsSetByUser = "IsSetByUser";
        public const string Value = "Value";
        public const string DisplayUnits = UoWProcessor.ChangeParameterData.ServerDisplayUnits;
    }

    /// <summary>The keys every executable item's message shares.</summary>
    internal static class ExecutableInstance
    {
        public const string Description = "Description";
    }

    /// <summary>The keys of an equation's item message.</summary>
    internal static class Equation
    {
        public const string Formula = "Formula";
    }

    /// <summary>The keys of a flowsheet equation's item message.</summary>
    internal static class FlowsheetEquation
    {
        public const string Formula = Equation.Formula;
        public const string IsActiveInProcessMode = "IsActiveInProcessMode";
        public const string IsActiveInFluidFlowMode = "IsActiveInFluidFlowMode";
        public const string IsActiveInDynamicsMode = "IsActiveInDynamicsMode";
    }
}
