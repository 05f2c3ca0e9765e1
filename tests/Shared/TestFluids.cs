namespace Tests.Shared
{
    internal static class TestFluids
    {
        /// <summary>
        /// Benzene and toluene as the server hands a fluid to the thermo, with the constants the
        /// thermo stand-ins read: TC (K), PC (kPa), ACENTRIC, MW, CP (kJ/kmol K).
        /// </summary>
        internal const string BenzeneToluene =
            "<Fluid xmlns=\"http://ZaldeLin.Com/NextGenSim/Schema2.0.0\"><Name>BT</Name><Components>" +
            "<Component><Name>Benzene</Name><Type>User</Type><Property Name=\"TC\">562.05</Property><Property Name=\"PC\">4895</Property>" +
            "<Property Name=\"ACENTRIC\">0.21</Property><Property Name=\"MW\">78.11</Property><Property Name=\"CP\">82.4</Property><Composition>0.5</Composition></Component>" +
            "<Component><Name>Toluene</Name><Type>User</Type><Property Name=\"TC\">591.75</Property><Property Name=\"PC\">4108</Property>" +
            "<Property Name=\"ACENTRIC\">0.264</Property><Property Name=\"MW\">92.14</Property><Property Name=\"CP\">103.6</Property><Composition>0.5</Composition></Component>" +
            "</Components></Fluid>";
    }
}
