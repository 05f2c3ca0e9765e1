namespace SimCentral.Server.SimulationBuilding.Engineering.Utilities
{
    using System.Linq;

    public static class Helper
    {
        /// <summary>
        /// True when any of the values is null (for example an end of a connection that does not resolve).
        /// </summary>
        public static bool IsAnyNull(params object[] values) => values.Any(value => value == null);
    }
}
