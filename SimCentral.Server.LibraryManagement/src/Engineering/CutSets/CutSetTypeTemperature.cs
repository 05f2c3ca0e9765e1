/*
 * Holds one temperature segment of a cut set type: its stored end temperature, how many cuts it is
 * split into, and the step between cuts. Its owner is always an ICutSetType, whose TemperatureUnit
 * decides how the end temperature is converted for display and what the smallest allowed increment
 * is. Segments are created by the owner, cloned through CopyItem, or loaded from XML under a
 * generated name.
 */
using SimCentral.Server.Shared;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.LibraryManagement.Engineering.Visitors;
using System.Xml.Linq;
using SimCentral.Server.LibraryManagement.Engineering.Graphical;

namespace SimCentral.Server.LibraryManagement.Engineering.CutSets
{
    /// <summary>
    /// CutSetTypeTemperature Domain Object.
    /// </summary>
    public class CutSetTypeTemperature:SimObject, ICutSetTypeTemperature
    {
        /// <summary>
        /// Same root the owner uses, so segments from XML and new segments share one
        /// TemperatureCutN numbering.
        /// </summary>
        private const string CutSetTemperatureName = "TemperatureCut";

        public CutSetTypeTemperature(
            ICutSetType owner, string name)
            : base( owner, name, ItemTypes.CutSetTypeTemperature)
        {
        }

        /// <summary>
        /// Copies only the three segment values; the owner and name come from the caller.
        /// </summary>
        public CutSetTypeTemperature(
            ICutSetType owner, string name, CutSetTypeTemperature source)
            : base(owner, name, source, ItemTypes.CutSetTypeTemperature)
        {
            EndTemperature = source.EndTemperature;
            NumberOfCuts = source.NumberOfCuts;
            TemperatureIncrement = source.TemperatureIncrement;
        }

        public double EndTemperature { get; set; }

        /// <summary>
        /// Converts the stored end with UomConverter, using the owner's current unit and "K";
        /// changing the owner's unit changes this result without touching EndTemperature.
        /// </summary>
        public double EndTemperatureDisplayValue
        {
            get { return UomConverter.Convert(CutSetType.TemperatureUnit, "K", EndTemperature, "Temperature"); }
        }
        public int NumberOfCuts { get; set; }
        public double TemperatureIncrement { get; set; }

        public ICutSetType CutSetType
        {
            get { return (ICutSetType)Owner; }
        }

        /// <summary>
        /// Returns 1.8 for Fahrenheit because one kelvin-sized degree equals 1.8 °F, and 1 for any
        /// other unit.
        /// </summary>
        public double MinimumTemperatureIncrement
        {
            get
            {
                if (CutSetType.TemperatureUnit == "F")
                {
                    return 1.8;
                }
                else
                {
                    return 1;
                }
            }
        }
        /// <summary>
        /// Copies this CutSetTypeTemperature.
        /// </summary>
        /// <param name="parent">Owner of the copy.</param>
        /// <param name="newName">Name of the copy.</param>
        /// <returns>CutSetTypeTemperature Copy.</returns>
        public override ISimObject CopyItem(ISimObject parent, string newName)
        {
           // The parent must be an ICutSetType, or the cast throws InvalidCastException.
           return new CutSetTypeTemperature((ICutSetType)parent, newName, this);
        }

        /// <summary>
        /// This API will create a new cutSetTypeTemperature object from the xml.
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="element"></param>
        /// <param name="cutSetTypeTemperatureType"></param>
        /// <returns></returns>
        public static CutSetTypeTemperature CreateFromXml(
            ICutSetType owner, XElement element, string cutSetTypeTemperatureType)
        {
            // The name comes from the owner's next free TemperatureCutN rather than from the
            // element, so the name passed in is not stored.
            var name = owner.UniqueName(CutSetTemperatureName);

            var cutSetTemperature = new CutSetTypeTemperature(owner, name);
            LoadFromXmlVisitor.LoadFrom(cutSetTemperature, element);

            return cutSetTemperature;
        }

        /// <summary>
        /// Accepts a visitor to travel this sim object hierarchy.
        /// </summary>
        /// <param name="visitor">A visitor.</param>
        public override void Accept(ISimObjectBaseVisitor visitor)
        {
            // As in CutSetType, the visitor must implement ILmSimObjectVisitor for the second
            // visit to succeed.
            base.Accept(visitor);
            VisitCutSetTypeTemperature(visitor as ILmSimObjectVisitor);
        }

        public void VisitCutSetTypeTemperature(ILmSimObjectVisitor visitor)
        {
            visitor.VisitCutSetTypeTemperature(this);
        }
    }
}
