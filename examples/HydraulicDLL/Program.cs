using System;
using HydraulicDLL;

namespace HydraulicDLL.Example
{
    /// <summary>
    /// Sets the inputs for one packing (Mellapak 250.Y in a 0.5 m column), runs CalcStart and
    /// prints the results.
    /// </summary>
    static class Program
    {
        static void Main()
        {
            var pack = new PackingHydraulic
            {
                Param1 = 9,       // packing index (M250.Y)
                Param2 = 0.5,     // column diameter [m]
                Param3 = 1.0,     // safety factor
                Param4 = 1500,    // gas flow [kg/h]
                Param5 = 1500,    // liquid flow [kg/h]
                Param6 = 2,       // gas density [kg/m3]
                Param7 = 800,     // liquid density [kg/m3]
                Param8 = 0.01,    // gas viscosity [mPa s]
                Param9 = 0.5,     // liquid viscosity [mPa s]
                Param10 = 20      // surface tension [mN/m]
            };
            pack.CalcStart();

            Console.WriteLine("Packing:        {0}", pack.Param16);
            Console.WriteLine("Capacity:       {0:F2} % of flooding", pack.Param11);
            Console.WriteLine("F-factor:       {0:F3} Pa^0.5", pack.Param12);
            Console.WriteLine("Liquid load:    {0:F3} m3/(m2 h)", pack.Param13);
            Console.WriteLine("Pressure drop:  {0:F4} mbar/m", pack.Param14);
            Console.WriteLine("Liquid holdup:  {0:F4}", pack.Param15);
        }
    }
}
