namespace SimCentral.Client.DataServices.Helpers
{
    using System;
    using System.Linq;
    using System.Reflection;
    using NextGenServices.Proxy.ISimSessionService;

    /// <summary>
    /// The server's enums (023) as the client's: by member name, since the numbering differs
    /// (the server has FluidFlow = 1, Dynamics = 2; the client Dynamics = 1, FluidFlow = 2).
    /// </summary>
    public static class ServerEnumConversions
    {
        public static CommonConstants.SimulationMode ToClient(this Messages.SimulationMode mode)
        {
            return ByName(mode, CommonConstants.SimulationMode.Process);
        }

        public static CommonConstants.SolveSufficiencyEnabled ToClient(this Messages.SolveSufficiencyEnabled mode)
        {
            return ByName(mode, CommonConstants.SolveSufficiencyEnabled.On);
        }

        /// <summary>
        /// The member's first declared name, the one the server parses: the later names are the callers' aliases
        /// (e.g. <c>Dynamic</c>, <c>Lab</c>), which ToString may give instead.
        /// </summary>
        public static string ToServerName<TClient>(this TClient value) where TClient : struct, Enum
        {
            return typeof(TClient).GetFields(BindingFlags.Public | BindingFlags.Static).First(f => value.Equals(f.GetValue(null))).Name;
        }

        private static TClient ByName<TClient>(Enum server, TClient fallback) where TClient : struct, Enum
        {
            return Enum.TryParse(server.ToString(), out TClient value) ? value : fallback;
        }
    }
}
