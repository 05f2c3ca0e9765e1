namespace SimCentral.Client.ObveRo.Builder
{
    /// <summary>
    /// A connection of the flowsheet made through a connection model (a stream): the model's library,
    /// type and instance name, its fluid type and the ports it joins.
    /// </summary>
    public class ConnectorInstanceInfo
    {
        public ConnectorInstanceInfo(string libraryName, string typeName, string instanceName, string fluidType, string fromPort, string toPort)
        {
            LibraryName = libraryName;
            TypeName = typeName;
            InstanceName = instanceName;
            FluidType = fluidType;
            FromPort = fromPort;
            ToPort = toPort;
        }

        public string LibraryName { get; }
        public string TypeName { get; }
        public string InstanceName { get; }
        public string FluidType { get; }
        public string FromPort { get; }
        public string ToPort { get; }
    }

    /// <summary>
    /// The simulation and snapshot whose data is read.
    /// </summary>
    public class InputData
    {
        public string SimulationName { get; set; }
        public string SnapshotName { get; set; }
    }

    /// <summary>
    /// A variable or parameter of a library model: the model ("Library.Type"), its name, its variable
    /// type and its description.
    /// </summary>
    public class UOMProperties
    {
        public string Parent { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public string Description { get; set; }

        public override bool Equals(object obj) =>
            obj is UOMProperties other && Parent == other.Parent && Name == other.Name && Type == other.Type && Description == other.Description;

        public override int GetHashCode() => ((Parent ?? string.Empty) + ":" + Name).GetHashCode();
    }

    /// <summary>
    /// The data set a simulation's data is converted into.
    /// </summary>
    public class ConversionContext
    {
        public System.Data.DataSet DataSet { get; } = new System.Data.DataSet();
    }
}
