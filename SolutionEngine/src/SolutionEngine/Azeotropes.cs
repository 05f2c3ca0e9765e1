namespace SolutionEngine.SolutionEngine
{
    /// <summary>
    /// A heterogeneous binary azeotrope a ternary diagram found: the positions of the pair and of
    /// the third component in the triple, the variable indexes and fractions of the pair, and its
    /// temperature and pressure.
    /// </summary>
    public class Azeotropes
    {
        public int Index1 { get; set; }

        public int Index2 { get; set; }

        public int Index3 { get; set; }

        public int FirstComp { get; set; }

        public int SecondComp { get; set; }

        public double X1 { get; set; }

        public double X2 { get; set; }

        public double Temp { get; set; }

        public double Press { get; set; }
    }
}
