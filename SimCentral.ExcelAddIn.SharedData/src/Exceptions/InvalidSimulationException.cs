using System;

namespace SimCentral.ExcelAddIn.SharedData.Exceptions
{
    /// <summary>
    /// A formula or request names a simulation that the repository does not hold.
    /// </summary>
    [Serializable]
    public class InvalidSimulationException : Exception
    {
        public InvalidSimulationException()
            : base("The simulation does not exist in the repository.")
        {
        }
    }
}
