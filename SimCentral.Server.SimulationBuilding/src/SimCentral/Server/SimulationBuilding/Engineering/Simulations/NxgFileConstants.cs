namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations
{
    /// <summary>
    /// Constants of the simulation (.simx) file: the XML namespace of its elements (the repository's
    /// RepositoryConstants.XmlNameSpace).
    /// </summary>
    public static class NxgFileConstants
    {
        public const string NamespaceV2 = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
    }
}
