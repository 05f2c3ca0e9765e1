/*
 * Small value structs that pair a ModelKernel with one item inside it: a connector, a submodel, an
 * abstract parameter, a port or a variable index. Each static Create fills the fields through an
 * object initializer, and any field it is not given keeps its default value. Because these are
 * structs, assigning a handle copies both fields.
 */
namespace NewCode {
    using SimCentral.Server.LibraryManagement;
    using SimCentral.Server.LibraryManagement.Shared;
    using SimCentral.Server.SimulationBuilding;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
    using System.Collections.Concurrent;
    using System.Linq.Expressions;
    using System.Runtime.CompilerServices;
    using System.Runtime.Serialization.Json;

    public struct ConnectorXHandle {
        public ModelKernel Model;
        public Connector Connector;
        public static ConnectorXHandle Create(ModelKernel model, Connector connector) => new ConnectorXHandle() { Model = model, Connector = connector };
    }

    public struct ModelXHandle {
        public ModelKernel Model;
        public Submodel Submodel;
        /// <summary>
        /// This overload leaves Submodel null, so the handle refers to the model itself rather than
        /// to a submodel.
        /// </summary>
        public static ModelXHandle Create(ModelKernel model) => new ModelXHandle() { Model = model };
        public static ModelXHandle Create(ModelKernel model, Submodel submodel) => new ModelXHandle() { Model = model, Submodel = submodel };
    }

    public struct AbstractParameterXHandle {
        public ModelKernel Model;
        public AbstractParameter Param;
        public static AbstractParameterXHandle Create(ModelKernel m, AbstractParameter ap) => new AbstractParameterXHandle() { Model = m, Param = ap };
    }

    public struct PortXHandle {
        public ModelKernel Model;
        public Port Port;
        /// <summary>
        /// Port is optional here and stays null when it is omitted.
        /// </summary>
        public static PortXHandle Create(ModelKernel m, Port port = null) => new PortXHandle() { Model = m, Port = port };
    }

    public struct VariableXHandle {
        public ModelKernel model;
        /// <summary>
        /// The variable is identified by its short index within the model, not by an object
        /// reference.
        /// </summary>
        public short varIndex;
        public static VariableXHandle Create(ModelKernel m, short idx) => new VariableXHandle() { model = m, varIndex = idx };
    }
}
