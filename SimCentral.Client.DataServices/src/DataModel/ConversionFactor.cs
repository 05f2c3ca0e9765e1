/*
 * Holds a named pair of addition and multiplication constants, a scaling value and a free-form
 * special string, with no behaviour of its own.
 */
namespace SimCentral.Client.DataServices.DataModel
{
    public class ConversionFactor
    {
        public string Name { get; set; }

        public double AdditionConstant { get; set; }

        public double MultiplicationConstant { get; set; }

        public double MultiplicationScaling { get; set; }

        public string Special { get; set; }
    }
}
