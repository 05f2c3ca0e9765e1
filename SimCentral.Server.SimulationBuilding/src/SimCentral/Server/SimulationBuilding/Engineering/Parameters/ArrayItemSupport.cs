/*
 * Holds where one element of an array-valued parameter sits and builds that element's flattened
 * name from its owner's name. ArrayVariable elements get a 1-based numeric subscript, species and
 * stream arrays use the component name as the subscript, and every other vector type falls back to
 * the owner's name.
 */
namespace SimCentral.Server.SimulationBuilding.Engineering.Parameters
{
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using System;
    using System.Globalization;

    public class ArrayItemSupport
    {
        /// <summary>
        /// FlattenName reads this owner, so it has to be supplied through the one-argument
        /// constructor; the parameterless constructor leaves it null.
        /// </summary>
        private readonly ISimObject owner;

        private ArraySupportVectorType vectorType;

        public ArrayItemSupport()
        {
        }

        public ArrayItemSupport(ISimObject owner)
        {
            this.owner = owner;
        }

        public ISimObject Parent => this.owner;

        public int Index { get; set; }

        public string ComponentName { get; set; }

        public string ComponentLibName { get; set; }

        public ArraySupportVectorType VectorType
        {
            get
            {
                return this.vectorType;
            }

            set
            {
                this.vectorType = value;
            }
        }

        public string FlattenName
        {
            get
            {
                var parentName = this.owner.FlattenName();

                switch (this.VectorType)
                {
                    case ArraySupportVectorType.ArrayVariable:
                        // Index is zero-based, so Index 2 on owner "P" yields "P[3]". The
                        // invariant culture keeps the digits independent of locale.
                        string t = string.Join(string.Empty, new[] { parentName, "[", (this.Index + 1).ToString(CultureInfo.InvariantCulture), "]" });
                        return t;

                    case ArraySupportVectorType.SpeciesArray:
                    case ArraySupportVectorType.StreamArray:
                        // ComponentName "S1" on owner "P" gives "P[S1]"; a null or empty name
                        // gives just "P".
                        if (!string.IsNullOrEmpty(this.ComponentName))
                        {
                            return string.Join(string.Empty, new[] { parentName, "[", this.ComponentName, "]" });
                        }

                        return parentName;

                    default:
                        return parentName;
                }
            }
        }
    }
}
