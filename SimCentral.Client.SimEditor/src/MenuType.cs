namespace SimCentral.Client.SimEditor
{
    /// <summary>
    /// The kind of canvas item (or selection) a context menu is built for; the menu strategies give their items
    /// per kind, and sub-menus (mode, connection model, extension sub-model groups) are built the same way.
    /// </summary>
    public enum MenuType
    {
        Undefined,
        Diagram,
        Model,
        Connector,
        ConnectorGroup,
        ConnectorsAndNodes,
        MultiSelectedNodes,
        GraphicalFlowsheet,
        Equation,
        VariableReference,
        TrendReference,
        ProfileReference,
        Table,
        Shape,
        HeatCurve,
        PhaseEnvelope,
        TernaryPhaseDiagram,
        BVLEDiagram,
        ModeGroup,
        ModelGroup,
        ConnectionModel,
        ExtensionSubModel,
    }
}
