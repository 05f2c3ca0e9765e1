/*
 * One entry of the list GetRegionsAsync returns, holding a label, value and legacy value.
 */
using System;

namespace Melnovo.Connect.Sdk.AccountManagement
{
    [Serializable]
    public class Region
    {
        public string Label { get; set; }

        public string Value { get; set; }

        public string LegacyValue { get; set; }
    }
}
