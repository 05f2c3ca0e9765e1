namespace SimCentral.Server.LibraryManagement.Interfaces
{
    /// <summary>
    /// How a library model is implemented (template, instance, port, container, event block, ...),
    /// with every name the library code uses. A library model type is built by one class for each
    /// of its names (ModelFactory makes a ModelType for Model, a PortType for Port), so the names
    /// the library code gives a model template (Classic, SimpleContainer, Template, TemplateModel)
    /// stand for Model, and those of a port template (PortModel, PortTemplate) for Port.
    /// </summary>
    public enum LmModelImplementationType
    {
        None,
        Alias,
        CONNECTOR,
        CheckBox,
        Connector,
        Container,
        Default,
        Dll,
        EmbeddedAlgorithm,
        Equation,
        Error,
        ExternalType,
        INTERNAL_CONNECTOR,
        InstanceModel,
        Literal,
        Model,
        ModelReference,
        Native,
        Ole,
        PackedRod,
        Port,
        PortModelInstance,
        Property,
        Royal,
        SimObject,
        SolutionEngine,
        Solver,
        SpecializedModelReference,
        Stack,
        StateEventBlock,
        StateEventBlockInstanceFromTemplate,
        StickyNote,
        Submodel,
        TimeEventBlock,
        Undefined,
        UnknownImplementationType,
        UseParameter,
        UsingExpression,
        Vectored,
        Vessel,
        VesselDistillation,
        us_Model,
        us_Port,

        Classic = Model,
        PortModel = Port,
        PortTemplate = Port,
        SimpleContainer = Model,
        Template = Model,
        TemplateModel = Model,
    }
}
