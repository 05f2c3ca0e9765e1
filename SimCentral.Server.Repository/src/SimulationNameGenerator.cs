using System.ComponentModel.Composition;
using System.IO;
using SimCentral.Server.Repository.Interfaces;

namespace SimCentral.Server.Repository
{
    /// <summary>
    /// Names new simulations "Sim 1", "Sim 2", ...: each call gives the next number whose simulation
    /// file is not in the repository's simulation folder. Resetting starts again from 1, so a number
    /// freed by a deletion is given again.
    /// </summary>
    [Export(typeof(ISimulationNameGenerator))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SimulationNameGenerator : ISimulationNameGenerator
    {
        private const string Prefix = "Sim ";

        private readonly IRepositoryEnvironment environment;
        private int lastNumber;

        [ImportingConstructor]
        public SimulationNameGenerator(IRepositoryEnvironment environment)
        {
            this.environment = environment;
        }

        public string GetNextSimName()
        {
            string name;
            do
            {
                name = Prefix + ++this.lastNumber;
            }
            while (File.Exists(Path.Combine(this.environment.SimDirectory, name + ".simx")));

            return name;
        }

        public void ResetNumbering()
        {
            this.lastNumber = 0;
        }
    }
}
